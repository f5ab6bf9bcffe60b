namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の送信画面に渡す条件です。
    /// </summary>
    public class DenshiShinseiSendCondition
    {
        /// <summary>
        /// 送信する届書
        /// </summary>
        public TodokeFlag TodokeFlag { get; set; }

        /// <summary>
        /// 提出先
        /// </summary>
        public TeishutsuModes TeishutsuModes { get; set; }

        /// <summary>
        /// FDのレイアウトバージョン（社保FD履歴に記録します）
        /// </summary>
        public string FdLayoutVersion { get; set; }
    }
}
