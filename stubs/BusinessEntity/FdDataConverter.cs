// Stand-in for the FD (electronic medium) data tools of the Pay program: FdDataConverter and FdDataAllowTextFlags
// (TORMETO.Pay.BusinessEntity.Shain) and PayFdCheckErrorMessage (TORMETO.Pay.ClCommon). A value is checked against the
// character classes the flags allow and against its length in Shift_JIS bytes, as the FD layouts count it.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>
    /// FD データに使える文字の種類。Only を含まない指定では全角文字（JIS 第1・第2水準と非漢字）と半角数字がいつも使え、
    /// 指定した半角文字の種類が加わります。Only を含む指定では指定した種類だけが使えます。
    /// </summary>
    [Flags]
    public enum FdDataAllowTextFlags
    {
        /// <summary>全角文字だけ。</summary>
        Default = 0,
        /// <summary>半角数字。</summary>
        Number = 1 << 0,
        /// <summary>半角英字。</summary>
        Alphabet = 1 << 1,
        /// <summary>半角英大文字。</summary>
        AlphabetUpper = 1 << 2,
        /// <summary>半角カナ。</summary>
        Kana = 1 << 3,
        /// <summary>半角記号（スペースを除く）。</summary>
        Kigou = 1 << 4,
        /// <summary>半角ハイフン。</summary>
        Hypen = 1 << 5,
        /// <summary>半角スラッシュ。</summary>
        Slash = 1 << 6,
        /// <summary>半角スペース。</summary>
        Space = 1 << 7,
        /// <summary>全角文字。</summary>
        Zenkaku = 1 << 8,
        /// <summary>かな（全角ひらがな・半角カナ）。</summary>
        Hiragana = 1 << 9,
        /// <summary>指定した種類だけを許可します。</summary>
        Only = 1 << 16,

        /// <summary>半角文字（スペースを除く）。</summary>
        Hankaku = Number | Alphabet | Kana | Kigou,
        /// <summary>全角・半角の文字すべて。</summary>
        All = Hankaku | Space | Zenkaku | Hiragana,
        /// <summary>英数字と全角文字。</summary>
        AlphaNumericKanji = Number | Alphabet | Zenkaku,
        /// <summary>全角・半角の英数字。</summary>
        AlphanumericZenkakuHankakuMixture = Number | Alphabet,
        /// <summary>半角文字と全角文字。</summary>
        HankakuZenkakuKanjiKana = Hankaku | Zenkaku,
        /// <summary>全角のひらがな・カタカナ。</summary>
        HiraganaAndKatakanaZenkaku = Hiragana | Zenkaku,
        /// <summary>半角カナ・記号・スペース。</summary>
        KatakanaKigou = Kana | Kigou | Space,
        /// <summary>全角文字と半角スペースだけ。</summary>
        ZenkakuKanaSpace = Only | Zenkaku | Space,
        /// <summary>全角文字だけ（半角文字を含まない）。</summary>
        ZenkakuOnly = Only | Zenkaku,
        /// <summary>半角数字だけ。</summary>
        NumberOnly = Only | Number,
        /// <summary>半角数字と半角カナだけ。</summary>
        NumberHankakuKanaOnly = Only | Number | Kana,
        /// <summary>電子用の事業所記号に使える文字（半角英大文字・数字・カナ）だけ。</summary>
        DenshiKigoJigyoshoOnly = Only | Number | AlphabetUpper | Kana,
    }

    /// <summary>FD データの変換とチェック。</summary>
    public static partial class FdDataConverter
    {
        private static readonly Encoding s_ShiftJis = Encoding.GetEncoding("shift_jis", EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);

        /// <summary>値の文字の種類と長さ（Shift_JIS のバイト数）をチェックします。</summary>
        /// <param name="value">値</param>
        /// <param name="caption">エラー時の項目名</param>
        /// <param name="maxLength">最大バイト数</param>
        /// <param name="allowEmpty">空を許可するか</param>
        /// <param name="isFixedLength">最大バイト数ちょうどでなければならないか</param>
        /// <param name="allowText">使える文字の種類</param>
        /// <param name="errorMessage">エラーメッセージ（正常なら空）</param>
        /// <param name="allowSymbol">ほかに使える文字</param>
        /// <returns>正常なら true</returns>
        public static bool CheckFdData(string value, string caption, int maxLength, bool allowEmpty, bool isFixedLength, FdDataAllowTextFlags allowText, ref string errorMessage, string allowSymbol = null)
        {
            return Check(value, caption, isFixedLength ? maxLength : 0, maxLength, allowEmpty, allowText, allowSymbol, ref errorMessage);
        }

        /// <summary>値の文字の種類と長さ（Shift_JIS のバイト数の範囲）をチェックします。</summary>
        public static bool CheckFdData(string value, string caption, int minLength, int maxLength, bool allowEmpty, FdDataAllowTextFlags allowText, ref string errorMessage)
        {
            return Check(value, caption, minLength, maxLength, allowEmpty, allowText, null, ref errorMessage);
        }

        /// <summary>漢字項目の形（全角）に変換し、使えない文字と長さをチェックします。</summary>
        /// <returns>変換した値</returns>
        public static string ConvertKanji(string value, string caption, int maxLength, bool allowEmpty, ref string errorMessage)
        {
            var converted = DenshiShinseiZenkaku.ToZenkaku(value ?? string.Empty, null);
            Check(converted, caption, 0, maxLength, allowEmpty, FdDataAllowTextFlags.ZenkakuOnly, null, ref errorMessage);
            return converted;
        }

        /// <summary>Shift_JIS で maxLength バイトまでに切り詰めます（全角文字を途中で切りません）。</summary>
        public static string ConvertLength(string value, int maxLength)
        {
            var builder = new StringBuilder();
            int length = 0;
            foreach (var c in value ?? string.Empty)
            {
                length += ByteCount(c);
                if (length > maxLength)
                {
                    break;
                }
                builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>マイナポータル（UTF-8）で別の文字になる全角記号を、マイナポータルの文字に置き換えます。</summary>
        public static string ConvertValueForMyna(string value)
        {
            return (value ?? string.Empty)
                .Replace('－', '−')
                .Replace('～', '〜')
                .Replace('∥', '‖')
                .Replace('￠', '¢')
                .Replace('￡', '£')
                .Replace('￢', '¬');
        }

        /// <summary>郵便番号（123-4567）の上3桁を取得します。</summary>
        public static string GetYubin1(string zipCode) => Master.BEShakaiHokenJoho.SeparateYubinNo(zipCode)[0];

        /// <summary>郵便番号（123-4567）の下4桁を取得します。</summary>
        public static string GetYubin2(string zipCode) => Master.BEShakaiHokenJoho.SeparateYubinNo(zipCode)[1];

        /// <summary>Shift_JIS でのバイト数を取得します（エンコードできない文字は2バイトと数えます）。</summary>
        internal static int GetByteLength(string value) => (value ?? string.Empty).Sum(c => ByteCount(c));

        /// <summary>JIS 第1・第2水準と非漢字の全角文字か（NEC・IBM 拡張文字を除く）。</summary>
        internal static bool IsZenkaku(char c)
        {
            byte[] bytes;
            try
            {
                bytes = s_ShiftJis.GetBytes(new[] { c });
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
            if (bytes.Length != 2)
            {
                return false;
            }
            byte lead = bytes[0];
            return lead != 0x87 && !(0xED <= lead && lead <= 0xEE) && !(0xFA <= lead && lead <= 0xFC);
        }

        private static int ByteCount(char c) => (c <= '\u007F' || ('\uFF61' <= c && c <= '\uFF9F')) ? 1 : 2;

        private static bool Check(string value, string caption, int minLength, int maxLength, bool allowEmpty, FdDataAllowTextFlags allowText, string allowSymbol, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(value))
            {
                if (allowEmpty)
                {
                    errorMessage = string.Empty;
                    return true;
                }
                errorMessage = caption + "が設定されていません。";
                return false;
            }
            int length = GetByteLength(value);
            if (length > maxLength || length < minLength)
            {
                errorMessage = minLength == maxLength
                    ? string.Format("{0}の文字数に誤りがあります。半角{1}文字で設定してください。", caption, maxLength)
                    : minLength > 0
                        ? string.Format("{0}の文字数に誤りがあります。半角{1}～{2}文字で設定してください。", caption, minLength, maxLength)
                        : string.Format("{0}の文字数に誤りがあります。全角{1}文字（半角{2}文字）以下で設定してください。", caption, maxLength / 2, maxLength);
                return false;
            }
            if (!value.All(c => IsAllowed(c, allowText) || (allowSymbol != null && allowSymbol.IndexOf(c) >= 0)))
            {
                errorMessage = caption + "に使用できない文字が含まれています。";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        private static bool IsAllowed(char c, FdDataAllowTextFlags allowText)
        {
            bool Has(FdDataAllowTextFlags flag) => (allowText & flag) == flag;
            bool only = Has(FdDataAllowTextFlags.Only);
            if ('0' <= c && c <= '9')
            {
                return !only || Has(FdDataAllowTextFlags.Number);
            }
            if ('A' <= c && c <= 'Z')
            {
                return Has(FdDataAllowTextFlags.Alphabet) || Has(FdDataAllowTextFlags.AlphabetUpper);
            }
            if ('a' <= c && c <= 'z')
            {
                return Has(FdDataAllowTextFlags.Alphabet);
            }
            if (c == ' ')
            {
                return Has(FdDataAllowTextFlags.Space);
            }
            if (c == '-' && Has(FdDataAllowTextFlags.Hypen) || c == '/' && Has(FdDataAllowTextFlags.Slash))
            {
                return true;
            }
            if ('!' <= c && c <= '~')
            {
                return Has(FdDataAllowTextFlags.Kigou);
            }
            if ('\uFF61' <= c && c <= '\uFF9F')
            {
                return Has(FdDataAllowTextFlags.Kana) || Has(FdDataAllowTextFlags.Hiragana);
            }
            if (!IsZenkaku(c))
            {
                return false;
            }
            if ('\u3041' <= c && c <= '\u3096')
            {
                return !only || Has(FdDataAllowTextFlags.Hiragana) || Has(FdDataAllowTextFlags.Zenkaku);
            }
            return !only || Has(FdDataAllowTextFlags.Zenkaku);
        }
    }

    /// <summary>半角文字を全角文字にします（DenshiShinseiDataConverter と FD の漢字項目の共通処理）。</summary>
    internal static class DenshiShinseiZenkaku
    {
        private const string HankakuKana = "｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
        private const string ZenkakuKana = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";

        /// <summary>半角カナを全角カナにします（濁点・半濁点はまとめます）。</summary>
        public static string ToZenkakuKana(string value)
        {
            var builder = new StringBuilder();
            foreach (var c in value ?? string.Empty)
            {
                int index = HankakuKana.IndexOf(c);
                if (index < 0)
                {
                    builder.Append(c);
                    continue;
                }
                char zenkaku = ZenkakuKana[index];
                int last = builder.Length - 1;
                if ((c == 'ﾞ' || c == 'ﾟ') && last >= 0)
                {
                    string composed = (builder[last].ToString() + (c == 'ﾞ' ? "\u3099" : "\u309A")).Normalize(NormalizationForm.FormC);
                    if (composed.Length == 1)
                    {
                        builder[last] = composed[0];
                        continue;
                    }
                }
                builder.Append(zenkaku);
            }
            return builder.ToString();
        }

        /// <summary>全角カナを半角カナにします（濁点・半濁点は分けます）。</summary>
        public static string ToHankakuKana(string value)
        {
            var builder = new StringBuilder();
            foreach (var c in value ?? string.Empty)
            {
                string decomposed = c.ToString().Normalize(NormalizationForm.FormD);
                int index = ZenkakuKana.IndexOf(decomposed[0]);
                if (index < 0 || ('\u3041' <= c && c <= '\u3096'))
                {
                    builder.Append(c);
                    continue;
                }
                builder.Append(HankakuKana[index]);
                if (decomposed.Length > 1)
                {
                    builder.Append(decomposed[1] == '\u3099' ? 'ﾞ' : 'ﾟ');
                }
            }
            return builder.ToString();
        }

        /// <summary>半角の英数字・記号・スペース・カナを全角にします。except に含む文字はそのままです。</summary>
        public static string ToZenkaku(string value, string except)
        {
            var builder = new StringBuilder();
            foreach (var c in ToZenkakuKana(value))
            {
                if (except != null && except.IndexOf(c) >= 0)
                {
                    builder.Append(c);
                }
                else if (c == ' ')
                {
                    builder.Append('　');
                }
                else if ('!' <= c && c <= '~')
                {
                    builder.Append((char)(c - '!' + '！'));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}

namespace TORMETO.Pay.ClCommon
{
    /// <summary>FD データのチェックのメッセージと形式の判定。</summary>
    public static partial class PayFdCheckErrorMessage
    {
        /// <summary>郵便番号が ○○○-△△△△ の形式でなければ true。</summary>
        public static bool IsYubinNoFormatError(string yubinNo)
        {
            return !Regex.IsMatch(yubinNo ?? string.Empty, @"^[0-9]{3}-[0-9]{4}$");
        }
    }
}
