/*
 * Builds the 事業所基本情報 record for a 厚生年金 office. Four fields identify the office: prefecture code,
 * 郡市区符号, office 記号 and office number in Shaho mode. The common office information fields follow,
 * in the character code requested. ErrorCheck always checks the office number in Shaho mode and
 * always appends the common section's errors. It checks the prefecture code, 郡市区符号 and 記号 only
 * when a 社労士 number is set, which is the opposite condition from the pension FD record.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 事業所基本情報（厚生年金事業所）
    /// </summary>
    static class ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_Nenkin
    {
        /// <summary>
        /// 対象項目を取得します。
        /// </summary>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="usableCharactorCodeType">登録者情報など出力キャラクターコード区分（文字コード：02＝SJIS/01＝UTF-8）</param>
        /// <returns>対象項目</returns>
        public static List<string> GetDataList(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            // These four fields are written whether or not a 社労士 number is set. The two location
            // fields pass false as their flag, where the pension FD record passes true.
            List<string> list = new List<string>() {
                ShakaiHoken_Record_TodofukenCode.GetData(shakaiHoken, false),
                ShakaiHoken_Record_GunshikuFugo.GetData(shakaiHoken, false),
                ShakaiHoken_Record_JigyoshoKigo.GetData(shakaiHoken),
                ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Shaho),
            };

            // The common section is given the output character code type, documented as 02 for
            // SJIS and 01 for UTF-8, so its text fields follow the chosen encoding.
            list.AddRange(ShakaiHoken_Record_JigyoshoInformation.GetDataList(shakaiHoken, usableCharactorCodeType));

            return list;
        }

        /// <summary>
        /// 対象項目のエラー確認をします。
        /// </summary>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="additionalChecksDenshiShinsei">電子申請用の追加チェックを適用するかどうか</param>
        /// <param name="usableCharactorCodeType">登録者情報など出力キャラクターコード区分（文字コード：02＝SJIS/01＝UTF-8）</param>
        /// <returns>エラー内容リスト</returns>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> errorLogList = new List<string>();
            string errorLog = string.Empty;

            //社会保険労務士記載欄を切替
            if (!string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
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

            //事業所番号
            errorLog = ShakaiHoken_Record_JigyoshoBango.ErrorCheck(shakaiHoken, TeishutsuModes.Shaho);
            if (!string.IsNullOrEmpty(errorLog))
            {
                errorLogList.Add(errorLog);
            }

            //事業所基本情報（共通）
            List<string> errorLogList2 = ShakaiHoken_Record_JigyoshoInformation.ErrorCheck(shakaiHoken, additionalChecksDenshiShinsei, usableCharactorCodeType);
            if (0 < errorLogList2.Count)
            {
                errorLogList.AddRange(errorLogList2);
            }

            return errorLogList;
        }
    }
}
