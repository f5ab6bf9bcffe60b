/*
 * Builds the pension FD management record: prefecture code, 郡市区符号, an identifier, a three-digit FD
 * number, the creation date as yyyyMMdd and a fixed closing field. The identifier is the office 記号
 * unless a 社労士 number is set, in which case that number is written instead. ErrorCheck validates
 * the three office fields only when no 社労士 number is set, and it returns each non-empty message in
 * field order.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 年金をCSVに出力する(.csv)(電子申請用)
    /// </summary>
    static class ShakaiHoken_FdKanriRecord_NenKin
    {
        /// <summary>
        /// 対象項目を取得します。
        /// </summary>
        /// <param name="fdNum">FD番号</param>
        /// <param name="createDate">作成年月日</param>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <returns>対象項目</returns>
        public static List<string> GetDataList(short fdNum, IntDate createDate, BEShakaiHoken shakaiHoken)
        {
            List<string> list = new List<string>();

            // Both the prefecture code and the 郡市区符号 are written on either identifier path, with
            // the flag set to true. The office information record passes false for the same calls.
            list.Add(ShakaiHoken_Record_TodofukenCode.GetData(shakaiHoken, true));
            list.Add(ShakaiHoken_Record_GunshikuFugo.GetData(shakaiHoken, true));
            if (string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                list.Add(ShakaiHoken_Record_JigyoshoKigo.GetData(shakaiHoken));
            }
            else
            {
                list.Add(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo);
            }
            // With "D3", an FD number of 7 is written as "007".
            list.Add(fdNum.ToString("D3"));
            list.Add(createDate.ToString("yyyyMMdd"));
            // The last field is the fixed literal "22223" in every record.
            list.Add("22223");

            return list;
        }

        /// <summary>
        /// 対象項目のエラー確認をします。
        /// </summary>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <returns>エラー内容リスト</returns>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken)
        {
            List<string> errorLogList = new List<string>();
            string errorLog = string.Empty;

            //社会保険労務士記載欄を切替
            if (string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                errorLog = ShakaiHoken_Record_TodofukenCode.ErrorCheck(shakaiHoken);
                if (!string.IsNullOrEmpty(errorLog))
                {
                    errorLogList.Add(errorLog);
                }
                errorLog = ShakaiHoken_Record_GunshikuFugo.ErrorCheck(shakaiHoken);
                if (!string.IsNullOrEmpty(errorLog))
                {
                    errorLogList.Add(errorLog);
                }
                errorLog = ShakaiHoken_Record_JigyoshoKigo.ErrorCheck(shakaiHoken);
                if (!string.IsNullOrEmpty(errorLog))
                {
                    errorLogList.Add(errorLog);
                }
            }

            return errorLogList;
        }
    }
}
