namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 人事連動支給控除共通定数を表します。
    /// </summary>
    public static class JkShikyuKojoDefine
    {
   
        /// <summary>
        /// 基本給項の番号を表します。
        /// </summary>
        public const short JkKihonkyuNo = 1;

        /// <summary>
        /// 初めての項目番号をを表します。
        /// </summary>
        public const short JkUserCodeFirstNo = 101;

        /// <summary>
        /// 支給項目の最後番号をを表します。
        /// </summary>
        public const short JkShikyuUserCodeLastNo = 150;

        /// <summary>
        /// 控除項目の最後番号をを表します。
        /// </summary>
        public const short JkKojoUserCodeLastNo = 130;

        /// <summary>
        /// 「給与残業単価コード」のリストを取得します。
        /// </summary>
        public static ReadOnlyCollection<string> PayZangyoTankaCodeList
        {
            get
            {
                // Each read wraps the private list in a new ReadOnlyCollection. Callers cannot
                // add, remove or replace codes through it, but the wrapper is a view over the same
                // list, not a copy. The list holds 18 codes, and duplicates are not checked. Code
                // that needs a fixed snapshot should copy the result.
                return new ReadOnlyCollection<string>(s_PayZangyoTankaCodeList);
            }
        }

        /// <summary>
        /// 「給与残業単価コード」のリスト。
        /// </summary>
        private static List<string> s_PayZangyoTankaCodeList = new List<string>()
        {
            "BA014",//「時間外平日」
            "BA018", //「時間外休日」
            "BA022", //「時間外法定休日」
            "BA026", //「時間外平日深夜」
            "BA006", //「００：時間外残業單価０１」
            "BA007", //「００：時間外残業單価０２」
            "BA015", //「４５：時間外残業單価０９」
            "BA016", //「６０：時間外残業單価１０」
            "BA017", //「１２０：時間外残業單価１１」
            "BA019", //「４５：時間外残業單価１３」
            "BA020", //「６０：時間外残業單価１４」
            "BA021", //「１２０：時間外残業單価１５」
            "BA023", //「４５：時間外残業單価１７」
            "BA024", //「６０：時間外残業單価１８」
            "BA025", //「１２０：時間外残業單価１９」
            "BA027", //「４５：時間外残業單価２１」
            "BA028", //「６０：時間外残業單価２２」
            "BA029" //「１２０：時間外残業單価２３」

        };
    }

    /// <summary>
    /// 人事連動共通定数を表します。
    /// </summary>
    public static class JkNoValue
    {
        /// <summary>
        /// Short型の初期値(-1)を表します。
        /// </summary>
        public const short NumberShort = -1;

        /// <summary>
        /// Int型の初期値(-1)を表します。
        /// </summary>
        public const int NumberInt = -1;

        /// <summary>
        /// Id型の初期値(-1)を表します。
        /// </summary>
        public const int Id = -1;

        /// <summary>
        /// 月日の初期値(0)を表します。
        /// </summary>
        public const int MonthDay = 0;

        /// <summary>
        /// String型の初期値を表します。
        /// </summary>
        public static readonly string String = string.Empty;

        /// <summary>
        /// Decimal型の初期値を表します。
        /// </summary>
        public static readonly decimal Money = -2147483648;

        /// <summary>
        /// IntDate型の初期値を表します。
        /// </summary>
        public static readonly IntDate Date = IntDate.Empty;

        /// <summary>
        /// IntDate型の終了日初期値を表します。
        /// </summary>
        public static readonly IntDate EndDate = (IntDate)99991231;
	
		/// <summary>
        /// DateTime　Fromの初期値を表します。
        /// </summary>
        public static readonly DateTime DateTimeFrom = DateTime.MinValue;

        /// <summary>
        /// DateTime　Toの初期値を表します。
        /// </summary>
        public static readonly DateTime DateTimeTo = DateTime.MaxValue;
    }

    /// <summary>
    /// 人事連動名称を表します。
    /// </summary>
    public static class JkAutoIntegrationDefine
    {
        /// <summary>
        /// 人事制度の名称を表します。
        /// </summary>
        public const string JkString = "人事";

        /// <summary>
        /// 給与制度の名称を表します。
        /// </summary>
        public const string PayString = "給与";

        //給与人事連動のアプリケーション名を表します。
        public static readonly string PayAppName = Pay.BusinessEntity.Tool.ApplicationInfo.GetAppName();

        //人事連動のアプリケーション名を表します。
        public static readonly string JkAppName = Pay.BusinessEntity.Tool.ApplicationInfo.GetIntegrationAppName();

        /// <summary>
        /// メッセージ用の人事連動メニュー操作説明への参照を表します。
        /// </summary>
        public const string JinjiRendoProgramStringOnMessage = "「随時」-「人事連動」-「人事連動設定」";

        /// <summary>
        /// 人事の区分マスタデータ（続柄・職業）のコード桁数を表します。
        /// </summary>
        public const int MasterDataCodeLength = 3;
    }
}
