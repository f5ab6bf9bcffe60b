using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 一時払いの支給日（支給日と一時払いの回数）を表します。
    /// </summary>
    public class IchijiSikyubi
    {
        /// <summary>
        /// 支給日と一時払いの回数を指定して初期化します。
        /// </summary>
        /// <param name="sikyubi">支給日</param>
        /// <param name="ichijiKaisu">一時払いの回数（1～5）</param>
        public IchijiSikyubi(BESikyubi sikyubi, int ichijiKaisu)
        {
            // Both values are stored as given. The 1 to 5 range stated for ichijiKaisu is not
            // checked here.
            this.Sikyubi = sikyubi;
            this.IchijiKaisu = ichijiKaisu;
        }

        /// <summary>
        /// 支給日を取得します。
        /// </summary>
        public BESikyubi Sikyubi { get; private set; }

        /// <summary>
        /// 一時払いの回数を取得します。
        /// </summary>
        public int IchijiKaisu { get; private set; }
    }
}
