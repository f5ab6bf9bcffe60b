using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連動用の結果情報格納基底クラスです。
    /// </summary>
    public class JKAutIntegrationResultBase : BusinessResult
    {
        /// <summary>
        /// 商魂Webのヘルプリンクをメッセージボックスに表示させるかどうか
        /// </summary>
        public bool IsHelpLinkMessageBox { get; set; }
    }
}
