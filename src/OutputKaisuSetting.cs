using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 帳票に出力する支給回の種類です。
    /// </summary>
    public enum KyuShoTempType
    {
        /// <summary>
        /// 給与
        /// </summary>
        Kyuyo,
        /// <summary>
        /// 一時払い
        /// </summary>
        Ippan,
        /// <summary>
        /// 賞与
        /// </summary>
        Shoyo,
    }

    /// <summary>
    /// 帳票情報に関する回数情報（全帳票共通の回数設定）を保持します。
    /// </summary>
    public class OutputKaisuSetting
    {
        /// <summary>
        /// 暦を取得または設定します。
        /// </summary>
        public KoyomiMode KoyomiMode { get; set; }

        /// <summary>
        /// 支給回の種類を取得または設定します。
        /// </summary>
        public KyuShoTempType KyuShoTempType { get; set; }

        /// <summary>
        /// 支給回の種類の名称（給与・一時払い・賞与）を取得または設定します。
        /// </summary>
        public string SuffixString { get; set; }

        /// <summary>
        /// 回数を取得または設定します。
        /// </summary>
        public string Kaisu { get; set; }

        /// <summary>
        /// 月分を取得または設定します。
        /// </summary>
        public string Gatsubun { get; set; }

        /// <summary>
        /// 年を取得または設定します。
        /// </summary>
        public string Year { get; set; }

        /// <summary>
        /// 年を暦に合わせた文字列（西暦は「2026」、和暦は「令和8」）に変換します。
        /// </summary>
        /// <param name="year">西暦年</param>
        /// <returns>年の文字列</returns>
        public string ConvertToYearString(int year)
        {
            // Seireki returns the plain number with no era name.
            if (this.KoyomiMode == KoyomiMode.Seireki)
            {
                return year.ToString();
            }

            // The era is taken on 31 December, so a year in which the era changed shows the era in
            // force at year end.
            var era = IntDate.GetEra(new IntDate(year, 12, 31));
            // The first year of an era is shown as 元 instead of 1.
            return era.Era + (era.Year == 1 ? "元" : era.Year.ToString());
        }
    }
}
