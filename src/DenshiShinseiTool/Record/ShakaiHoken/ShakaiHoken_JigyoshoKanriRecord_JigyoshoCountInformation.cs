/*
 * Produces the establishment breakdown record of the establishment management file as two fields.
 * The first is the SharoshiNo office name, or an empty field when no SharoshiNo is entered. The
 * second is a detail count that is always "001". The name comes from a channel-specific property
 * chosen by the FD character code type, and an unknown type throws. ErrorCheck performs no checks
 * and returns an empty list.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Pay.Tools;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険_事業所管理ファイル_事業所内訳情報を扱うクラス
    /// </summary>
    internal static class ShakaiHoken_JigyoshoKanriRecord_JigyoshoCountInformation
    {
        #region パブリックメソッド

        /// <summary>
        /// 社会保険_事業所管理ファイル_事業所内訳情報のデータリストを取得する
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <returns>データリスト</returns>
        public static List<string> GetDataList(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> dataList = new List<string>();

            // Even with no SharoshiNo, an empty first field is added, so the count always lands in
            // the second position.
            if (string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo) == true)
            {//社労士届書作成事務所番号の入力がない場合

                dataList.Add(string.Empty);
            }
            else
            {//社労士届書作成事務所番号に入力がある場合

                string sharoshiName = string.Empty;

                // Only EGov and Myna are handled, and the name is read from a stored property
                // without conversion, so an empty stored name is written as an empty field.
                if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov)
                {//e-Gov用

                    sharoshiName = shakaiHoken.ShakaiHokenDenshiShinsei.DenshiBaitaiSharoshiName;
                }
                else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
                {//周辺業務用

                    sharoshiName = shakaiHoken.ShakaiHokenDenshiShinsei.MynaDenshiBaitaiSharoshiName;
                }
                else
                {
                    throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
                }

                dataList.Add(sharoshiName);
            }

            // The detail count is a constant; nothing here counts rows.
            dataList.Add("001");//明細数

            return dataList;
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <returns>エラーメッセージリスト</returns>
        public static List<string> ErrorCheck()
        {
            // Always empty: no condition in this record is validated, so callers get no messages
            // from it.
            List<string> messageList = new List<string>();

            return messageList;
        }
        #endregion パブリックメソッド
    }
}
