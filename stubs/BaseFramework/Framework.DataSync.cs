// Stand-in for the maker's framework helpers the data sync's detail dialog and check-in-advance dialog call:
// the per-application work folder under the user's temp folder, directory checks and removal, running a file action
// with its I/O failures turned into TormetoFileIOException, and putting copied text on the clipboard.
using System;
using System.IO;
using System.Windows.Forms;

namespace TORMETO.BaseFramework
{
    public static partial class Tool
    {
        /// <summary>一時フォルダの下の作業フォルダのパスを返します（create が真なら作成します）。</summary>
        public static string GetWorkDirectory(string subPath, bool create)
        {
            string path = Path.Combine(Path.GetTempPath(), subPath);
            if (create)
            {
                ActionWithAggregatedException(() => Directory.CreateDirectory(path));
            }
            return path;
        }

        public static bool ExistsDirectory(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public static void DeleteDirectory(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        /// <summary>ファイル操作を実行し、入出力の失敗を TormetoFileIOException にまとめて投げます。</summary>
        public static void ActionWithAggregatedException(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new TormetoFileIOException(ex.Message);
            }
        }
    }
}

namespace TORMETO.UITools
{
    using TORMETO.BaseFramework;

    /// <summary>クリップボードへの書き込み。</summary>
    public static partial class ClipboardHelper
    {
        /// <summary>文字列をクリップボードに置きます（アプリケーション終了後も残します）。</summary>
        public static void SetDataObject(string text, IWin32Window owner, ClientProcessInfo clientInfo)
        {
            Clipboard.SetDataObject(text, true);
        }
    }
}
