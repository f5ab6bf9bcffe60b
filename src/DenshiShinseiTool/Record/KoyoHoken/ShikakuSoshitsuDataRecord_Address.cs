/*
 * Builds and validates block 12, the insured person's address, as a single column. Address1 and
 * Address2 are joined with no separator and passed through a Unicode length conversion with limit
 * 64. ErrorCheck validates that same converted string, so what is checked is exactly what
 * GetDataList writes.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// ブロック 12 雇用保険 被保険者の項目
    /// </summary>
    static class ShikakuSoshitsuDataRecord_Address
    {
        #region private const

        /// <summary>
        /// Shared by GetDataList and ErrorCheck so both work on the same shortened string.
        /// </summary>
        private const int UnicodeLengthAddress = 64;

        #endregion

        #region プロパティ

        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>
                {
                   "被保険者の住所又は居所"
                };
            }
        }

        #endregion

        /// <summary>
        /// 雇用保険 被保険者の項目
        /// </summary>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <param name="koyoHoken"></param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShikakuSoshitsuShain shikakuSoshitsuShain, BEKoyoHoken koyoHoken)
        {
            // For example, "東京都千代田区" plus "1-1" becomes "東京都千代田区1-1" before the length conversion.
            return new List<string>
            {
                RecordTool.ConvertForUnicodeLength(
                    shikakuSoshitsuShain.ShainName.Address1 + shikakuSoshitsuShain.ShainName.Address2, UnicodeLengthAddress)
            };
        }

        /// <summary>
        /// 被保険者住所のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <param name="koyoHoken"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(BEShikakuSoshitsuShain shikakuSoshitsuShain, BEKoyoHoken koyoHoken)
        {
            var errorList = new List<string>();

            var errorMessage = string.Empty;
            // Checks the already-converted address with limit 128 and FdDataAllowTextFlags.All.
            // Unlike the name checks, the first boolean argument here is true.
            if (!FdDataConverter.CheckFdData(RecordTool.ConvertForUnicodeLength(shikakuSoshitsuShain.ShainName.Address1 + shikakuSoshitsuShain.ShainName.Address2, UnicodeLengthAddress),
                        "「被保険者の住所又は居所」", 128, true, false, FdDataAllowTextFlags.All, ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            return errorList;
        }
    }
}
