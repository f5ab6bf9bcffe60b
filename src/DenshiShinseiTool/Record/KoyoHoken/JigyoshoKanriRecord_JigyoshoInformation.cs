/*
 * Builds the office information part of the office management record: twelve columns covering the
 * social insurance office symbols and pension office number, postal code, address, office name,
 * employer name, telephone and the three-part employment insurance office number. The address,
 * office name and employer name are each taken from the EGov or the Myna field, chosen by the
 * character code type. ErrorCheck runs every field rule and collects all failing messages instead
 * of stopping at the first. GetKoyoJigyoshoNums is public and is also used by
 * DataRecord_KoyoJigyoshoNumberBlock, so changing its padding changes both records.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// 事業所管理レコードの部分レコードを生成します。
    /// </summary>
    internal static class JigyoshoKanriRecord_JigyoshoInformation
    {
        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                // The order of these twelve names must match the order in which GetDataList adds
                // values.
                return new List<string>
                {
                    "郡市区符号",
                    "事業所記号",
                    "事業所番号",
                    "親番号（郵便番号）",
                    "子番号（郵便番号）",
                    "事業所所在地",
                    "事業所名称",
                    "事業主氏名",
                    "電話番号",
                    "雇用保険適用事業所番号（安定所番号）",
                    "雇用保険適用事業所番号（一連番号）",
                    "雇用保険適用事業所番号（CD）",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(BEShakaiHoken shakaiHoken, BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            // The first five values come straight from settings. The pension number goes through
            // GetNenkinJigyoshoNum, so a stored 0 is written empty. The postal code is split into
            // its two parts by FdDataConverter.
            List<string> dataList = new List<string>
            {
                shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1,
                shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2,
                GetNenkinJigyoshoNum(shakaiHoken),
                FdDataConverter.GetYubin1(koyoHoken.KoyoHokenJoho.ZipCode),
                FdDataConverter.GetYubin2(koyoHoken.KoyoHokenJoho.ZipCode),
            };


            string address;
            // Each of the three text fields uses the same EGov/Myna choice. Any other character
            // code type throws before that field is added.
            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov)
            {
                address = koyoHoken.KoyoHokenJoho.DenshiBaitaiAddress;
            }
            else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
            {
                address = koyoHoken.KoyoHokenJoho.MynaDenshiBaitaiAddress;
            }
            else
            {
                throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
            }
            dataList.Add(address);



            string jigyosho;
            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov)
            {
                jigyosho = koyoHoken.KoyoHokenJoho.DenshiBaitaiJigyoshoMei;
            }
            else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
            {
                jigyosho = koyoHoken.KoyoHokenJoho.MynaDenshiBaitaiJigyoshoMei;
            }
            else
            {
                throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
            }
            dataList.Add(jigyosho);

            string tanto;
            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov)
            {
                tanto = koyoHoken.KoyoHokenJoho.DenshiBaitaiEmployerName;
            }
            else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
            {
                tanto = koyoHoken.KoyoHokenJoho.MynaDenshiBaitaiEmployerName;
            }
            else
            {
                throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
            }
            dataList.Add(tanto);


            // The telephone value is joined by BEShakaiHokenJoho.GetJoinedTelMobile. ErrorCheckTel
            // validates the same joined form.
            dataList.Add(BEShakaiHokenJoho.GetJoinedTelMobile(koyoHoken.KoyoHokenJoho.Tel));

            // GetKoyoJigyoshoNums is called once per element. Each call re-reads the settings and
            // re-pads the first part.
            dataList.Add(GetKoyoJigyoshoNums(koyoHoken)[0]);
            dataList.Add(GetKoyoJigyoshoNums(koyoHoken)[1]);
            dataList.Add(GetKoyoJigyoshoNums(koyoHoken)[2]);

            return dataList;
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken, BEKoyoHoken koyoHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            // A single errorMessage variable is passed by reference through every check. Any check
            // that returns false adds the current message, so several failures give several
            // entries in the order of the checks.
            List<string> errorMessages = new List<string>();

            string errorMessage = string.Empty;
            if (!ErrorCheckFdJigyoshoKig(shakaiHoken, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            if (!ErrorCheckNenkinJigyoshoNum(shakaiHoken, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            if (!ErrorCheckZipCode(koyoHoken, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            if (!koyoHoken.KoyoHokenJoho.CheckAddress(additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            if (!koyoHoken.KoyoHokenJoho.CheckJigyoshoMei(additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            if (!koyoHoken.KoyoHokenJoho.CheckEmployerName(additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            if (!ErrorCheckTel(koyoHoken, additionalChecksDenshiShinsei, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            if (!ErrorCheckKoyoJigyoshoNum(koyoHoken, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
            }

            return errorMessages;
        }

        /// <summary>
        /// 社会保険の登録のチェックを行います。
        /// </summary>
        private static bool ErrorCheckFdJigyoshoKig(BEShakaiHoken shakaiHoken, ref string errorMessage)
        {
            // The two office symbols are checked with different arguments. The second symbol also
            // allows symbol characters. Because of the short-circuit ||, the second symbol is not
            // checked when the first one fails.
            if (!FdDataConverter.CheckFdData(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1, "「社会保険の登録」で「電子用事業所整理記号」", 2, false, true, FdDataAllowTextFlags.AlphabetUpper | FdDataAllowTextFlags.Hiragana, ref errorMessage)
                || !FdDataConverter.CheckFdData(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2, "「社会保険の登録」で「電子用事業所整理記号」", 4, false, false, FdDataAllowTextFlags.AlphabetUpper | FdDataAllowTextFlags.Hiragana | FdDataAllowTextFlags.Kigou, ref errorMessage))
            {
                // The guidance text is appended to whatever message CheckFdData left, so the user
                // sees the field error followed by what to register when the office has no social
                // insurance.
                errorMessage += "社会保険の適用事業所でない場合は「11 ｱｱｱ」を登録してください。";
                return false;
            }

            return true;
        }


        /// <summary>
        /// 厚生年金の登録の事業所番号のチェックを行う
        /// </summary>
        private static bool ErrorCheckNenkinJigyoshoNum(BEShakaiHoken shakaiHoken, ref string errorMessage)
        {
            // The value checked is the string from GetNenkinJigyoshoNum, so a stored 0 is
            // validated as an empty string. Only digits are allowed.
            if (!FdDataConverter.CheckFdData(GetNenkinJigyoshoNum(shakaiHoken), "「社会保険の登録」で厚生年金保険の「事業所番号」", 
                                             5, false, false, FdDataAllowTextFlags.Number, ref errorMessage))
            {
                errorMessage += "社会保険の適用事業所でない場合は「1234」を登録してください。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 雇用保険の登録の郵便番号のチェックを行います。
        /// </summary>
        private static bool ErrorCheckZipCode(BEKoyoHoken koyoHoken, ref string errorMessage)
        {
            string zipCode = koyoHoken.KoyoHokenJoho.ZipCode;

            // The empty check returns first, so the format check below only ever sees a non-empty
            // postal code.
            if (!RecordTool.ErrorCheckEmpty(zipCode, "「雇用保険の登録」で届出事業所の「郵便番号」", ref errorMessage))
            {
                return false;
            }

            if (PayFdCheckErrorMessage.IsYubinNoFormatError(zipCode))
            {
                errorMessage = "「雇用保険の登録」で届出事業所の「郵便番号」が○○○-△△△△の形式で入力されていません。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 雇用保険の登録のTELのチェックを行います。
        /// </summary>
        private static bool ErrorCheckTel(BEKoyoHoken koyoHoken, bool additionalChecksDenshiShinsei, ref string errorMessage)
        {
            // The joined telephone is checked with only digits and hyphens allowed. This runs
            // whether or not the output is for electronic application.
            if (!FdDataConverter.CheckFdData(BEShakaiHokenJoho.GetJoinedTelMobile(koyoHoken.KoyoHokenJoho.Tel),
                                             "「雇用保険の登録」で届出事業所の「TEL」",
                                             12,
                                             false,
                                             false,
                                             FdDataAllowTextFlags.Hypen | FdDataAllowTextFlags.Number,
                                             ref errorMessage))
            {
                return false;
            }

            // The stricter RecordTool.ErrorCheckTel runs only when additionalChecksDenshiShinsei
            // is true. Otherwise the basic check above is enough.
            if (!additionalChecksDenshiShinsei)
            {
                return true;
            }

            // 電子申請の場合
            if (!RecordTool.ErrorCheckTel(koyoHoken.KoyoHokenJoho.Tel, "「雇用保険の登録」で届出事業所の「TEL」", true, ref errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 雇用保険の登録の事業所番号のチェックを行う
        /// </summary>
        private static bool ErrorCheckKoyoJigyoshoNum(BEKoyoHoken koyoHoken, ref string errorMessage)
        {
            // The first element is already zero-padded here, so the check sees the same value
            // GetDataList writes.
            List<string> jigyoshoNums = GetKoyoJigyoshoNums(koyoHoken);

            //安定所番号
            if (!FdDataConverter.CheckFdData(jigyoshoNums[0], "「雇用保険の登録」で「事業所番号」", 4, false, true, FdDataAllowTextFlags.Number, ref errorMessage)
                //一連番号
                || !FdDataConverter.CheckFdData(jigyoshoNums[1], "「雇用保険の登録」で「事業所番号」", 6, false, false, FdDataAllowTextFlags.Number, ref errorMessage)
                //CD番号
                || !FdDataConverter.CheckFdData(jigyoshoNums[2], "「雇用保険の登録」で「事業所番号」", 1, false, true, FdDataAllowTextFlags.Number, ref errorMessage))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 厚生年金事業所番号を取得します。
        /// NenkinJigyoshoNumの説明で０は未登録を意味すると書かれている。
        /// </summary>
        private static string GetNenkinJigyoshoNum(BEShakaiHoken shakaiHoken)
        {
            //0の場合，厚生年金には未加入だとみなし文字列"0"では無く空文字を設定する
            if (shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum == 0)
            {
                return string.Empty;
            }

            // A non-zero number is written as plain decimal, for example 12345 becomes "12345".
            return shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum.ToString();
        }

        /// <summary>
        /// 雇用保険事業所番号を取得して、それぞれ個別の要素で返します。
        /// </summary>
        public static List<string> GetKoyoJigyoshoNums(BEKoyoHoken koyoHoken)
        {
            List<string> jigyoshoNums = new List<string>();

            jigyoshoNums.Add(koyoHoken.KoyoHokenJoho.KoyoJigyoshoNum1);
            jigyoshoNums.Add(koyoHoken.KoyoHokenJoho.KoyoJigyoshoNum2);
            jigyoshoNums.Add(koyoHoken.KoyoHokenJoho.KoyoJigyoshoNum3);

            // String.Emptyではない場合に限定して，安定所番号は前0パディング4桁にする
            if (!string.IsNullOrEmpty(jigyoshoNums[0]))
            {
                // Padding is skipped for null or empty values. A missing office number therefore
                // stays empty and is caught by the check, rather than becoming "0000".
                jigyoshoNums[0] = StringTool.PadLeft(jigyoshoNums[0], 4, '0');
            }

            return jigyoshoNums;
        }
    }
}
