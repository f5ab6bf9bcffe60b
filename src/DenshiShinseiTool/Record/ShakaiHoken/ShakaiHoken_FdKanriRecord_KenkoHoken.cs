/*
 * Builds the header row of the health insurance FD management file as eight ordered string fields,
 * and gathers the validation messages for the same inputs. Both methods branch the same way on
 * whether SharoshiNo is entered. Without it, the establishment number from
 * ShakaiHoken_Record_JigyoshoBango is written and checked. With it, SharoshiNo is written as is
 * and is not checked. The send item type decides which of two columns receives the health
 * insurance specific name.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Pay.Tools;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険_FD管理_健康保険_届出見出し共通のレコード属性情報を扱うクラス
    /// </summary>
    internal static class ShakaiHoken_FdKanriRecord_KenkoHoken
    {
        /// <summary>
        /// FD管理_届出見出し共通のデータリストを取得する
        /// </summary>
        /// <param name="fdNum">FD出力番号</param>
        /// <param name="createDate">作成年月日</param>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="sendItemType">送信案件種類</param>
        /// <returns>データリスト</returns>
        public static List<string> GetDataList(short fdNum, IntDate createDate, BEShakaiHoken shakaiHoken, SendItemType sendItemType)
        {
            List<string> dataList = new List<string>();

            // Field 1 has two sources: the establishment number built for TeishutsuModes.Kenpo
            // when SharoshiNo is null or empty, and otherwise SharoshiNo copied verbatim.
            if (string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo) == true)
            {//社労士届書作成事務所番号の入力がない場合

                dataList.Add(ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Kenpo));//事業所番号
            }
            else
            {//社労士届書作成事務所番号

                dataList.Add(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo);
            }

            // Zero-padded to three digits: fdNum 7 gives "007", and -7 gives "-007".
            dataList.Add(fdNum.ToString("D3"));//FD出力番号
            dataList.Add(createDate.ToString("yyyyMMdd"));//作成年月日

            // Fields 4 and 5 are positional. An acquisition notification fills field 4 and leaves
            // 5 empty, and a loss notification does the reverse. Any other type throws before a
            // list is returned.
            switch (sendItemType)
            {
                case SendItemType.ShahoShutokuTodoke://社会保険資格取得届

                    dataList.Add(ShakaiHoken_Record_KenkoHokenKoyuMeisho.GetData(shakaiHoken, sendItemType));
                    dataList.Add(string.Empty);
                    break;

                case SendItemType.ShahoSoushitsuTodoke://社会保険資格喪失届

                    dataList.Add(string.Empty);
                    dataList.Add(ShakaiHoken_Record_KenkoHokenKoyuMeisho.GetData(shakaiHoken, sendItemType));
                    break;

                default:

                    throw new TormetoArgumentException("想定外の送信案件届出が指定されました。");
            }

            // Three trailing empty fields keep the row at eight fields in both accepted cases.
            dataList.Add(string.Empty);
            dataList.Add(string.Empty);
            dataList.Add(string.Empty);

            return dataList;
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="sendItemType">送信案件種類</param>
        /// <returns>エラーメッセージリスト</returns>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken, SendItemType sendItemType)
        {
            List<string> messageList = new List<string>();
            string errorMessage = string.Empty;

            // The establishment number is checked only on the branch where GetDataList writes it;
            // each non-empty message becomes one list entry.
            if (string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo) == true)
            {//社労士届書作成事務所番号の入力がない場合
                
                errorMessage = ShakaiHoken_Record_JigyoshoBango.ErrorCheck(shakaiHoken, TeishutsuModes.Kenpo);

                if (string.IsNullOrEmpty(errorMessage) == false)
                {
                    messageList.Add(errorMessage);
                }
            }

            errorMessage = ShakaiHoken_Record_KenkoHokenKoyuMeisho.ErrorCheck(shakaiHoken, sendItemType);

            if (string.IsNullOrEmpty(errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            return messageList;
        }
    }
}
