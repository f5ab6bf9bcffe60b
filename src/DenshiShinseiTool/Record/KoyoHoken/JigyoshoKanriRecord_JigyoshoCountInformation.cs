/*
 * Builds the two columns that follow the office information in the office management record: the
 * consultant's name and the number of offices. The name is read from the EGov or the Myna field,
 * chosen by the character code type. It is written only when a consultant number is set. The
 * office count is fixed.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// 事業所管理レコードの部分レコードを生成します。
    /// </summary>
    internal static class JigyoshoKanriRecord_JigyoshoCountInformation
    {
        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>
                {
                    "社会保険労務士氏名",
                    "事業所情報数",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            // The same rule as in FDKanriRecord: a non-empty SharoshiNo means the consultant's
            // name is written.
            bool isUsingSharoshiNo = !string.IsNullOrEmpty(koyoHoken.KoyoHokenDenshiShinsei.SharoshiNo);

            string sharoshiName;
            // Only EGov and Myna are accepted. Any other value throws before any list is built,
            // even when the name would not be written.
            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov)
            {
                sharoshiName = koyoHoken.KoyoHokenDenshiShinsei.DenshiBaitaiSharoshiName;
            }
            else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
            {
                sharoshiName = koyoHoken.KoyoHokenDenshiShinsei.MynaDenshiBaitaiSharoshiName;
            }
            else
            {
                throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
            }
            
            // Without a consultant number, the name column is empty. The office count is always
            // "001", one office.
            return new List<string>
            {
                (isUsingSharoshiNo ? sharoshiName : string.Empty),
                "001", //決め打ちで1
            };
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck()
        {
            // Always returns an empty list.
            List<string> errorMessages = new List<string>();

            return errorMessages;
        }
    }
}
