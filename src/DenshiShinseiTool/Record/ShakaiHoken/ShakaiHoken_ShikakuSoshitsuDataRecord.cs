/*
 * Assembles one row of a social insurance loss submission as an ordered list of strings and
 * collects the validation messages for it. GetDataList appends the entries of each field class in
 * a fixed order, filling positions that a mode does not submit with empty entries, then appends
 * extra blocks for Kenpo or Kikin. ErrorCheck calls the ErrorCheck of the same field classes and
 * adds mode-specific checks. When anything fails, it puts a header line with the employee code and
 * name in front of the messages. Neither method calls the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険－資格喪失のデータ行を処理するクラスです
    /// </summary>
    class ShakaiHoken_ShikakuSoshitsuDataRecord
    {
        /// <summary>
        /// データ行を取得します
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <returns></returns>
        public static List<string> GetDataList(TeishutsuModes teishutsuMode, BEShakaiHoken shakaiHoken, BEShikakuSoshitsuShain shikakuSoshitsuShain, BEShahoFdKoyukoumoku koyuKoumoku, string myNumber, bool isAge70Hiyosha)
        {
            List<string> tempDataList = new List<string>();
            // The order of the Add calls below is the layout of the row; inserting, removing or
            // reordering one shifts every later position.
            tempDataList.Add(ShakaiHoken_Record_YoshikiCode.GetData(SendItemType.ShahoSoushitsuTodoke));
            tempDataList.Add(ShakaiHoken_Record_TodofukenCode.GetData(shakaiHoken, false));
            tempDataList.Add(ShakaiHoken_Record_GunshikuFugo.GetData(shakaiHoken, false));
            tempDataList.Add(ShakaiHoken_Record_JigyoshoKigo.GetData(shakaiHoken));
            // The office number is always requested in Shaho form here; the Kenpo and Kikin blocks
            // at the end request it again with their own mode.
            tempDataList.Add(ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Shaho));
            // Adds three entries: the reference number, the kana and the name.
            tempDataList.AddRange(ShakaiHoken_Record_Hihokensha.GetDataList(SendItemType.ShahoSoushitsuTodoke, teishutsuMode, 
                shikakuSoshitsuShain.Shain, shikakuSoshitsuShain.ShainShaho, isAge70Hiyosha));
            // Adds two entries: the era code and the date within the era.
            tempDataList.AddRange(ShakaiHoken_Record_Birthday.GetDataList(shikakuSoshitsuShain.Shain.Birthday));
            if (teishutsuMode == TeishutsuModes.Kikin)
            {
                // 基金の場合、個人番号は提出しない
                tempDataList.Add(string.Empty);
            }
            else
            {
                // myNumber is written as given; ShakaiHoken_Record_KisoNenkinBango.ErrorCheck uses
                // the same value to decide whether the basic pension number is required.
                tempDataList.Add(myNumber);
            }
            // Adds two entries, which are empty for Kenpo or when no number is stored.
            tempDataList.AddRange(ShakaiHoken_Record_KisoNenkinBango.GetDataList(teishutsuMode, shikakuSoshitsuShain.ShainShaho));
            tempDataList.AddRange(ShakaiHoken_Record_ShikakuSoshitsubi.GetDataList(teishutsuMode, shikakuSoshitsuShain.ShainShaho, isAge70Hiyosha));
            tempDataList.Add(ShakaiHoken_Record_SoshitsuGenin.GetData(shikakuSoshitsuShain.ShikakuSoshitsu));
            tempDataList.AddRange(ShakaiHoken_Record_TaishokuShibobi.GetDataList(shikakuSoshitsuShain));
            // Adds the three remarks entries from the loss overload of ShakaiHoken_Record_Biko.
            tempDataList.AddRange(ShakaiHoken_Record_Biko.GetDataList(shikakuSoshitsuShain));
            tempDataList.AddRange(ShakaiHoken_Record_HokenshoKaishu.GetDataList(teishutsuMode, shikakuSoshitsuShain.ShikakuSoshitsu));
            tempDataList.Add(ShakaiHoken_Record_Age70Fugaito.GetData(teishutsuMode, shikakuSoshitsuShain));
            tempDataList.AddRange(ShakaiHoken_Record_Fugaitobi.GetDataList(teishutsuMode, shikakuSoshitsuShain));
            // The last common entry is "1" only when the mode is Shaho and the person is an age-70
            // insured person; for example, the same person submitted in Kenpo mode gets an empty
            // entry.
            tempDataList.Add((teishutsuMode == TeishutsuModes.Shaho) && isAge70Hiyosha ? "1" : string.Empty);

            // Shaho rows end here. Kenpo appends three entries, and Kikin appends a longer block
            // whose size depends on the list-returning field classes.
            if (teishutsuMode == TeishutsuModes.Kenpo)
            {
                tempDataList.AddRange(GetKenkoHokenData(shakaiHoken, shikakuSoshitsuShain.ShainShaho, koyuKoumoku));
            }
            else if (teishutsuMode == TeishutsuModes.Kikin)
            {
                tempDataList.AddRange(GetKoseiNenkinKikinData(shakaiHoken, shikakuSoshitsuShain, koyuKoumoku));
            }

            return tempDataList;
        }

        /// <summary>
        /// 健康保険向け固有項目を取得します
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="shainShaho"></param>
        /// <returns></returns>
        private static List<string> GetKenkoHokenData(BEShakaiHoken shakaiHoken, BEShainShaho shainShaho, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // The office number in Kenpo form, the health insurance card number and the
            // organization-specific item, in that order.
            List<string> tempDataList = new List<string>
            {
                ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Kenpo),//事業所番号
                ShakaiHoken_Record_KenkoHokenHihokenshashoBango.GetData(shainShaho),//被保険者証番号
                ShakaiHoken_Record_KenkoHokenKoyuKoumoku.GetData(koyuKoumoku)//年金機構固有項目		
            };
            return tempDataList;
        }

        /// <summary>
        /// 厚生年金基金向け固有項目を取得します
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        private static List<string> GetKoseiNenkinKikinData(BEShakaiHoken shakaiHoken, BEShikakuSoshitsuShain shikakuSoshitsuShain, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // Starts with the fund number, the office number in Kikin form and the member number,
            // then appends the address entries and the loss-specific items.
            List<string> tempDataList = new List<string>
            {
                ShakaiHoken_Record_KikinBango.GetData(shakaiHoken),//基金番号
                ShakaiHoken_Record_JigyoshoBango.GetData(shakaiHoken, TeishutsuModes.Kikin),//事業所番号
                ShakaiHoken_Record_KanyuinBango.GetData(shikakuSoshitsuShain.ShainShaho)//加入員番号
            };
            tempDataList.AddRange(ShakaiHoken_Record_TaishokuAddress.GetDataList(koyuKoumoku, shikakuSoshitsuShain.ShainName));//かな住所・漢字住所
            tempDataList.Add(ShakaiHoken_Record_SoshitsuJiyuCode.GetData(koyuKoumoku));//資格喪失固有項目（基金）
            tempDataList.Add(ShakaiHoken_Record_KasanTekiyo.GetData(koyuKoumoku));//資格喪失固有項目（基金）
            tempDataList.Add(ShakaiHoken_Record_KasanTekiyoShuryoJiyu.GetData(koyuKoumoku));//資格喪失固有項目（基金）
            tempDataList.AddRange(ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumokuKingaku.GetDataList(koyuKoumoku));//資格喪失固有項目（基金）
            tempDataList.AddRange(ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumoku.GetDataList(koyuKoumoku));//資格喪失固有項目（基金）
            return tempDataList;
        }

        /// <summary>
        /// チェック処理
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(TeishutsuModes teishutsuMode, BEShakaiHoken shakaiHoken, BEShikakuSoshitsuShain shikakuSoshitsuShain, BEShahoFdKoyukoumoku koyuKoumoku, string myNumber, bool isAge70Hiyosha)
        {
            List<string> errorMessageList = new List<string>();

            // Office fields are validated only outside Kenpo mode, although GetDataList writes
            // them in every mode; the Kenpo block has its own checks below.
            if (teishutsuMode != TeishutsuModes.Kenpo)
            {
                RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_TodofukenCode.ErrorCheck(shakaiHoken));
                RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_GunshikuFugo.ErrorCheck(shakaiHoken));
                RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_JigyoshoKigo.ErrorCheck(shakaiHoken));
                RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_JigyoshoBango.ErrorCheck(shakaiHoken, TeishutsuModes.Shaho));
            }

            // Each field check result goes through RecordTool.SetErrorMessage, which receives
            // single strings or, for the insured-person check, a list.
            RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_Hihokensha.ErrorCheck(SendItemType.ShahoSoushitsuTodoke, teishutsuMode, shikakuSoshitsuShain.Shain, shikakuSoshitsuShain.ShainShaho, isAge70Hiyosha));
            RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_Birthday.ErrorCheck(shikakuSoshitsuShain.Shain.Birthday));
            RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_KisoNenkinBango.ErrorCheck(teishutsuMode, shikakuSoshitsuShain.ShainShaho, myNumber));
            RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_ShikakuSoshitsubi.ErrorCheck(teishutsuMode, shikakuSoshitsuShain.ShainShaho, isAge70Hiyosha));
            RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_SoshitsuGenin.ErrorCheck(shikakuSoshitsuShain.ShikakuSoshitsu));
            RecordTool.SetErrorMessage(errorMessageList, ShakaiHoken_Record_Biko.ErrorCheck(shikakuSoshitsuShain));
            // 各提出先向け固有チェック
            if (teishutsuMode == TeishutsuModes.Kenpo)
            {
                // Mode-specific messages are appended with AddRange after all common checks, so
                // they follow the common messages in the output.
                errorMessageList.AddRange(ErrorCheckKenkoHokenData(shakaiHoken, shikakuSoshitsuShain.ShainShaho, koyuKoumoku));
            }
            else if (teishutsuMode == TeishutsuModes.Kikin)
            {
                errorMessageList.AddRange(ErrorCheckKoseiNenkinKikinData(shikakuSoshitsuShain, koyuKoumoku));
            }

            // An empty list means the employee passed every check. Otherwise each message is
            // indented with a full-width space and a "code name" header is put first; for example,
            // two messages for employee 001 become three lines, the header and two indented
            // messages.
            if (0 < errorMessageList.Count)
            {
                errorMessageList = errorMessageList.ConvertAll(errorLog => "　" + errorLog);
                errorMessageList.Insert(0, string.Format("{0} {1}", shikakuSoshitsuShain.Shain.Code, shikakuSoshitsuShain.Shain.Name));
            }

            return errorMessageList;
        }

        /// <summary>
        /// 健康保険向けチェック
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="shainShaho"></param>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        private static List<string> ErrorCheckKenkoHokenData(BEShakaiHoken shakaiHoken, BEShainShaho shainShaho, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // Validates the two Kenpo-only fields written by GetKenkoHokenData; the Kenpo office
            // number has no separate check here.
            List<string> errorMessageList = new List<string>();

            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_KenkoHokenHihokenshashoBango.ErrorCheck(SendItemType.ShahoSoushitsuTodoke, shainShaho));//被保険者証番号
            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_KenkoHokenKoyuKoumoku.ErrorCheck(koyuKoumoku));//年金機構固有項目
            return errorMessageList;
        }

        /// <summary>
        /// 厚生年金基金向けチェック
        /// </summary>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        private static List<string> ErrorCheckKoseiNenkinKikinData(BEShikakuSoshitsuShain shikakuSoshitsuShain, BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // Checks the fields of the Kikin block in the order GetKoseiNenkinKikinData writes
            // them; the fund number and the Kikin office number are not checked here.
            List<string> errorMessageList = new List<string>();

            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_KanyuinBango.ErrorCheck(shikakuSoshitsuShain.ShainShaho, true));//加入員番号（基金）
            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_TaishokuAddress.ErrorCheck(koyuKoumoku, shikakuSoshitsuShain.ShainName));//かな住所・漢字住所（基金）

            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_SoshitsuJiyuCode.ErrorCheck(koyuKoumoku));//資格喪失固有項目（基金）
            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_KasanTekiyo.ErrorCheck(koyuKoumoku));//資格喪失固有項目（基金）
            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_KasanTekiyoShuryoJiyu.ErrorCheck(koyuKoumoku));//資格喪失固有項目（基金）
            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumokuKingaku.ErrorCheck(koyuKoumoku));//資格喪失固有項目
            RecordTool.SetErrorMessage(errorMessageList,
                        ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumoku.ErrorCheck(koyuKoumoku));//資格喪失固有項目（基金）
            return errorMessageList;
        }
    }
}
