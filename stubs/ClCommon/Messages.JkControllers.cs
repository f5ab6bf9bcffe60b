// Stand-in for the message texts of TORMETO.Pay.ClCommon (PayExclamationMessage) and TORMETO.BaseFramework
// (ErrorMessageConstraint) that the Jk auto-integration controllers format, for the member of Pay's item metadata
// that tells whether the withholding spouse item exists in a year, for the half-width kana check of a text and for a
// flow panel's top blank of TORMETO.Controls.
using System;
using System.Linq;
using System.Windows.Forms;

namespace TORMETO.Pay.ClCommon
{
    /// <summary>給与の注意メッセージ。</summary>
    public static partial class PayExclamationMessage
    {
        /// <summary>{0}=人事 {1}=製品名 {2}=バージョン {3}=リビジョン</summary>
        public const string AutoIntegrationAppUnderVersion = "{0}自動連動が有効ですが、{1}のバージョンが古いため連動できません。{1}を{2} {3}以降にしてください。";

        /// <summary>{0}=製品名 {1}=人事 {2}=バージョン {3}=リビジョン</summary>
        public const string AutoIntegrationAppUnderVersionOnSetting = "{0}のバージョンが古いため、{1}自動連動を設定できません。{0}を{2} {3}以降にしてください。";

        /// <summary>{0}=人事</summary>
        public const string AutoIntegrationNotCrossDataArea = "{0}自動連動が有効ですが、連動先のデータ領域の連動設定が、このデータ領域を指していません。";

        /// <summary>{0}=人事 {1}=設定のメニュー</summary>
        public const string AutoIntegrationNotEqualAutoIntegrationId = "{0}自動連動の設定が、連動先と一致していません。{1}で設定し直してください。";

        /// <summary>{0}=人事 {1}=製品名</summary>
        public const string AutoIntegrationNotEqualSetting = "{0}自動連動の設定が、{1}の設定と一致していません。";

        /// <summary>{0}=人事 {1}=製品名 {2}=一致しない桁数 {3}=設定のメニュー</summary>
        public const string AutoIntegrationNotSyncCodeLength = "{0}自動連動が有効ですが、{1}とコードの桁数が一致していません。{2}{3}で確認してください。";

        /// <summary>{0}=データ領域 {1}=設定のメニュー</summary>
        public const string JkIntegrationSelectDataAreaFailure401 = "連動先のデータ領域「{0}」を使用する権限がありません。{1}で確認してください。";

        /// <summary>{0}=データ領域 {1}=製品名</summary>
        public const string JkIntegrationSelectDataAreaFailure404 = "連動先のデータ領域「{0}」が{1}に存在しません。";
    }
}

namespace TORMETO.BaseFramework
{
    public static partial class ErrorMessageConstraint
    {
        public static string GetJkAutoIntegrationIncompleteMessage()
        {
            return "人事自動連動の機能が、必要なバージョンでインストールされていません。";
        }
    }

    public static partial class StringTool
    {
        /// <summary>半角カナ（U+FF61～U+FF9F）を含むか。</summary>
        public static bool ConstainsHarfKana(this string value)
        {
            return value != null && value.Any(c => c >= '\uFF61' && c <= '\uFF9F');
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public static partial class MDHanyoKoumoku
    {
        /// <summary>扶養の項目。</summary>
        public static partial class Fuyou
        {
            /// <summary>源泉控除対象配偶者を設定できる年度か（平成30年分から）。</summary>
            public static bool GensenKojoTaishoHaigushaEnabled(short nendo) => nendo >= 2018;
        }
    }
}

namespace TORMETO.Controls
{
    public partial class TormetoFlowLayoutPanel
    {
        /// <summary>コントロールの上に行数分の空きを入れます。</summary>
        public void SetTopBlank(Control control, int lines)
        {
            control.Margin = new Padding(control.Margin.Left, control.Margin.Top + lines * 12, control.Margin.Right, control.Margin.Bottom);
        }
    }
}
