/*
 * Builds and validates one employee's row for the 資格取得届, branching on the submission mode: Shaho,
 * Kenpo or Kikin. GetDataList writes the shared fields in a fixed column order and then adds a
 * tail that depends on the mode. Kenpo gets the health insurance union fields, Kikin gets the
 * pension fund fields, and Shaho gets no tail. ErrorCheck follows the same field order. It skips
 * the office identification checks in Kenpo mode, adds the checks for the mode's tail, and, if any
 * errors are found, indents them under a header holding the employee's code and name.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者資格取得届（新規取得）/被保険者資格取得届（随時改定）/被保険者（複数月にまたがる随時改定）該当・不該当・報酬月額変更届  検開「◯」
    /// </summary>
    static class ShakaiHoken_ShikakuShutokuDataRecord
    {
        /// <summary>
        /// レコードを取得。
        /// </summary>
        /// <param name="teishutsuMode">提出種別</param>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="shikakuShutokuShain">資格取得する社員</param>
        /// <param name="koyuKoumoku">厚生年金の固有項目（厚生労働大臣使用欄は省略）</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <param name="isAge70Hiyosha">70歳以上被用者該当</param>
        /// <returns>データリスト</returns>
        public static List<string> GetDataList(TeishutsuModes teishutsuMode, BEShakaiHoken shakaiHoken, BEShikakuShutokuShain shikakuShutokuShain, BEShahoFdKoyukoumoku koyuKoumoku, string myNumber, bool isAge70Hiyosha)
        {
            // The order of the Add calls below sets the column order, so moving one shifts every
            // later column. The form code is always the 取得届 code, and the office number is always
            // taken in Shaho mode, whatever teishutsuMode is. The 70歳以上被用者 field is "1" only in
            // Shaho mode when isAge70Hiyosha is true, and empty otherwise. Because both operands
            // are bool, & gives the same result as && there.
            List<string> list = new List<string>();

            //様式コード
            list.Add(ShakaiHoken_Record_YoshikiCode.GetData(SendItemType.ShahoShutokuTodoke));
            //都道府県コード
            list.Add(ShakaiHoken_Record_TodofukenCode.GetData(shakaiHoken, false));
            //郡市区符号
            list.Add(ShakaiHoken_Record_GunshikuFugo.GetData(shakaiHoken, false));
            //事業所整理記号
            list.Add(ShakaiHoken_Record_JigyoshoKigo.GetData(shakaiHoken));
            //事業所番号 
            list.Add(ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Shaho));
            //被保険者情報
            list.AddRange(ShakaiHoken_Record_Hihokensha.GetDataList(SendItemType.ShahoShutokuTodoke, teishutsuMode, shikakuShutokuShain.Shain, shikakuShutokuShain.ShainShaho, isAge70Hiyosha));
            //生年月日
            list.AddRange(ShakaiHoken_Record_Birthday.GetDataList(shikakuShutokuShain.Shain.Birthday));
            //種別
            list.Add(ShakaiHoken_Record_Shubetsu.GetData(teishutsuMode, shikakuShutokuShain.ShainShaho, isAge70Hiyosha));
            //取得区分
            list.Add(ShakaiHoken_Record_ShutokuKubun.GetData(teishutsuMode, shikakuShutokuShain.ShikakuShutoku, isAge70Hiyosha));
            //マイナンバー
            if (teishutsuMode == TeishutsuModes.Kikin)
            {
                // In Kikin mode the My Number column is still written but left empty, so every
                // later column keeps its position. Other modes write myNumber as it was passed in.
                list.Add(string.Empty);
            }
            else
            {
                list.Add(myNumber);
            }
            //社保理由フラグ
            list.Add(ShakaiHoken_Record_ShahoRiyuFlag.GetData(teishutsuMode, shikakuShutokuShain, myNumber));
            //備考に被保険者整理番号
            list.Add(ShakaiHoken_Record_BikoMyNumber.GetData(teishutsuMode, shikakuShutokuShain, myNumber));
            //基礎年金番号
            list.AddRange(ShakaiHoken_Record_KisoNenkinBango.GetDataList(teishutsuMode, shikakuShutokuShain.ShainShaho));
            //資格取得年月日
            list.AddRange(ShakaiHoken_Record_ShikakuShutokubi.GetDataList(shikakuShutokuShain.ShainShaho));
            //被扶養者がいるかどうか
            list.Add(ShakaiHoken_Record_Hifuyosha.GetData(shikakuShutokuShain.ShikakuShutoku));
            //報酬月額
            list.AddRange(ShakaiHoken_Record_Kingaku.GetDataList(shikakuShutokuShain.ShikakuShutoku));
            //備考１～備考５
            list.AddRange(ShakaiHoken_Record_Biko.GetDataList(shikakuShutokuShain));
            //被保険者住所 
            list.AddRange(ShakaiHoken_Record_HihokenshaAddress.GetDataList(teishutsuMode, shikakuShutokuShain, myNumber));
            //70歳以上被用者該当
            list.Add(teishutsuMode == TeishutsuModes.Shaho & isAge70Hiyosha ? "1" : string.Empty);

            //健康保険組合届書と厚生年金保険届書だけ出力する項目リスト
            if (teishutsuMode == TeishutsuModes.Kenpo)
            {
                //健康保険組合届書
                list.AddRange(GetKenkoHokenData(shakaiHoken, shikakuShutokuShain.ShainShaho, koyuKoumoku));
            }

            //厚生年金保険届書
            else if (teishutsuMode == TeishutsuModes.Kikin)
            {
                // Kikin mode appends the fund tail; Shaho mode matches neither branch, so its row
                // ends with the 70歳以上被用者 field.
                list.AddRange(GetKoseiNenkinKikinData(shakaiHoken, shikakuShutokuShain, koyuKoumoku));
            }

            return list;
        }

        /// <summary>
        /// 健康保険組合届書固有項目：健康保険被保険者整理番号
        /// </summary>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="shainShaho">社員社保</param>
        /// <param name="koyuKoumoku">厚生年金の固有項目（厚生労働大臣使用欄は省略）</param>
        /// <returns>取得項目の値</returns>
        private static List<string> GetKenkoHokenData(BEShakaiHoken shakaiHoken, BEShainShaho shainShaho, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // The Kenpo tail has three fields: the office number in Kenpo mode, the health
            // insurance insured number and the union-specific item.
            return new List<string>()
            {
                ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Kenpo),
                ShakaiHoken_Record_KenkoHokenHihokenshashoBango.GetData(shainShaho),
                ShakaiHoken_Record_KenkoHokenKoyuKoumoku.GetData(koyuKoumoku)
            };
        }

        /// <summary>
        /// 厚生年金保険届書固有項目
        /// </summary>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="shikakuShutokuShain">資格取得する社員</param>
        /// <param name="koyuKoumoku">厚生年金の固有項目（厚生労働大臣使用欄は省略）</param>
        /// <returns>取得項目の値</returns>
        private static List<string> GetKoseiNenkinKikinData(BEShakaiHoken shakaiHoken, BEShikakuShutokuShain shikakuShutokuShain, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // The Kikin tail starts with the fund number, the office number in Kikin mode, the
            // member number and the enrolment form. Several field groups follow after these four.
            List<string> list = new List<string>()
            {
                ShakaiHoken_Record_KikinBango.GetData(shakaiHoken),
                ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Kikin),
                ShakaiHoken_Record_KanyuinBango.GetData(shikakuShutokuShain.ShainShaho),
                ShakaiHoken_Record_KanyuKeitai.GetData(koyuKoumoku)
            };
            // Hire date and the two amount and item groups are added with AddRange, so each can
            // fill more than one column. The single fields for 加算適用 and 適用形態 sit between them.
            list.AddRange(ShakaiHoken_Record_NyushaDate.GetDataList(shikakuShutokuShain.Shain.NyushaDate));
            list.Add(ShakaiHoken_Record_KasanTekiyo.GetData(koyuKoumoku));
            list.Add(ShakaiHoken_Record_TekiyoKeitai.GetData(koyuKoumoku));
            list.AddRange(ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumokuKingaku.GetDataList(koyuKoumoku));
            list.AddRange(ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumoku.GetDataList(koyuKoumoku));
            // The order must be kept: hire date, 加算適用, 適用形態, amounts, then other items.
            return list;
        }

        /// <summary>
        /// 対象項目のエラー確認をします。
        /// </summary>
        /// <param name="teishutsuMode">提出種別</param>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="shikakuShutokuShain">資格取得する社員</param>
        /// <param name="koyuKoumoku">厚生年金の固有項目（厚生労働大臣使用欄は省略）</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <param name="isAge70Hiyosha">70歳以上被用者該当</param>
        /// <returns>エラー内容リスト</returns>
        public static List<string> ErrorCheck(TeishutsuModes teishutsuMode, BEShakaiHoken shakaiHoken, BEShikakuShutokuShain shikakuShutokuShain, BEShahoFdKoyukoumoku koyuKoumoku, string myNumber, bool isAge70Hiyosha)
        {
            // Each check below runs whatever the earlier results were, so every problem found is
            // reported in one pass rather than stopping at the first.
            List<string> errorLogList = new List<string>();

            // The prefecture, 郡市区符号, 記号 and Shaho office number fields are written in every mode,
            // but they are checked only outside Kenpo mode.
            if (teishutsuMode != TeishutsuModes.Kenpo)
            {

                //都道府県コード
                RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_TodofukenCode.ErrorCheck(shakaiHoken));
                //郡市区符号
                RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_GunshikuFugo.ErrorCheck(shakaiHoken));
                //事業所整理記号
                RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_JigyoshoKigo.ErrorCheck(shakaiHoken));
                //事業所番号 
                RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_JigyoshoBango.ErrorCheck(shakaiHoken, TeishutsuModes.Shaho));
            }

            //被保険者情報
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_Hihokensha.ErrorCheck(SendItemType.ShahoShutokuTodoke, teishutsuMode, shikakuShutokuShain.Shain, shikakuShutokuShain.ShainShaho, isAge70Hiyosha));
            //生年月日
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_Birthday.ErrorCheck(shikakuShutokuShain.Shain.Birthday));
            //種別
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_Shubetsu.ErrorCheck(teishutsuMode, shikakuShutokuShain.ShainShaho, isAge70Hiyosha));
            //取得区分
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_ShutokuKubun.ErrorCheck(teishutsuMode, shikakuShutokuShain.ShikakuShutoku, isAge70Hiyosha));
            //社保理由フラグ
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_ShahoRiyuFlag.ErrorCheck(teishutsuMode, shikakuShutokuShain, myNumber));
            //備考に被保険者整理番号
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_BikoMyNumber.ErrorCheck(teishutsuMode, shikakuShutokuShain, myNumber));
            //基礎年金番号
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KisoNenkinBango.ErrorCheck(teishutsuMode, shikakuShutokuShain.ShainShaho, myNumber));
            //資格取得年月日
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_ShikakuShutokubi.ErrorCheck(shikakuShutokuShain.ShainShaho));
            //被扶養者がいるかどうか
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_Hifuyosha.ErrorCheck(shikakuShutokuShain.ShikakuShutoku));
            //備考１～備考５
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_Biko.ErrorCheck(shikakuShutokuShain));
            //被保険者住所
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_HihokenshaAddress.ErrorCheck(teishutsuMode, shikakuShutokuShain, myNumber));

            //健康保険組合届書と厚生年金保険届書だけ出力する項目リスト
            if (teishutsuMode == TeishutsuModes.Kenpo)
            {
                //健康保険組合届書
                errorLogList.AddRange(ErrorCheckKenkoHokenData(shakaiHoken, shikakuShutokuShain.ShainShaho, koyuKoumoku));
            }

            //厚生年金保険届書
            else if (teishutsuMode == TeishutsuModes.Kikin)
            {
                // The Kikin checks take no shakaiHoken argument. Only employee and 固有項目 data are
                // checked here.
                errorLogList.AddRange(ErrorCheckKoseiNenkinKikinData(shikakuShutokuShain, koyuKoumoku));
            }

            //社員コードと名前を追加
            if (0 < errorLogList.Count)
            {
                // Each message is prefixed with a full-width space, so that it reads as indented
                // under the header line added next.
                errorLogList = errorLogList.ConvertAll(errorLog => "　" + errorLog);
                errorLogList.Insert(0, string.Format("{0} {1}", shikakuShutokuShain.Shain.Code, shikakuShutokuShain.Shain.Name));
            }

            // With no errors, the list is empty and has no header, so callers can test Count
            // alone.
            return errorLogList;
        }

        /// <summary>
        /// 健康保険組合届書固有項目
        /// </summary>
        /// <param name="shakaiHoken">社会保険情報</param>
        /// <param name="shainShaho">社員社保</param>
        /// <param name="koyuKoumoku">厚生年金の固有項目（厚生労働大臣使用欄は省略）</param>
        /// <returns>エラー内容リスト</returns>
        private static List<string> ErrorCheckKenkoHokenData(BEShakaiHoken shakaiHoken, BEShainShaho shainShaho, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // The insured number check is given the 取得届 send type, matching the form this record
            // builds.
            List<string> errorLogList = new List<string>();
            //健康保険被保険者整理番号
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KenkoHokenHihokenshashoBango.ErrorCheck(SendItemType.ShahoShutokuTodoke, shainShaho));
            //健康保険固有項目
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KenkoHokenKoyuKoumoku.ErrorCheck(koyuKoumoku));

            return errorLogList;
        }

        /// <summary>
        /// 厚生年金保険届書固有項目
        /// </summary>
        /// <param name="shikakuShutokuShain">資格取得する社員</param>
        /// <param name="koyuKoumoku">厚生年金の固有項目（厚生労働大臣使用欄は省略）</param>
        /// <returns>エラー内容リスト</returns>
        private static List<string> ErrorCheckKoseiNenkinKikinData(BEShikakuShutokuShain shikakuShutokuShain, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // These checks follow the order of the Kikin tail, from member number through to the
            // other fund items.
            List<string> errorLogList = new List<string>();

            //加入員番号
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KanyuinBango.ErrorCheck(shikakuShutokuShain.ShainShaho, false));
            //加入形態
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KanyuKeitai.ErrorCheck(koyuKoumoku));
            //入社年月日
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_NyushaDate.ErrorCheck(shikakuShutokuShain.Shain.NyushaDate));
            //加算適用
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KasanTekiyo.ErrorCheck(koyuKoumoku));
            //適用形態
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_TekiyoKeitai.ErrorCheck(koyuKoumoku));
            //厚生年金の固有項目：厚生年金固有項目金額
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumokuKingaku.ErrorCheck(koyuKoumoku));
            //厚生年金固有項目（職歴、その他）
            RecordTool.SetErrorMessage(errorLogList, ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumoku.ErrorCheck(koyuKoumoku));

            return errorLogList;
        }
    }
}
