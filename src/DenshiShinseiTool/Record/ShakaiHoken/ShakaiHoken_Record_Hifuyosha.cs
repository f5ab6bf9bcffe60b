/*
 * Converts whether dependents exist into "1" or "0" for the record. ErrorCheck reports
 * UmuMode.None as an error, and GetHifuyosha throws for anything other than Umu or Mu, so
 * ErrorCheck must pass before GetData is called.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者資格取得届申請書レコード
    ///　「被扶養者」
    /// </summary>
    internal static class ShakaiHoken_Record_Hifuyosha
    {
        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <returns>データ</returns>
        public static string GetData(BEShikakuShutoku shikakuShutoku)
        {
            // Only the HifuyoshaTenpu setting is read.
            return GetHifuyosha(shikakuShutoku.HifuyoshaTenpu);
        }

        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="umuMode">Umuモード</param>
        /// <returns>データ</returns>
        private static string GetHifuyosha(UmuMode umuMode)
        {
            switch (umuMode)
            {
                // Umu gives "1" and Mu gives "0".
                case UmuMode.Umu:
                    return "1";
                case UmuMode.Mu:
                    return "0";
                default:
                    // None and any other value throw here.
                    throw new TormetoArgumentException("想定外の被扶養者の有無が指定されました。");
            }
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <returns>エラーメッセージ</returns>
        public static string ErrorCheck(BEShikakuShutoku shikakuShutoku)
        {
            // 被扶養者未設定False
            if (shikakuShutoku.HifuyoshaTenpu == UmuMode.None)
            {
                // None is the one value ErrorCheck rejects.
                return "「被扶養者」が設定されていません。";
            }

            return string.Empty;
        }
    }
}
