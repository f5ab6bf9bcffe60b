/*
 * Builds the fields of the health insurance office information record: the office number made by
 * ShakaiHoken_Record_JigyoshoBango in Kenpo mode comes first, followed by the fields shared with
 * other insurance types. ErrorCheck validates the same fields, but checks the office number only
 * when SharoshiNo is set.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 事業所管理レコード：事業所情報レコード（健康保険）
    /// </summary>
    internal static class ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_KenkoHoken
    {
        /// <summary>
        /// データのリストを取得する
        /// </summary>
        /// <param name="shakaiHoken">社会保険登録情報</param>
        /// <returns>データのリスト</returns>
        public static List<string> GetDataList(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            // 署記号＋署番号
            string data = ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Kenpo);
            // The office number goes first, so list order matches record field order.
            List<string> result = new List<string>() { data };

            // The shared office fields follow the office number.
            result.AddRange(ShakaiHoken_Record_JigyoshoInformation.GetDataList(shakaiHoken, usableCharactorCodeType));

            return result;
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="shakaiHoken">社会保険登録情報</param>
        /// <param name="additionalChecksDenshiShinsei">追加チェックフラグ（必須入力のエラーチェック行うフラグ）</param>
        /// <returns>エラーメッセージリスト</returns>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> result = new List<string>();
            string errorMessage = string.Empty;

            // 署記号＋署番号
            if (false == string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                // The office number is checked only when SharoshiNo is set, although GetDataList
                // emits it in every case.
                errorMessage = ShakaiHoken_Record_JigyoshoBango.ErrorCheck(shakaiHoken, TeishutsuModes.Kenpo);
                if (false == string.IsNullOrEmpty(errorMessage))
                {
                    result.Add(errorMessage);
                }
            }

            // The shared checks always run; their messages come after any office number message.
            List<string> errorMessageList = ShakaiHoken_Record_JigyoshoInformation.ErrorCheck(shakaiHoken, additionalChecksDenshiShinsei, usableCharactorCodeType);
            if (0 < errorMessageList.Count)
            {
                result.AddRange(errorMessageList);
            }

            return result;
        }
    }
}
