// Stand-in for DenshiShinseiDataChecker and DenshiShinseiDataConverter of TORMETO.Pay.BusinessEntity.Tool: the checks of
// the characters e-Gov (Shift_JIS) and the Mynaportal (UTF-8) accept, and the conversion to full-width characters.
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.BusinessEntity.Tool
{
    /// <summary>電子申請のデータに使える文字のチェック。</summary>
    public static partial class DenshiShinseiDataChecker
    {
        /// <summary>e-Gov（Shift_JIS）で送れる文字だけか。</summary>
        /// <param name="value">値</param>
        /// <param name="allowHankaku">半角文字を許可するか</param>
        /// <param name="allowSpace">スペースを許可するか</param>
        public static bool CheckData(string value, bool allowHankaku, bool allowSpace)
        {
            return (value ?? string.Empty).All(c =>
                (c == ' ' || c == '　') ? allowSpace
                : IsHankaku(c) ? allowHankaku
                : FdDataConverter.IsZenkaku(c));
        }

        /// <summary>マイナポータル（UTF-8）で送れる文字だけか。送れない文字を errorKoumokus に加えます。</summary>
        public static bool CheckDataUtf8(string value, ref List<string> errorKoumokus)
        {
            var invalid = (value ?? string.Empty).Where(c => char.IsControl(c) || char.IsSurrogate(c) || c == '\uFFFD').Select(c => c.ToString()).Distinct().ToList();
            errorKoumokus.AddRange(invalid);
            return invalid.Count == 0;
        }

        /// <summary>申請書（70歳到達届など）に書ける全角文字だけか。</summary>
        /// <param name="value">値</param>
        /// <param name="allowHankaku">半角文字を許可するか</param>
        public static bool CheckShinseisho(string value, bool allowHankaku)
        {
            return (value ?? string.Empty).All(c => IsHankaku(c) ? allowHankaku : FdDataConverter.IsZenkaku(c));
        }

        private static bool IsHankaku(char c) => (' ' <= c && c <= '~') || ('\uFF61' <= c && c <= '\uFF9F');
    }

    /// <summary>電子申請のデータの変換。</summary>
    public static partial class DenshiShinseiDataConverter
    {
        /// <summary>半角の英数字・記号・スペース・カナを全角にします。exceptChars に含む文字はそのままです。</summary>
        public static string ToZenkaku(string value, string exceptChars = null)
        {
            return DenshiShinseiZenkaku.ToZenkaku(value, exceptChars);
        }
    }
}
