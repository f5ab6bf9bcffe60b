using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// ブロック 25 資格喪失時の項目
    /// </summary>
    static class ShikakuSoshitsuDataRecord_Block2
    {
        #region private const

        /// <summary>
        /// Unicode-length cap for the loss-reason text, used by both GetDataList and ErrorCheck.
        /// </summary>
        private const int UnicodeLengthSoshitsuRiyu = 35;

        #endregion

        #region プロパティ

        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>()
                {
                    "被保険者でなくなったことの原因",
                    "喪失時被保険者種類"
                };
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// ブロック 25 資格喪失時の項目情報を作成します
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失する社員</param>
        /// <returns>データリスト</returns>
        public static List<string> GetDataList(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            // The second column, the insured type at loss, is always written blank.
            return new List<string>
            {
                RecordTool.ConvertForUnicodeLength(shikakuSoshitsuShain.ShikakuSoshitsu.KoyoSoshitsuRiyu, UnicodeLengthSoshitsuRiyu),
                string.Empty
            };
        }

        /// <summary>
        /// ブロック 25 資格喪失時の項目のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失する社員</param>
        /// <returns>エラーメッセージリスト</returns>
        public static List<string> ErrorCheck(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            var errorList = new List<string>();
            var errorMessage = string.Empty;

            // Validates the capped value that is actually written, allowing Kana and Number
            // characters.
            if (!FdDataConverter.CheckFdData(RecordTool.ConvertForUnicodeLength(shikakuSoshitsuShain.ShikakuSoshitsu.KoyoSoshitsuRiyu, UnicodeLengthSoshitsuRiyu),
                        "「被保険者でなくなったことの原因」", 70, true, false, FdDataAllowTextFlags.Kana | FdDataAllowTextFlags.Number, ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            return errorList;
        }

        #endregion
    }
}
