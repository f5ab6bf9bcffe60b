/*
 * Builds the field list for a 厚生年金基金 FD management record and checks the inputs behind it.
 * GetDataList writes an identifier, a three-digit FD number and the creation date as yyyyMMdd,
 * then the fund-specific detail fields and groups of ten empty fields. Where the detail sits among
 * the blanks depends on the send item type. ErrorCheck makes the same identifier choice as
 * GetDataList, so the office number is checked only when it would be written.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 厚生年金基金特例分(電子申請用)
    /// </summary>
    static class ShakaiHoken_FdKanriRecord_KoseiNenkinKikin
    {
        /// <summary>
        /// 対象項目を取得します。
        /// </summary>
        /// <param name="fdNum">FD番号</param>
        /// <param name="createDate">作成年月日</param>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="sendItemType">送信データ種目</param>
        /// <returns>対象項目</returns>
        public static List<string> GetDataList(short fdNum, IntDate createDate, BEShakaiHoken shakaiHoken, SendItemType sendItemType)
        {
            List<string> list = new List<string>();

            // The 社労士 number takes the first field when it is set; when it is null or empty, the
            // office number in Kikin mode is used instead.
            if (string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                list.Add(ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Kikin));
            }
            else
            {
                list.Add(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo);
            }

            // "D3" pads to at least three digits, so 7 becomes "007", while 1234 stays "1234" and
            // a negative value keeps its sign.
            list.Add(fdNum.ToString("D3"));
            list.Add(createDate.ToString("yyyyMMdd"));      

            // For 取得届 the detail fields come first and ten blanks follow; for 喪失届 the blanks come
            // first. Any other send type gets neither, so its record holds only the first three
            // fields and the 30 blanks below, 33 fields in all.
            if (sendItemType == SendItemType.ShahoShutokuTodoke)
            {
                list.AddRange(ShakaiHoken_Record_KoseiNenkinKikinKoyuMeisho.GetDataList(shakaiHoken, sendItemType));
                for (int i = 0; i < 10; i++)
                {
                    list.Add(string.Empty);
                }
            }
            else if (sendItemType == SendItemType.ShahoSoushitsuTodoke)
            {
                for (int i = 0; i < 10; i++)
                {
                    list.Add(string.Empty);
                }
                list.AddRange(ShakaiHoken_Record_KoseiNenkinKikinKoyuMeisho.GetDataList(shakaiHoken, sendItemType));
            }
            // These three groups of ten empty fields are written for every send type.
            for (int i = 0; i < 10; i++)
            {
                list.Add(string.Empty);
            }
            for (int i = 0; i < 10; i++)
            {
                list.Add(string.Empty);
            }
            for (int i = 0; i < 10; i++)
            {
                list.Add(string.Empty);
            }

            return list;
        }

        /// <summary>
        /// 対象項目のエラー確認をします。
        /// </summary>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="sendItemType">送信データ種目</param>
        /// <returns>エラー内容リスト</returns>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken, SendItemType sendItemType)
        {
            List<string> errorLogList = new List<string>();

            // The office number is checked only when no 社労士 number is set, because only then does
            // GetDataList write it.
            if (string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                //事業所番号
                string errorLog = ShakaiHoken_Record_JigyoshoBango.ErrorCheck(shakaiHoken, TeishutsuModes.Kikin);
                if (!string.IsNullOrEmpty(errorLog))
                {
                    errorLogList.Add(errorLog);
                }
            }

            //厚生年金基金固有明細
            List<string> errorLogList2 = ShakaiHoken_Record_KoseiNenkinKikinKoyuMeisho.ErrorCheck(shakaiHoken, sendItemType);
            // Errors from the fund-specific detail always follow the office number error.
            if (0 < errorLogList2.Count)
            {
                errorLogList.AddRange(errorLogList2);
            }

            return errorLogList;
        }
    }
}
