/*
 * Builds block 11 of an employment-insurance acquisition record and validates it. It covers cause,
 * wage payment form, monthly wage, employment form, occupation and job route, plus two columns
 * that are always empty. Each coded field passes through a ConvertToNumber overload that turns
 * None into an empty string and throws for unlisted values. ErrorCheck relies on that empty string
 * to report required fields that were left unset. The monthly wage is written as plain digits and
 * checked against the range 1 to 9999.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// ブロック 11 資格取得時の項目
    /// </summary>
    static class ShikakuShutokuDataRecord_Block2
    {
        #region プロパティ

        /// <summary>
        /// Eight headers, index-aligned with the eight values GetDataList appends.
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>()
                { 
                    "被保険者となったことの原因",
                    "賃金（支払の態様）",
                    "賃金（賃金月額）",
                    "雇用形態",
                    "職種",
                    "就職経路",
                    "取得時被保険者種類",
                    "番号複数取得チェック不要"
                };
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// ブロック 11 資格取得時の項目情報を作成します
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShikakuShutokuShain shikakuShutokuShain)
        {
            var dataList = new List<string>();

            // Each overload returns "" for None, so an unset field yields an empty column rather
            // than an exception.
            dataList.Add(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.HihokenshaGenin));
            dataList.Add(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.Chingin));
            // Written with int ToString and no padding, so 250 is emitted as "250". The value is
            // not checked here; ErrorCheck enforces the range.
            dataList.Add(shikakuShutokuShain.ShikakuShutoku.ChinginGetsugaku.ToString());
            dataList.Add(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.KoyoKeitai));
            dataList.Add(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.Shokushu));
            dataList.Add(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.ShushokuKeiro));
            // The last two columns, acquisition-time insured type and the multiple-number check
            // flag, are always emitted empty. They are not validated.
            dataList.Add(string.Empty);
            dataList.Add(string.Empty);

            return dataList;
        }

        /// <summary>
        /// ブロック 11 資格取得時の項目のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(BEShikakuShutokuShain shikakuShutokuShain)
        {
            // Each check below is independent, so every failing field contributes its own message.
            var errorList = new List<string>();

            var errorMessage = string.Empty;

            // A None value converts to "", which ErrorCheckEmpty rejects. An unlisted enum value
            // throws before any message is produced.
            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.HihokenshaGenin), "「被保険者となったことの原因」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.Chingin), "「賃金（支払の態様）」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            // The out parameter always overwrites errorMessage, with the range message on failure
            // and an empty string on success.
            if (!ErrorCheckChinginGetsugaku(shikakuShutokuShain, out errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.KoyoKeitai), "「雇用形態」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.Shokushu), "「職種」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.ShushokuKeiro), "「就職経路」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            return errorList;
        }

        #endregion

        #region プライベート関数

        /// <summary>
        /// ブロック 11 資格取得時の項目. 賃金月額のエラーチェックを行います.
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static bool ErrorCheckChinginGetsugaku(BEShikakuShutokuShain shikakuShutokuShain, out string errorMessage)
        {
            // The range is inclusive. For example, 0 and 10000 fail, while 1 and 9999 pass.
            if ((shikakuShutokuShain.ShikakuShutoku.ChinginGetsugaku < 1)
                || (shikakuShutokuShain.ShikakuShutoku.ChinginGetsugaku > 9999))
            {
                errorMessage = "「賃金（賃金月額）」は 1～9999 の範囲で入力してください。";
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        #region 資格取得時の項目数値へ変換

        /// <summary>
        /// KoyoShutokuGeninTypeを EDIの仕様数値へ変換します
        /// </summary>
        /// <param name="hihokenshaGenin"></param>
        /// <returns></returns>
        private static string ConvertToNumber(KoyoShutokuGeninType hihokenshaGenin)
        {
            // The listed values are emitted as their underlying integer. Renumbering
            // KoyoShutokuGeninType therefore changes the codes written to the file.
            switch (hihokenshaGenin)
            {
                case KoyoShutokuGeninType.None:
                    return string.Empty;

                case KoyoShutokuGeninType.Koyo:
                case KoyoShutokuGeninType.Gakusei:
                case KoyoShutokuGeninType.KeizokuKofu:
                case KoyoShutokuGeninType.KoyoKeishoshaNado:
                case KoyoShutokuGeninType.Sonota:
                    return ((int)hihokenshaGenin).ToString();

                default:
                    throw new TormetoArgumentException(hihokenshaGenin.ToString());
            }
        }

        /// <summary>
        /// KoyoChinginType を EDIの仕様数値へ変換します
        /// </summary>
        /// <param name="chingin"></param>
        /// <returns></returns>
        private static string ConvertToNumber(KoyoChinginType chingin)
        {
            // Same pattern as above: the code written is the KoyoChinginType integer value.
            switch (chingin)
            {
                case KoyoChinginType.None:
                    return string.Empty;

                case KoyoChinginType.Hibi:
                case KoyoChinginType.Shukan:
                case KoyoChinginType.Getsugaku:
                case KoyoChinginType.Satsuki:
                case KoyoChinginType.Sonota:
                    return ((int)chingin).ToString();

                default:
                    throw new TormetoArgumentException(chingin.ToString());
            }

        }

        /// <summary>
        /// KoyoKeitaiType を EDIの仕様数値へ変換します
        /// </summary>
        /// <param name="koyoKeitai"></param>
        /// <returns></returns>
        private static string ConvertToNumber(KoyoKeitaiType koyoKeitai)
        {
            // Also emits the KoyoKeitaiType integer value. Adding an enum member without listing
            // it here makes both GetDataList and ErrorCheck throw.
            switch (koyoKeitai)
            {
                case KoyoKeitaiType.None:
                    return string.Empty;

                case KoyoKeitaiType.FullTime:
                case KoyoKeitaiType.Takoyo:
                case KoyoKeitaiType.Haken:
                case KoyoKeitaiType.Tokutei:
                case KoyoKeitaiType.Shoujikan:
                case KoyoKeitaiType.Genkatei:
                case KoyoKeitaiType.Sonota:
                    return ((int)koyoKeitai).ToString();

                default:
                    throw new TormetoArgumentException(koyoKeitai.ToString());
            }
        }

        /// <summary>
        /// KoyoShokushuType を EDIの仕様数値へ変換します
        /// </summary>
        /// <param name="shokushu"></param>
        /// <returns></returns>
        private static string ConvertToNumber(KoyoShokushuType shokushu)
        {
            // Unlike the other overloads, occupation codes are spelled out as two-digit strings
            // "01" to "11". They do not depend on the KoyoShokushuType integer values.
            switch (shokushu)
            {
                case KoyoShokushuType.None:
                    return string.Empty;

                case KoyoShokushuType.KanriShikiTokushuShokuno:
                    return "01";
                case KoyoShokushuType.Senmon:
                    return "02";
                case KoyoShokushuType.Jimukatsuyou:
                    return "03";
                case KoyoShokushuType.EigyoKeiyaku:
                    return "04";
                case KoyoShokushuType.Anzen:
                    return "05";
                case KoyoShokushuType.GijutsuKaihatsu:
                    return "06";
                case KoyoShokushuType.Gyomu:
                    return "07";
                case KoyoShokushuType.Hanbai:
                    return "08";
                case KoyoShokushuType.ShohinKaihatsu:
                    return "09";
                case KoyoShokushuType.Saabisu:
                    return "10";
                case KoyoShokushuType.Keibi:
                    return "11";

                default:
                    throw new TormetoArgumentException(shokushu.ToString());
            }
        }

        /// <summary>
        /// KoyoShushokuKeiroType を EDIの仕様数値へ変換します
        /// </summary>
        /// <param name="shushokuKeiro"></param>
        /// <returns></returns>
        private static string ConvertToNumber(KoyoShushokuKeiroType shushokuKeiro)
        {
            // Emits the KoyoShushokuKeiroType integer value for the listed members, "" for None,
            // and throws otherwise.
            switch (shushokuKeiro)
            {
                case KoyoShushokuKeiroType.None:
                    return string.Empty;

                case KoyoShushokuKeiroType.Hello:
                case KoyoShushokuKeiroType.HelloOutside:
                case KoyoShushokuKeiroType.Jinzai:
                case KoyoShushokuKeiroType.Sonota:
                    return ((int)shushokuKeiro).ToString();

                default:
                    throw new TormetoArgumentException(shushokuKeiro.ToString());
            }
        }

        #endregion

        #endregion
    }
}
