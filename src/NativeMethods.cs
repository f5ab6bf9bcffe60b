using System.Runtime.InteropServices;
using System.Text;

namespace TORMETO.Pay.ClTools {
    /// <summary>
    /// 暗号化ライブラリ（TzCrypt）の関数宣言を提供します。
    /// </summary>
    internal static class NativeMethods {
        /// <summary>
        /// No CharSet is given, so every string and StringBuilder here is marshalled as ANSI in the
        /// system code page. The decrypt and error-message functions use two calls: pass null to
        /// get the length, then allocate and call again.
        /// </summary>
        private const string TzCryptDll = "TzCrypt.dll";

        /// <summary>
        /// メモリ内にあるバイト配列をパスワードで暗号化し、暗号化ファイルとして保存します。
        /// </summary>
        /// <param name="buffer">暗号化対象となるバイト配列</param>
        /// <param name="size">バイト配列の長さ</param>
        /// <param name="filePath">暗号化ファイルのパス</param>
        /// <param name="password">暗号化を行うパスワード</param>
        /// <returns>エラーコード</returns>
        [DllImport(TzCryptDll)]
        internal static extern int TzCryptEncryptMemToFile(byte[] buffer, int size, string filePath, string password);

        /// <summary>
        /// 暗号化ファイルをパスワードで復号化し、バイト配列に格納します。
        /// バイト配列に null を渡すと、復号に必要なバイト配列の長さだけを返します。
        /// </summary>
        /// <param name="filePath">復号化対象のファイルパス</param>
        /// <param name="buffer">復号化されたバイト配列を格納する領域</param>
        /// <param name="size">領域の長さ（復号化されたバイト配列の長さが返されます）</param>
        /// <param name="password">復号化を行うパスワード</param>
        /// <returns>エラーコード</returns>
        [DllImport(TzCryptDll)]
        internal static extern int TzCryptDecryptFileToMem(string filePath, [Out] byte[] buffer, ref int size, string password);

        /// <summary>
        /// 直前の処理で発生したエラーメッセージを取得します。
        /// </summary>
        /// <param name="message">エラーメッセージを格納する領域（null の場合は長さだけを返します）</param>
        /// <param name="size">領域の長さ</param>
        /// <returns>エラーメッセージの格納に必要な長さ</returns>
        [DllImport(TzCryptDll)]
        internal static extern int TzCryptGetLastErrorMessage(StringBuilder message, int size);
    }
}
