/*
 * Holds the dialog's fixed texts and maps each guide type to one of four guide messages. The guide
 * messages embed Environment.NewLine, and the dialog splits on it to size its guide label. They
 * are static readonly rather than const because an interpolated string containing
 * Environment.NewLine cannot be const.
 */
using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 社員の関連付け画面のメッセージ定義
    /// </summary>
    internal static class StaffConnectionListDialogMessageDefine
    {
        /// <summary>
        /// 対象となる社員を選択してください。
        /// </summary>
        public const string SelectTargetShain = "対象となる社員を選択してください。";

        /// <summary>
        /// 連動していない社員がいます。関連付けをおこなってください。
        /// </summary>
        private static readonly string GuideGeneral = $"連動していない社員がいます。{Environment.NewLine}関連付けをおこなってください。";
        /// <summary>
        /// 連動対象外の社員と社員コードが一致する社員がいます。関連付けをおこなってください。
        /// </summary>
        private static readonly string GuideOnlyPairIsOutOfIntegration = $"連動対象外の社員と社員コードが一致する社員がいます。{Environment.NewLine}関連付けをおこなってください。";
        /// <summary>
        /// 氏名、生年月日が一致しない社員がいます。関連付けをおこなってください。
        /// </summary>
        private static readonly string GuideOnlyPairIsMismatch = $"氏名、生年月日が一致しない社員がいます。{Environment.NewLine}関連付けをおこなってください。";
        /// <summary>
        /// 連動対象外の社員と社員コードが一致する社員がいます。氏名、生年月日が一致しない社員がいます。関連付けをおこなってください。
        /// </summary>
        private static readonly string GuideComplexPair = $"連動対象外の社員と社員コードが一致する社員がいます。{Environment.NewLine}氏名、生年月日が一致しない社員がいます。関連付けをおこなってください。";

        /// <summary>
        /// 社員の関連付け画面のガイドメッセージを取得します。
        /// </summary>
        public static string GetGuideMessage(StaffConnectionListGuideType guideType)
        {
            // Each of the four named guide types maps to exactly one message.
            switch (guideType)
            {
                case StaffConnectionListGuideType.General:
                    return GuideGeneral;
                case StaffConnectionListGuideType.OnlyPairIsOutOfIntegration:
                    return GuideOnlyPairIsOutOfIntegration;
                case StaffConnectionListGuideType.OnlyPairIsMismatch:
                    return GuideOnlyPairIsMismatch;
                case StaffConnectionListGuideType.ComplexPair:
                    return GuideComplexPair;
                default:
                    // Any other value, such as an undefined value cast to the enum, throws, which
                    // aborts the dialog's constructor.
                    throw new BaseFramework.TormetoArgumentException("想定外のガイドメッセージタイプが指定されました。");
            }
        }
    }
}
