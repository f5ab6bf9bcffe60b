namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 給与人事連動支給控除マスタ名称を表します。
    /// </summary>
    public class BEPayItemName : BusinessEntityBase, IAutoIntegrationEntity, IMasterIntId
    {
        /// <summary>
        /// 給与人事連動支給控除マスタ名称BEバージョンを取得または設定します。
        /// </summary>
        public short BEVersion
        {
            get
            {
                return m_BEVersion;
            }
            // The setter ignores its value, so BEVersion always reads 2, even after
            // deserialization.
            set{}
        }
        //初期値は『TORMETO.Pay.ClTools.JkAutoIntegration.JkIntegrationSettings JkpayItemNameBEVersion』を参考に設定して下さい。
        private short m_BEVersion = 2;

        /// <summary>
        /// 支給控除マスタ内部IDを取得または設定します。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 給与項目ユーザコードを取得または設定します。
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 給与項目(支給)名称を取得または設定します。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 給与人事連動支給マスタ名称リストを取得または設定します。
        /// 支給は、１、１０１～１５０。
        /// </summary>
        public List<BEPayItemNameShikyu> ShikyuList { get; set; }

        /// <summary>
        /// 給与人事連動控除マスタ名称リストを取得または設定します。
        /// 控除は、１０１～１３０。（１０２～１１０除く）
        /// </summary>
        public List<BEPayItemNameKojo> KojoList { get; set; }

        /// <summary>
        /// 平日普通残業を取得または設定します。
        /// 残業データ種類が"平日普通残業"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuFutsu { get; set; }

        /// <summary>
        /// 平日深夜残業を取得または設定します。
        /// 残業データ種類が"平日深夜残業"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuShinya { get; set; }

        /// <summary>
        /// 休日普通残業を取得または設定します。
        /// 残業データ種類が"休日普通残業"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuFutsu { get; set; }

        /// <summary>
        /// 休日深夜残業を取得または設定します。
        /// 残業データ種類が"休日深夜残業"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuShinya { get; set; }

        /// <summary>
        /// 法定休日普通を取得または設定します。
        /// 残業データ種類が"法定休日普通"の場合に値を設定する。
        /// </summary>
        public string ZangyoHoteiKyujitsu { get; set; }

        /// <summary>
        /// 法定休日深夜を取得または設定します。
        /// 残業データ種類が"法定休日深夜"の場合に値を設定する。
        /// </summary>
        public string ZangyoHoteiShinya { get; set; }

        /// <summary>
        /// 平日普通残業４５時間超を取得または設定します。
        /// 残業データ種類が"平日普通残業４５時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuFutsu45 { get; set; }

        /// <summary>
        /// 平日普通残業６０時間超を取得または設定します。
        /// 残業データ種類が"平日普通残業６０時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuFutsu60 { get; set; }

        /// <summary>
        /// 平日普通残業代休を取得または設定します。
        /// 残業データ種類が"平日普通残業代休"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuFutsuDaikyu { get; set; }

        /// <summary>
        /// 平日深夜残業４５時間超を取得または設定します。
        /// 残業データ種類が"平日深夜残業４５時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuShinya45 { get; set; }

        /// <summary>
        /// 平日深夜残業６０時間超を取得または設定します。
        /// 残業データ種類が"平日深夜残業６０時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuShinya60 { get; set; }
        
        /// <summary>
        /// 平日深夜残業代休を取得または設定します。
        /// 残業データ種類が"平日深夜残業代休"の場合に値を設定する。
        /// </summary>
        public string ZangyoHeijitsuShinyaDaikyu { get; set; }

        /// <summary>
        /// 休日普通残業４５時間超を取得または設定します。
        /// 残業データ種類が"休日普通残業４５時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuFutsu45 { get; set; }

        /// <summary>
        /// 休日普通残業６０時間超を取得または設定します。
        /// 残業データ種類が"休日普通残業６０時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuFutsu60 { get; set; }

        /// <summary>
        /// 休日普通残業代休を取得または設定します。
        /// 残業データ種類が"休日普通残業代休"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuFutsuDaikyu { get; set; }

        /// <summary>
        /// 休日深夜残業４５時間超を取得または設定します。
        /// 残業データ種類が"休日深夜残業４５時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuShinya45 { get; set; }

        /// <summary>
        /// 休日深夜残業６０時間超を取得または設定します。
        /// 残業データ種類が"休日深夜残業６０時間超"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuShinya60 { get; set; }

        /// <summary>
        /// 休日深夜残業代休を取得または設定します。
        /// 残業データ種類が"休日深夜残業代休"の場合に値を設定する。
        /// </summary>
        public string ZangyoKyujitsuShinyaDaikyu { get; set; }

        /// <summary>
        /// 遅刻早退控除欠勤を取得または設定します。
        /// 遅刻・早退時間が"遅刻早退控除欠勤"の場合に値を設定する。
        /// </summary>
        public string ChikokuSotai { get; set; }

        /// <summary>
        /// 事故欠勤控除休職を取得または設定します。
        /// 遅刻・早退時間が"事故欠勤控除休職"の場合に値を設定する。
        /// </summary>
        public string JikoByokiKekkin { get; set; }

        /// <summary>
        /// 雇用通知書項目その他１項目名（初期値）を取得または設定します。
        /// (未使用時空白)
        /// </summary>
        public string EmploymentNoticePayVarious1NameInit { get; set; }

        /// <summary>
        /// 雇用通知書項目その他２項目名（初期値）を取得または設定します。
        /// (未使用時空白)
        /// </summary>
        public string EmploymentNoticePayVarious2NameInit { get; set; }

        /// <summary>
        /// 雇用通知書項目その他３項目名（初期値）を取得または設定します。
        /// (未使用時空白)
        /// </summary>
        public string EmploymentNoticePayVarious3NameInit { get; set; }

        /// <summary>
        /// 雇用通知書項目その他４項目名（初期値）を取得または設定します。
        /// (未使用時空白)
        /// </summary>
        public string EmploymentNoticePayVarious4NameInit { get; set; }

        /// <summary>
        /// 更新日時を取得または設定します。
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 連動ID（支給控除コード）を取得または設定します。
        /// </summary>
        public string JPMasterSyncId { get; set; }

        /// <summary>
        /// <see cref="BEPayItemName"/>クラスのインスタンスを初期化します。
        /// </summary>
        public BEPayItemName()
        {
            // The constructor only creates empty lists, so both lists are non-null after
            // construction. The numbered slots exist only after InitializeShikyuKojoList runs.
            ShikyuList = new List<BEPayItemNameShikyu>();
            KojoList = new List<BEPayItemNameKojo>();
        }

        /// <summary>
        /// 支給、控除インスタンスを初期化します。
        /// </summary>
        public void InitializeShikyuKojoList()
        {
            //支給インスタンスを初期化します。
            ShikyuList = new List<BEPayItemNameShikyu>();

            // This replaces both lists, so any names already held are discarded. The base pay
            // entry is added first, so ShikyuList[0] holds JkKihonkyuNo and the user-code entries
            // follow in ascending No. With the ranges in the ShikyuList summary (1, then 101–150),
            // the list holds 51 entries.
            ShikyuList.Add(new BEPayItemNameShikyu { No = JkShikyuKojoDefine.JkKihonkyuNo });

            // Both bounds are inclusive. If JkShikyuUserCodeLastNo is below JkUserCodeFirstNo,
            // only the base pay entry is added.
            for (int i = JkShikyuKojoDefine.JkUserCodeFirstNo; i <= JkShikyuKojoDefine.JkShikyuUserCodeLastNo; i++)
            {
                // The int counter is cast to short, so the constants must stay within short range,
                // or No would wrap.
                ShikyuList.Add(new BEPayItemNameShikyu { No = (short)i });
            }

            //控除インスタンスを初期化します。
            KojoList = new List<BEPayItemNameKojo>();

            // The deduction list starts at the same first number but ends at JkKojoUserCodeLastNo,
            // and it has no base pay entry. The loop adds every number in the range with no gaps.
            // For a 101–130 range that is 30 entries.
            for (int i = JkShikyuKojoDefine.JkUserCodeFirstNo; i <= JkShikyuKojoDefine.JkKojoUserCodeLastNo; i++)
            {
                // Entries carry only No; Name stays null until it is filled in.
                KojoList.Add(new BEPayItemNameKojo { No = (short)i });
            }
        }
    }
}
