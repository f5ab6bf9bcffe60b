/*
 * Builds the remarks fields of a social insurance acquisition or loss row and validates the
 * free-text remark. Each GetDataList overload turns flags on the employee's records into
 * fixed-position entries, "1" when a condition holds and an empty string when it does not,
 * followed by the remark text itself. The acquisition overload yields five entries and the loss
 * overload three, and callers append them to the row in that order. ErrorCheck tests the remark
 * text only when the SonotaKibikou bit is set, the same test that decides whether the Get methods
 * emit the text, so the text that is output and the text that is checked always agree.
 */
using TORMETO.Pay.BusinessEntity.Shain;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険－資格取得  備考 情報を示すクラスです。
    /// </summary>
    class ShakaiHoken_Record_Biko
    {
        /// <summary>
        /// 取得・喪失共通　使用不可の文字を含んだ場合、エラーという項目はなし
        /// 備考情報取得
        /// </summary>
        /// <param name="shikakuShutokuShain">資格取得情報</param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShikakuShutokuShain shikakuShutokuShain)
        {
            // The order is fixed by position in the row: the age-70 marker, the
            // NiijoJigyoshoKinmusha marker, the short-time worker marker, the KeizokugaiKibikou
            // marker, then the remark text.
            List<string> tempDataList = new List<string>()
            {
                GetAge70Hiyosha(shikakuShutokuShain.Shain, shikakuShutokuShain.ShainShaho),
                GetNiijoJigyoshoKinmushaValue(shikakuShutokuShain.ShainShaho.NiijoJigyoshoKinmusha),
                GetTanjikanRodoshaKubunValue(shikakuShutokuShain.Shain.TanjikanRodoshaKubun),
                GetTaishokugonoKeizokusaikoyoshaValue(shikakuShutokuShain.ShikakuShutoku.ShahoBikoFlag),
                GetShikakuShutokuBiko(shikakuShutokuShain.ShikakuShutoku)
            };
            return tempDataList;
        }

        /// <summary>
        /// 取得・喪失共通　使用不可の文字を含んだ場合、エラーという項目はなし
        /// 備考情報喪失
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失情報</param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            // The loss row carries only three remarks entries and has no age-70 or short-time
            // worker markers, so its layout differs from the acquisition row.
            List<string> tempDataList = new List<string>()
            {
                GetNiijoJigyoshoKinmushaValue(shikakuSoshitsuShain.ShainShaho.NiijoJigyoshoKinmusha),
                GetTaishokugoKeizokusaikoyoshaValue(shikakuSoshitsuShain.ShikakuSoshitsu.ShahoBikoFlag),
                GetShikakuSoshitsuBiko(shikakuSoshitsuShain.ShikakuSoshitsu)
            };
            return tempDataList;
        }

        #region チェック処理

        /// <summary>
        /// 取得・喪失共通　使用不可の文字を含んだ場合、エラーという項目はなし
        /// 備考情報取得
        /// </summary>
        /// <param name="shikakuShutokuShain">資格取得情報</param>
        /// <returns></returns>
        public static string ErrorCheck(BEShikakuShutokuShain shikakuShutokuShain)
        {
            string errorMessage = string.Empty;
            // Only the remark text is checked, because the marker entries come from booleans,
            // enums and flags. An empty string means no error.
            errorMessage = ErrorCheckShikakuShutokuBiko(shikakuShutokuShain.ShikakuShutoku);

            return errorMessage;
        }

        /// <summary>
        /// 取得・喪失共通　使用不可の文字を含んだ場合、エラーという項目はなし
        /// 備考情報取得
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格取得情報</param>
        /// <returns></returns>
        public static string ErrorCheck(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            string errorMessage = string.Empty;
            // Same rule as the acquisition overload, applied to the flags and text of the loss
            // record.
            errorMessage = ErrorCheckShikakuSoshitsuBiko(shikakuSoshitsuShain.ShikakuSoshitsu);

            return errorMessage;
        }
        #endregion
        #region 取得データ取得

        /// <summary>
        /// 年齢が70歳以上かどうか
        /// </summary>
        /// <param name="shain"></param>
        /// <param name="shainShaho"></param>
        /// <returns></returns>
        private static string GetAge70Hiyosha(BEShain shain, BEShainShaho shainShaho)
        {
            // The decision rests on PayShainTool.IsShahoAge70, called with the health insurance
            // and pension acquisition dates and the birthday; a true result produces "1".
            if (!PayShainTool.IsShahoAge70(shainShaho.KenkoHokenShutokubi, shainShaho.KoseiNenkinShutokubi, shain.Birthday))
            {
                return string.Empty;
            }
            return "1";
        }

        /// <summary>
        /// 二以上特定適用事業所民間被保険者に該当かどうか
        /// </summary>
        /// <param name="isNiijoJigyoshoMinmusha"></param>
        /// <returns></returns>
        private static string GetNiijoJigyoshoKinmushaValue(bool isNiijoJigyoshoMinmusha)
        {
            if (isNiijoJigyoshoMinmusha == false)
            {
                return string.Empty;
            }
            return "1";
        }

        /// <summary>
        /// 短時間在職者に該当かどうか
        /// </summary>
        /// <param name="kubun"></param>
        /// <returns></returns>
        private static string GetTanjikanRodoshaKubunValue(TanjikanRodoshaKubun kubun)
        {
            // Only the TaishouRodosha value counts; every other kubun yields an empty entry.
            if (kubun != TanjikanRodoshaKubun.TaishouRodosha)
            {
                return string.Empty;
            }
            return "1";
        }

        /// <summary>
        /// 継続就業者に該当かどうか
        /// </summary>
        /// <param name="shahoBikoFlag"></param>
        /// <returns></returns>
        private static string GetTaishokugonoKeizokusaikoyoshaValue(ShahoShikakuShutokuBikoFlags shahoBikoFlag)
        {
            // Masking with the flag and comparing the result to it tests whether that single bit
            // is set, whatever other bits the value carries. For example, a value holding both
            // KeizokugaiKibikou and SonotaKibikou still yields "1".
            if ((shahoBikoFlag & ShahoShikakuShutokuBikoFlags.KeizokugaiKibikou) != ShahoShikakuShutokuBikoFlags.KeizokugaiKibikou)
            {
                return string.Empty;
            }
            return "1";
        }

        /// <summary>
        /// 継続就業者に該当かどうか
        /// </summary>
        /// <param name="shahoBikoFlag"></param>
        /// <returns></returns>
        private static string GetTaishokugoKeizokusaikoyoshaValue(ShahoShikakuSoshitsuBikoFlags shahoBikoFlag)
        {
            // Same bit test as the acquisition version, applied to the
            // ShahoShikakuSoshitsuBikoFlags enum of the loss record.
            if ((shahoBikoFlag & ShahoShikakuSoshitsuBikoFlags.KeizokugaiKibikou) != ShahoShikakuSoshitsuBikoFlags.KeizokugaiKibikou)
            {
                return string.Empty;
            }
            return "1";
        }

        /// <summary>
        /// 備考情報取得
        /// </summary>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <returns></returns>
        private static string GetShikakuShutokuBiko(BEShikakuShutoku shikakuShutoku)
        {
            // The stored remark is emitted only while the SonotaKibikou bit is set. With the bit
            // cleared, any text left in ShahoBiko is suppressed and an empty entry is written.
            if ((shikakuShutoku.ShahoBikoFlag & ShahoShikakuShutokuBikoFlags.SonotaKibikou) != ShahoShikakuShutokuBikoFlags.SonotaKibikou)
            {
                return string.Empty;
            }

            // The remark is returned as stored, without conversion or length adjustment; its
            // characters are checked only by ErrorCheckShikakuShutokuBiko.
            return shikakuShutoku.ShahoBiko;
        }
        /// <summary>
        /// Loss-record counterpart of GetShikakuShutokuBiko: the same SonotaKibikou test decides
        /// between the stored remark and an empty entry.
        /// </summary>
        private static string GetShikakuSoshitsuBiko(BEShikakuSoshitsu shikakuSoshitsu)
        {
            if ((shikakuSoshitsu.ShahoBikoFlag & ShahoShikakuSoshitsuBikoFlags.SonotaKibikou) != ShahoShikakuSoshitsuBikoFlags.SonotaKibikou)
            {
                return string.Empty;
            }

            return shikakuSoshitsu.ShahoBiko;
        }
        #endregion
        #region 架空チェック　ここから

        /// <summary>
        /// 備考情報取得
        /// </summary>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <returns></returns>
        private static string ErrorCheckShikakuShutokuBiko(BEShikakuShutoku shikakuShutoku)
        {
            // This test matches GetShikakuShutokuBiko, so text that will not be output is never
            // validated.
            if ((shikakuShutoku.ShahoBikoFlag & ShahoShikakuShutokuBikoFlags.SonotaKibikou) == ShahoShikakuShutokuBikoFlags.SonotaKibikou)
            {
                string errortmpMessage = string.Empty;
                
                // The detailed message written to errortmpMessage is discarded; the caller always
                // receives the single fixed message below.
                if (!FdDataConverter.CheckFdData(shikakuShutoku.ShahoBiko, "「備考」の「その他」", 76, true, false, FdDataAllowTextFlags.All, ref errortmpMessage))
                {
                    return "「備考」の「その他」に使用できない文字が含まれています。";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 備考情報取得
        /// </summary>
        /// <param name="shikakuSoshitsu">資格取得情報</param>
        /// <returns></returns>
        private static string ErrorCheckShikakuSoshitsuBiko(BEShikakuSoshitsu shikakuSoshitsu)
        {
            // Same test and character check as the acquisition version, applied to the loss
            // record's flags and text.
            if ((shikakuSoshitsu.ShahoBikoFlag & ShahoShikakuSoshitsuBikoFlags.SonotaKibikou) == ShahoShikakuSoshitsuBikoFlags.SonotaKibikou)
            {
                string errortmpMessage = string.Empty;

                if (!FdDataConverter.CheckFdData(shikakuSoshitsu.ShahoBiko, "「備考」の「その他」", 76, true, false, FdDataAllowTextFlags.All, ref errortmpMessage))
                {
                    return "「備考」の「その他」に使用できない文字が含まれています。";
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
