/*
 * Describes one pay period by KyuSho, ZennenTonen and Kaisu, and renders it as text, either with a
 * fixed year word or with an era year derived from a nendo. The static helpers build and prune
 * period lists against a BEKaisha: Kyuyo13Kai controls Kaisu 13, and IchijiShiyoKubun entries 0 to
 * 4 control Kaisu 14 to 18. PayKikanStringCreater uses both display members for the two ends of a
 * selected range.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 期間情報クラスです。
	/// </summary>
	public class PayKikanInfo : BusinessEntityBase
	{
		/// <summary>
		/// 給与／賞与回数を取得または設定します。
		/// </summary>
		public Int16 Kaisu
		{
			get;
			set;
		}
		/// <summary>
		/// 前年／当年区分を取得または設定します。
		/// </summary>
		public ZennenTonen ZennenTonen
		{
			get;
			set;
		}
		/// <summary>
		/// 給与／賞与区分を取得または設定します。
		/// </summary>
		public KyuSho KyuSho
		{
			get;
			set;
		}
		/// <summary>
		/// 期間表示文字列を取得します。
		/// </summary>
		public String DisplayString
		{
			get
			{
				// Any value other than Tonen, Zennen included, gets the "前年" prefix.
				String zennenTonen = this.ZennenTonen == ZennenTonen.Tonen
					? "当年" : "前年";
				if (this.KyuSho == KyuSho.Kyuyo)
				{
					// Kyuyo counts 1 to 13 are right-aligned in two columns, so Kaisu 5 gives "当年
					// 5回目". Larger counts are renumbered from 1, so Kaisu 15 gives "当年一時払2回目".
					// Shoyo always uses the plain two-column form.
					if (this.Kaisu <= 13)
					{
						return String.Format("{0}{1,2}回目",
							zennenTonen, this.Kaisu);
					}
					else
					{
						return String.Format("{0}一時払{1}回目",
							zennenTonen, this.Kaisu - 13);
					}
				}
				else
				{
					return String.Format("{0}{1,2}回目",
						zennenTonen, this.Kaisu);
				}
			}
		}

		/// <summary>
		/// 期間表示文字列を取得します。
		/// </summary>
		/// <param name="nendo"></param>
		/// <param name="koyomi"></param>
		/// <returns></returns>
		public String GetDisplayString(Int16 nendo, TORMETO.BaseFramework.KoyomiMode koyomi)
		{
			// Years outside 1000 to 9999 give an empty string and no date is built.
			if (nendo < 1000 || 9999 < nendo)
			{
				return String.Empty;
			}
			// Zennen steps back one year, so nendo 2020 with Zennen builds a date on 1 January
			// 2019.
			TORMETO.BaseFramework.IntDate nendoDate = new TORMETO.BaseFramework.IntDate(
				new DateTime(this.ZennenTonen == ZennenTonen.Tonen ? nendo : nendo - 1, 1, 1));

			// The year text comes from IntDate in the requested KoyomiMode with the EraOnly style.
			// The Kaisu text then follows the same rules as DisplayString.
			String nendoKigoString = nendoDate.ToDisplayString(koyomi, IntDateDisplayStyle.EraOnly);
			if (this.KyuSho == KyuSho.Kyuyo)
			{
				if (this.Kaisu <= 13)
				{
					return String.Format("{0}{1,2}回目", nendoKigoString, this.Kaisu);
				}
				else
				{
					return String.Format("{0}一時払{1}回目", nendoKigoString,
						this.Kaisu - 13);
				}
			}
			else
			{
				return String.Format("{0}{1,2}回目", nendoKigoString, this.Kaisu);
			}
		}

		/// <summary>
		/// 当年の全期間のリストを生成します。
		/// </summary>
		/// <param name="kyuSho"></param>
		/// <param name="kaisha"></param>
		/// <returns></returns>
		public static List<PayKikanInfo> CreateTonenAllKikanInfos(KyuSho kyuSho, BEKaisha kaisha)
		{
			List<PayKikanInfo> allKikanInfos = new List<PayKikanInfo>();
			if (kyuSho == KyuSho.Kyuyo)
			{
				// Only the Kyuyo branch reads kaisha, so a null kaisha throws here but is accepted
				// for Shoyo, which always yields Tonen Kaisu 1 to 6.
				if (kaisha == null)
				{
					throw new TormetoArgumentException();
				}
				for (Int16 i = 1; i <= 12; i++)
				{
					allKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Tonen,
						Kaisu = i,
					});
				}
				// 13回分の給与を使用するかどうか
				if (kaisha.Kyuyo13Kai)
				{
					// Entries are added in ascending Kaisu order: 1 to 12, then 13 if enabled,
					// then each enabled count from 14 to 18.
					allKikanInfos.Add(new PayKikanInfo {
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Tonen,
						Kaisu = 13,
					});
				}
				// 一時使用１～５回分給与を使用するかどうか
				for (Int16 i = 14; i <= 18; i++)
				{
					if (kaisha.IchijiShiyoKubun[i - 14])
					{
						allKikanInfos.Add(new PayKikanInfo
						{
							KyuSho = KyuSho.Kyuyo,
							ZennenTonen = ZennenTonen.Tonen,
							Kaisu = i,
						});
					}
				}
			}
			else
			{
				for (Int16 i = 1; i <= 6; i++)
				{
					allKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Shoyo,
						ZennenTonen = ZennenTonen.Tonen,
						Kaisu = i,
					});
				}
			}
			return allKikanInfos;
		}
		/// <summary>
		/// 社員計算済み情報から、処理済みの期間のみの期間情報を生成します。
		/// </summary>
		/// <param name="kyuSho"></param>
		/// <param name="shainKeisanzumiForDataArea"></param>
		/// <returns></returns>
		public static List<PayKikanInfo> CreateShaishinKikanInfo(KyuSho kyuSho, BEShainKeisanzumi shainKeisanzumiForDataArea)
		{
			List<PayKikanInfo> shainKikanInfos = new List<PayKikanInfo>();
			if (kyuSho == KyuSho.Kyuyo)
			{
				// The result always holds exactly one Tonen entry, whose Kaisu is the value
				// reported by shainKeisanzumiForDataArea.
				Int16 i = shainKeisanzumiForDataArea.GetMaxInputedKyuyo();
				shainKikanInfos.Add(new PayKikanInfo
				{
					KyuSho = KyuSho.Kyuyo,
					ZennenTonen = ZennenTonen.Tonen,
					Kaisu = i,
				});
			}
			else
			{
				Int16 i = shainKeisanzumiForDataArea.GetMaxInputedShoyo();
				shainKikanInfos.Add(new PayKikanInfo
				{
					KyuSho = KyuSho.Shoyo,
					ZennenTonen = ZennenTonen.Tonen,
					Kaisu = i,
				});
			}
			return shainKikanInfos;
		}
		/// <summary>
		/// 未使用の期間情報を除外します。
		/// </summary>
		/// <param name="source"></param>
		/// <param name="kyuSho"></param>
		/// <param name="kaisha"></param>
		/// <param name="zennenKaisha"></param>
		public static void RemoveNotUseKikanInfos(List<PayKikanInfo> source, KyuSho kyuSho, BEKaisha kaisha, BEKaisha zennenKaisha)
		{
			// Edits source in place. For Shoyo the only step is dropping every Kyuyo entry, and
			// kaisha is not read.
			if (kyuSho == KyuSho.Kyuyo)
			{
				if (kaisha == null)
				{
					throw new TormetoArgumentException();
				}

				// 給与以外は削除
				source.RemoveAll(info => info.KyuSho == KyuSho.Shoyo);

				// 13回分の給与を使用するかどうか
				if (kaisha.Kyuyo13Kai == false)
				{
					source.RemoveAll(info => info.ZennenTonen == ZennenTonen.Tonen
						&& info.Kaisu == 13);
				}
				// 一時使用１～５回分給与を使用するかどうか
				for (Int16 i = 14; i <= 18; i++)
				{
					if (kaisha.IchijiShiyoKubun[i - 14] == false)
					{
						// RemoveAll runs the predicate at once, so the lambda sees the current
						// value of the loop variable i.
						source.RemoveAll(info => info.ZennenTonen == ZennenTonen.Tonen && info.Kaisu == i);
					}
				}

				// With a null zennenKaisha no Zennen entry is pruned, so Zennen counts 13 to 18
				// stay in the list.
				if (zennenKaisha != null)
				{
					// 13回分の給与を使用するかどうか
					if (zennenKaisha.Kyuyo13Kai == false)
					{
						source.RemoveAll(info => info.ZennenTonen == ZennenTonen.Zennen
							&& info.Kaisu == 13);
					}
					// 一時使用１～５回分給与を使用するかどうか
					for (Int16 i = 14; i <= 18; i++)
					{
						if (zennenKaisha.IchijiShiyoKubun[i - 14] == false)
						{
							source.RemoveAll(info => info.ZennenTonen == ZennenTonen.Zennen && info.Kaisu == i);
						}
					}
				}
			}
			else
			{
				// 賞与以外は削除
				source.RemoveAll(info => info.KyuSho == KyuSho.Kyuyo);
			}
		}
	}
}
