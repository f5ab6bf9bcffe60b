/*
 * Builds the FD management record that heads the output: seven fixed columns and their values. The
 * first two columns change with the social insurance labor consultant number. When a number is
 * set, the first column is empty and the second carries the number. Otherwise both columns carry
 * the office symbols from the social insurance settings. ErrorCheck has no rules.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// FD管理レコードを生成します。
    /// </summary>
    internal static class FDKanriRecord
    {
        /// <summary>
        /// 代表届書コード
        /// </summary>
        /// <remarks>
        /// 資格取得届/資格喪失届用
        /// </remarks>
        private const string 代表届書コード = "22223";

        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>
                {
                    "郡市区符号",
                    "事業所記号",
                    "ＦＤ通番",
                    "作成年月日",
                    "代表届書コード",
                    "連記式項目バージョン",
                    "XML返戻希望の有無",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(short fdNum, IntDate createDate, BEShakaiHoken shakaiHoken, BEKoyoHoken koyoHoken ,string renkishikiKoumokuVersion)
        {
            // The consultant number counts as present whenever it is non-null and non-empty.
            bool isUsingSharoshiNo = !string.IsNullOrEmpty(koyoHoken.KoyoHokenDenshiShinsei.SharoshiNo);

            // Value order follows KoumokuList. fdNum is padded to three digits (7 becomes "007"),
            // and the creation date uses Western year format yyyyMMdd. The form code is the class
            // constant, and the XML return column is fixed to "無".
            return new List<string>
            {
                (isUsingSharoshiNo ? string.Empty : shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1),
                (isUsingSharoshiNo ? koyoHoken.KoyoHokenDenshiShinsei.SharoshiNo : shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2),
                fdNum.ToString("D3"),
                createDate.ToSeirekiString("yyyyMMdd"),
                代表届書コード,
                renkishikiKoumokuVersion,
                "無"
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
