using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータルの備考を表します。
    /// </summary>
    public static class MynaRemarks
    {
        #region パブリックメソッド

        /// <summary>
        /// 提出モードと処理種別の値からマイナポータルの備考を表す文字列を取得します。
        /// </summary>
        /// <param name="teishutsuModes">提出モード。</param>
        /// <param name="sendItemType">処理種別。</param>
        /// <returns>マイナポータルの備考。</returns>
        public static string GetText(TeishutsuModes teishutsuModes, SendItemType sendItemType)
        {
            // Starts empty, but every path that gets past the switch assigns a prefix.
            var a = string.Empty;
            // The mode is checked first, so an unknown mode throws even for employment-insurance
            // types whose prefix would be replaced.
            switch (teishutsuModes)
            {
                case TeishutsuModes.Shaho:
                    // The Shaho mode maps to the "年金" prefix, and Kenpo maps to "健保".
                    a = Prefix_Pension;
                    break;
                case TeishutsuModes.Kenpo:
                    a = Prefix_SocialInsurance;
                    break;
                default:
                    throw new TormetoArgumentException("想定外のteishutsuModesが指定されました。");
            }
            // 雇用保険の届出は、雇用で出力される
            if (sendItemType == SendItemType.KoyoShutokuTodoke || sendItemType == SendItemType.KoyoSoushitsuTodoke) a = Prefix_Employment;
            // At this point a holds "年金", "健保" or, for the two Koyo types, "雇用".
            var b = string.Empty;
            // Acquisition and loss produce the same suffix text whether they are
            // employment-insurance or health-insurance filings; only the prefix tells them apart.
            // Shaho70TotatsuTodoke has no case and throws.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                    b = Suffix_HealthInsuranceBonus;
                    break;
                case SendItemType.GetsugakuHenkouTodoke:
                    b = Suffix_HealthInsuranceChange;
                    break;
                case SendItemType.SanteiKisoTodoke:
                    b = Suffix_HealthInsuranceCalc;
                    break;
                case SendItemType.KoyoShutokuTodoke:
                    b = Suffix_EmploymentQualificationAcquisition;
                    break;
                case SendItemType.KoyoSoushitsuTodoke:
                    b = Suffix_EmploymentQualificationLoss;
                    break;
                case SendItemType.ShahoShutokuTodoke:
                    b = Suffix_HealthInsuranceQualificationAcquisition;
                    break;
                case SendItemType.ShahoSoushitsuTodoke:
                    b = Suffix_HealthInsuranceQualificationLoss;
                    break;
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
            return $"{a}　{b}";
        }
        #endregion

        #region プライベート定数

        /// <summary>
        /// 先頭文字列（健保）。
        /// </summary>
        private const string Prefix_SocialInsurance = "健保";

        /// <summary>
        /// 先頭文字列（年金）。
        /// </summary>
        private const string Prefix_Pension = "年金";

        /// <summary>
        /// 先頭文字列（雇用）。
        /// </summary>
        private const string Prefix_Employment = "雇用";

        /// <summary>
        /// 末尾文字列（賞与支払）。
        /// </summary>
        private const string Suffix_HealthInsuranceBonus = "賞与支払";

        /// <summary>
        /// 末尾文字列（月額変更）。
        /// </summary>
        private const string Suffix_HealthInsuranceChange = "月額変更";

        /// <summary>
        /// 末尾文字列（算定基礎）。
        /// </summary>
        private const string Suffix_HealthInsuranceCalc = "算定基礎";

        /// <summary>
        /// 末尾文字列（資格取得）。
        /// </summary>
        private const string Suffix_EmploymentQualificationAcquisition = "資格取得";

        /// <summary>
        /// 末尾文字列（資格喪失）。
        /// </summary>
        private const string Suffix_EmploymentQualificationLoss = "資格喪失";

        /// <summary>
        /// 末尾文字列（資格取得）。
        /// </summary>
        private const string Suffix_HealthInsuranceQualificationAcquisition = "資格取得";

        /// <summary>
        /// 末尾文字列（資格喪失）。
        /// </summary>
        private const string Suffix_HealthInsuranceQualificationLoss = "資格喪失";
        #endregion
    }
}
