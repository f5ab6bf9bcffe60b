/*
 * Models one JP-side salary revision row: its start date, pay item name, total, numbered allowance
 * and deduction amounts, and eighteen overtime unit rates, with most values defaulting to
 * int.MinValue or -1. SetZangyoTanka and GetZangyoTankaValue map the same pay codes to the rate
 * properties in both directions. The static helpers match payroll-side revisions (ShainKingakuK)
 * with JP-side ones (PayList) by start date. They list dates that only the JP side has, pair both
 * sides per date for sync, and keep the rows where the pay item name changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// Entity for BEJPStaffPay
	/// </summary>
	public class BEJPStaffPay : BusinessEntityBase
	{
		/// <summary>
		/// 行区別番号
		/// </summary>
		public Int16 LineDistinctionNumber { get; set; } = -1;
		/// <summary>
		/// 適用開始
		/// </summary>
		public IntDate StartDate { get; set; } = JkNoValue.Date;
		/// <summary>
		///給与改訂事由id
		/// </summary>
		public int PayRevisionReasonId { get; set; } = -1;
		/// <summary>
		/// 給与項目名id
		/// </summary>
		public int PayItemNameId { get; set; } = -1;
		/// <summary>
		/// 総支給
		/// </summary>
		public decimal TotalPay { get; set; } = int.MinValue;
		/// <summary>
		/// 支給
		/// </summary>
		public List<BEJPStaffPayShikyu> ShikyuList { get; set; } = new List<BEJPStaffPayShikyu>();
		/// <summary>
		/// 控除
		/// </summary>
		public List<BEJPStaffPayKojo> KojoList { get; set; } = new List<BEJPStaffPayKojo>();
		/// <summary>
		/// 残業（平日割増）
		/// </summary>
		public decimal ZangyoHeijitsuFutsu { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（平日深夜割増）
		/// </summary>
		public decimal ZangyoHeijitsuShinya { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日割増）
		/// </summary>
		public decimal ZangyoKyujitsuFutsu { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日深夜割増）
		/// </summary>
		public decimal ZangyoKyujitsuShinya { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（法定休日割増）
		/// </summary>
		public decimal ZangyoHoteiKyujitsu { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（法定休日深夜割増）
		/// </summary>
		public decimal ZangyoHoteiShinya { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（平日割増45h超）
		/// </summary>
		public decimal ZangyoHeijitsuFutsu45 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（平日割増60h超）
		/// </summary>
		public decimal ZangyoHeijitsuFutsu60 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（平日割増代休）
		/// </summary>
		public decimal ZangyoHeijitsuFutsuDaikyu { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（平日深夜割増45h超）
		/// </summary>
		public decimal ZangyoHeijitsuShinya45 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（平日深夜割増60h超）
		/// </summary>
		public decimal ZangyoHeijitsuShinya60 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（平日深夜割増代休）
		/// </summary>
		public decimal ZangyoHeijitsuShinyaDaikyu { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日割増45h超）
		/// </summary>
		public decimal ZangyoKyujitsuFutsu45 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日割増60h超）
		/// </summary>
		public decimal ZangyoKyujitsuFutsu60 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日割増代休）
		/// </summary>
		public decimal ZangyoKyujitsuFutsuDaikyu { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日深夜割増45h超）
		/// </summary>
		public decimal ZangyoKyujitsuShinya45 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日深夜割増60h超）
		/// </summary>
		public decimal ZangyoKyujitsuShinya60 { get; set; } = int.MinValue;
		/// <summary>
		/// 残業（休日深夜割増代休）
		/// </summary>
		public decimal ZangyoKyujitsuShinyaDaikyu { get; set; } = int.MinValue;
		/// <summary>
		/// 遅刻早退
		/// </summary>
		public decimal ChikokuSotai { get; set; } = int.MinValue;
		/// <summary>
		/// 自己病気欠勤
		/// </summary>
		public decimal JikoByokiKekkin { get; set; } = int.MinValue;
		/// <summary>
		/// 行操作区分
		/// </summary>
		public short LineOperationType { get; set; } = -1;

		/// <summary>
		/// 支給控除を初期化します。
		/// </summary>
		public void InitializeShikyuKojoList()
		{

			//支給リストを生成
			ShikyuList = new List<BEJPStaffPayShikyu>();
			// Both lists are replaced, so any earlier entries are dropped. Allowances get No 1 and
			// then 101–150, which is 51 entries, each with Money at int.MinValue.
			ShikyuList.Add(new BEJPStaffPayShikyu() {No = 1});
			for( short no = 101; no <= 150; no++)
			{
				ShikyuList.Add(new BEJPStaffPayShikyu() {No = no});
			}

			//控除リストを生成
			KojoList = new List<BEJPStaffPayKojo>();
			// Deductions use only the numbers 101–130, which is 30 entries.
			for(short no = 101; no <= 130; no++)
			{
				KojoList.Add(new BEJPStaffPayKojo() {No = no});
			}
		}

		/// <summary>
		/// 残業の単価を設定します。
		/// </summary>
		/// <param name="payCode"></param>
		/// <param name="money"></param>
		public void SetZangyoTanka(string payCode, decimal money)
		{
			// A code not listed here leaves every rate unchanged; for example, "BA015" with 1500
			// sets ZangyoHeijitsuFutsu45 to 1500.
			switch (payCode)
			{
				case "BA014":
					ZangyoHeijitsuFutsu = money;
					break;
				case "BA018":
					ZangyoHeijitsuShinya = money;
					break;
				case "BA022":
					ZangyoKyujitsuFutsu = money;
					break;
				case "BA026":
					ZangyoKyujitsuShinya = money;
					break;
				case "BA006":
					ZangyoHoteiKyujitsu = money;
					break;
				case "BA007":
					ZangyoHoteiShinya = money;
					break;
				case "BA015":
					ZangyoHeijitsuFutsu45 = money;
					break;
				case "BA016":
					ZangyoHeijitsuFutsu60 = money;
					break;
				case "BA017":
					ZangyoHeijitsuFutsuDaikyu = money;
					break;
				case "BA019":
					ZangyoHeijitsuShinya45 = money;
					break;
				case "BA020":
					ZangyoHeijitsuShinya60 = money;
					break;
				case "BA021":
					ZangyoHeijitsuShinyaDaikyu = money;
					break;
				case "BA023":
					ZangyoKyujitsuFutsu45 = money;
					break;
				case "BA024":
					ZangyoKyujitsuFutsu60 = money;
					break;
				case "BA025":
					ZangyoKyujitsuFutsuDaikyu = money;
					break;
				case "BA027":
					ZangyoKyujitsuShinya45 = money;
					break;
				case "BA028":
					ZangyoKyujitsuShinya60 = money;
					break;
				case "BA029":
					ZangyoKyujitsuShinyaDaikyu = money;
					break;
			}
		}

		/// <summary>
		/// Uses the same eighteen codes and properties as SetZangyoTanka.
		/// </summary>
		public decimal GetZangyoTankaValue(string payCode)
		{
			switch (payCode)
			{
				case "BA014":
					return ZangyoHeijitsuFutsu;
				case "BA018":
					return ZangyoHeijitsuShinya;
				case "BA022":
					return ZangyoKyujitsuFutsu;
				case "BA026":
					return ZangyoKyujitsuShinya;
				case "BA006":
					return ZangyoHoteiKyujitsu;
				case "BA007":
					return ZangyoHoteiShinya;
				case "BA015":
					return ZangyoHeijitsuFutsu45;
				case "BA016":
					return ZangyoHeijitsuFutsu60;
				case "BA017":
					return ZangyoHeijitsuFutsuDaikyu;
				case "BA019":
					return ZangyoHeijitsuShinya45;
				case "BA020":
					return ZangyoHeijitsuShinya60;
				case "BA021":
					return ZangyoHeijitsuShinyaDaikyu;
				case "BA023":
					return ZangyoKyujitsuFutsu45;
				case "BA024":
					return ZangyoKyujitsuFutsu60;
				case "BA025":
					return ZangyoKyujitsuFutsuDaikyu;
				case "BA027":
					return ZangyoKyujitsuShinya45;
				case "BA028":
					return ZangyoKyujitsuShinya60;
				case "BA029":
					return ZangyoKyujitsuShinyaDaikyu;
			}
			// An unknown code returns 0, while a known code whose rate is unset returns
			// int.MinValue, so the two cases can be told apart.
			return 0;
		}

		#region 静的メソッド

		/// <summary>
		/// 給与台帳が「非同期化」されている日付を調べます。
		/// </summary>
		/// <param name="sourceShain">給与側金額改定</param>
		/// <param name="jpStaff">JP側金額改定</param>
		/// <returns>非同期化されている日付</returns>
		public static List<IntDate> FindNotIntegratedDate(BEShainInformation sourceShain, BEJPStaff jpStaff)
		{
			// リスト類を整列しておきます。
			sourceShain.ShainKingakuK.Sort((x, y) => x.StartDate.CompareTo(y.StartDate));
			// Both sorts reorder the caller's lists in place. Except then returns each JP-only
			// date once; for example, payroll dates {B} and JP dates {A, B, C} give {A, C}.
			jpStaff.PayList.Sort((x, y) => x.StartDate.CompareTo(y.StartDate));

			// source側の日付リスト
			var sourceDateList = sourceShain.ShainKingakuK.Select(kingakuK => kingakuK.StartDate).ToList();

			// JP側は存在するのに給与側が存在しない日付を返却する
			return jpStaff.PayList.Select(staffPay => staffPay.StartDate).ToList().Except(sourceDateList).ToList();
		}


		/// <summary>
		/// 給与社員の金額改訂とジョブカン側の金額改訂のデータを組にして取得します。
		/// 存在しない日付のデータはnullになります。
		/// 日付は給与側とジョブカン側の全ての金額改訂の日付を網羅します。
		/// </summary>
		/// <param name="payEntity"></param>
		/// <param name="jkEntity"></param>
		/// <returns></returns>
		public static IEnumerable<Tuple<BEShainKingakuK, BEJPStaffPay>> ToPairSyncTarget_Kingaku(BEShainInformation payEntity, BEJPStaff jkEntity)
		{
			// 同期日付
			var payDict = payEntity.ShainKingakuK.ToDictionary(shainKingakuK => shainKingakuK.StartDate);
			// As an iterator, none of this runs until the caller enumerates the result. Each side
			// must have unique start dates, because ToDictionary throws on a duplicate key.
			var jkDict = jkEntity.PayList.ToDictionary(staffPay => staffPay.StartDate);

			// The baseline is the earliest payroll-side start date.
			var syncStartDate = payDict.Keys.Min();

			// 本日日付 < 同期起動日付の場合は、起動日付を本日日付に移動する。
			// 未来日付で給与できる場合もあるため。
			if (IntDate.Today < syncStartDate)
			{
				// If the earliest payroll date is after today, the baseline becomes today.
				syncStartDate = IntDate.Today;
			}

			// The JP standard date comes from the JP dates and the baseline; JP-only rows before
			// it are skipped below.
			var jkSyncStandardDate = JkAutoIntegrationTool.FindContainsDate(jkDict.Keys.ToList(), syncStartDate);

			// 給与側＋ジョブカン側、同期実施する候補日付
			var dateList = payDict.Keys.Concat(jkDict.Keys).Distinct();
			// Takes every date from either side, each date once.
			foreach (var date in dateList)
			{
				BEShainKingakuK payKingakuK = null;
				// TryGetValue leaves null when the date is missing, so a tuple side is null for
				// any date that side lacks.
				payDict.TryGetValue(date, out payKingakuK);

				BEJPStaffPay jkStaffPay = null;
				jkDict.TryGetValue(date, out jkStaffPay);


				//------------------------------------------------------------------------------------------------
				// JPエンティティがnull以外(JPエンティティがnullの場合は同期制約外)
				// payKingakuKがnull (同期対象データ)
				// 処理対象のJP金額改訂の適用開始が同期基準日付より前の場合は連動対象外とする
				if (jkEntity != null && payKingakuK == null && jkStaffPay.StartDate < jkSyncStandardDate)
				{
					// A null payroll row means the date came from jkDict, so jkStaffPay is
					// non-null here. JP-only rows dated before the standard date are skipped, and
					// later ones are yielded as (null, jkStaffPay).
					continue;
				}

				//------------------------------------------------------------------------------------------------

				yield return Tuple.Create(payKingakuK, jkStaffPay);
			}
			yield break;
		}

		/// <summary>
		/// 登録対象の給与の中で、給与項目名が変わったものだけ抽出する
		/// </summary>
		/// <param name="targetStaffPayList"></param>
		/// <returns></returns>
		public static List<BEJPStaffPay> FindTaikeiChangeStaffPayList(List<BEJPStaffPay> targetStaffPayList)
		{
			// Keeps the first row and each row whose PayItemNameId differs from the previous one,
			// so the result depends on input order. For example, IDs 5,5,7,7,5 keep rows 1, 3 and
			// 5; an empty input gives an empty list.
			var jkShukinpatternTaikeiChangeList = new List<BEJPStaffPay>();
			foreach (var jkPay in targetStaffPayList)
			{
				// The last kept row always has the same ID as the previous input row, because a
				// run of equal IDs adds only its first row.
				var latestPay = jkShukinpatternTaikeiChangeList.LastOrDefault();
				if (latestPay == null || latestPay.PayItemNameId != jkPay.PayItemNameId)
				{
					jkShukinpatternTaikeiChangeList.Add(jkPay);
				}
			}
			return jkShukinpatternTaikeiChangeList;
		}

		#endregion

	}
}
