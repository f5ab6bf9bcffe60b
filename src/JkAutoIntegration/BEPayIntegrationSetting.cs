namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using TORMETO.Pay.BusinessEntity.Tool;
    using System;

    /// <summary>
    /// 給与連動設定を表します。
    /// </summary>
    public class BEPayIntegrationSetting : BusinessEntityBase
    {
        /// <summary>
        /// 給与人事連動エンティティBEバージョンを取得または設定します。
        /// </summary>
        public short BEVersion
        {
            get
            {
                return m_BEVersion;
            }
            // The setter discards its value, so BEVersion always reads 200. A public setter lets
            // XML serialization include the property, and a deserialized instance still reports
            // this class's 200, not the sender's value.
            set{}
        }
        //初期値は『TORMETO.Pay.ClTools.JkAutoIntegration.JkIntegrationSettings PayEntityBEVersion』を参考に設定して下さい。
        private short m_BEVersion = 200;

        /// <summary>
        /// 内部IDを取得または設定します。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 給与人事運動製品統一コードを取得または設定します。
        /// </summary>
        public short ProductType { get; set; }

        /// <summary>
        /// 給与人事運動モード区分を取得または設定します。
        /// </summary>
        public short ModeType { get; set; }

        /// <summary>
        /// 給与対象会社内部コードを取得または設定します。
        /// </summary>
        public string CompCode { get; set; }

        /// <summary>
        /// 会社名を取得または設定します。
        /// </summary>
        public string CompName { get; set; }

        /// <summary>
        /// データ格納域を取得または設定します。
        /// </summary>
        public string DataAreaName { get; set; }

        /// <summary>
        /// 給与年を取得または設定します。
        /// </summary>
        public short TransactionYear { get; set; }

        /// <summary>
        /// 給与人事連動区分を取得または設定します。
        /// </summary>
        public short AutoFlag { get; set; }

        /// <summary>
        /// 給与人事連動会社区分を取得または設定します。
        /// </summary>
        public short AutoFlag_Comp { get; set; }

        /// <summary>
        /// 給与人事連動役職区分を取得または設定します。
        /// </summary>
        public short AutoFlag_Post { get; set; }

        /// <summary>
        /// 給与人事連動給与項目名区分を取得または設定します。
        /// </summary>
        public short AutoFlag_PayItemName { get; set; }

        /// <summary>
        /// 給与人事連動所属部門区分を取得または設定します。
        /// </summary>
        public short AutoFlag_Org { get; set; }

        /// <summary>
        /// 人事連動職員基本区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffBasic { get; set; }

        /// <summary>
        /// 給与人事連動職員勤務区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffWork { get; set; }

        /// <summary>
        /// 給与人事連動職員顔写真区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffFaceImage { get; set; }

        /// <summary>
        /// 給与人事連動職員所属区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffBelong { get; set; }

        /// <summary>
        /// 給与人事連動職員住所区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffAddress { get; set; }

        /// <summary>
        /// 給与人事連動職員地図画像区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffMapImage { get; set; }

        /// <summary>
        /// 給与人事連動職員給与区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffPay { get; set; }

        /// <summary>
        /// 給与人事連動職員社保区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffShaho { get; set; }

        /// <summary>
        /// 給与人事連動職員家族区分を取得または設定します。
        /// </summary>
        public short AutoFlag_StaffFamily { get; set; }

        /// <summary>
        /// 給与人事連動所属部門方向区分を取得または設定します。
        /// </summary>
        public short AutoDirectionType_Org { get; set; }

        /// <summary>
        /// 給与人事連動最小バージョンを取得または設定します。
        /// </summary>
        public string AutoTargetMinVersion { get; set; }

        /// <summary>
        /// 給与人事連動最小リビジョンを取得または設定します。
        /// </summary>
        public string AutoTargetMinRevision { get; set; }

        /// <summary>
        /// 給与人事連動、職員勤務、異動日基準区分を取得または設定します。
        /// </summary>
        public short AutoApplicationTime_StaffWork { get; set; }

        /// <summary>
        /// 給与人事連動、職員退職、異動日基準区分を取得または設定します。
        /// </summary>
        public short AutoApplicationTime_Retired { get; set; }

        /// <summary>
        /// 給与人事連動、所属部門役職、異動日基準区分を取得または設定します。
        /// </summary>
        public short AutoApplicationTime_OrgPost { get; set; }

        /// <summary>
        /// 給与人事連動、支給控除、異動日基準区分を取得または設定します。
        /// </summary>
        public short AutoApplicationTime_PayItemName { get; set; }

        /// <summary>
        /// 給与人事連動、締日基準区分を取得または設定します。
        /// </summary>
        public short AutoApplicationTime_CutoffDay { get; set; }

        /// <summary>
        /// 給与人事連動、計算時、異動日基準区分を取得または設定します。
        /// </summary>
        public short AutoApplicationTime_Day { get; set; }

        /// <summary>
        /// 給与人事連動、翌月基準区分を取得または設定します。
        /// </summary>
        public bool AutoApplicationTime_NextMonth { get; set; }

        /// <summary>
        /// 最終処理日時を取得または設定します。
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 人事連動ID（所属部門コードの過去履歴を参照する場合は”B”、
        /// 最新履歴を参照する場合は”L”）を取得または設定します。
        /// </summary>
        public string AutoIntegrationId { get; set; }

        /// <summary>
        /// 所属部門コード最新履歴桁数を取得または設定します。
        /// 給人事連動IDが”L”の場合に使用します。
        /// </summary>
        public short LatestOrgHistoryCodeLength { get; set; }

        /// <summary>
        /// 職員ユニークコードを取得または設定します。
        /// </summary>
        public short StaffCodeLength { get; set; }

        /// <summary>
        /// <see cref="BEPayIntegrationSetting"/>クラスのインスタンスを初期化します。
        /// </summary>
        public BEPayIntegrationSetting()
        {
            // Every AutoFlag_* category starts at 1, the same value as the overall AutoFlag.
            // Change a category here only if it should differ from the overall flag on new
            // settings. Id, CompCode, the names, the version strings and AutoIntegrationId are
            // left at their defaults (0 or null).
            AutoFlag = 1;
            AutoFlag_Comp = 1;
            AutoFlag_Post = 1;
            AutoFlag_PayItemName = 1;
            AutoFlag_Org = 1;
            AutoFlag_StaffBasic = 1;
            AutoFlag_StaffFaceImage = 1;
            AutoFlag_StaffWork = 1;
            AutoFlag_StaffBelong = 1;
            AutoFlag_StaffAddress = 1;
            AutoFlag_StaffMapImage = 1;
            AutoFlag_StaffPay = 1;
            AutoFlag_StaffShaho = 1;
            AutoFlag_StaffFamily = 1;
            // The org direction type also starts at 1. It is set separately from the AutoFlag_*
            // values.
            AutoDirectionType_Org = 1;
            // The four transfer-date basis values (staff work, retired, org post, pay item name)
            // all start at 4.
            AutoApplicationTime_StaffWork = 4;
            AutoApplicationTime_Retired = 4;
            AutoApplicationTime_OrgPost = 4;
            AutoApplicationTime_PayItemName = 4;
            // CutoffDay and Day both start at 20. They are separate fields, so changing one
            // default does not change the other.
            AutoApplicationTime_CutoffDay = 20;
            AutoApplicationTime_Day = 20;
            // NextMonth is set to false explicitly, the same as the bool default.
            // LatestOrgHistoryCodeLength stays 0 and StaffCodeLength stays 0.
            AutoApplicationTime_NextMonth = false;
        }
    }
}
