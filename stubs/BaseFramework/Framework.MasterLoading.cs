// Stand-in for the parts of the maker's framework that PayClTool and PayShainImageLoader call: the local user
// profile (an in-memory store, like the common profile), the text file writer (Shift-JIS lines written to a real
// file) and the text output engine, the Pay program's setup folders, the staff-image block size, the output
// destination a report engine carries, and the string tools PayClTool uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.OutputTools;

namespace TORMETO.BaseFramework
{
    public partial class ProfileSettings
    {
        /// <summary>このコンピューターの利用者のプロファイル：共通プロファイル（メモリ上の設定）を、クライアント処理の利用者ごとに持ちます。</summary>
        public static ProfileSettings CreateLocalUserProfile(IClientProcess clientProcess)
        {
            return CreateCommonProfile("LocalUser|" + clientProcess.CallReceiver?.LogOnUserId);
        }
    }

    public partial class ProfileSection
    {
        /// <summary>項目の名前。</summary>
        public List<string> EntryNames
        {
            get
            {
                lock (m_Entries)
                {
                    return new List<string>(m_Entries.Keys);
                }
            }
        }
    }
}

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>テキストファイルの文字コード。</summary>
    public enum TextEncodingType
    {
        ShiftJis,
    }

    /// <summary>項目を1行に並べて書くテキストファイルの書き込み。</summary>
    public partial class TextFileWriter
    {
        private readonly string m_Path;
        private readonly Encoding m_Encoding;
        private readonly List<string> m_Items = new List<string>();
        private StreamWriter m_Writer;

        public TextFileWriter(string path, TextEncodingType encodingType)
        {
            m_Path = path;
            m_Encoding = Encoding.GetEncoding("Shift_JIS");
        }

        /// <summary>次の行の項目を加えます。</summary>
        public void AddItem(string item) => m_Items.Add(item);

        public void Open() => m_Writer = new StreamWriter(m_Path, false, m_Encoding);

        /// <summary>加えた項目を1行に書きます。</summary>
        public bool WriteLine()
        {
            if (m_Writer == null)
            {
                return false;
            }
            m_Writer.WriteLine(string.Join(",", m_Items));
            m_Items.Clear();
            return true;
        }

        public void Close()
        {
            m_Writer?.Dispose();
            m_Writer = null;
        }
    }

    /// <summary>テキストファイルを出力する出力エンジン。</summary>
    public partial class TextFileCreator : IOutputEngine
    {
        public DocumentHeader DocumentHeader { get; } = new DocumentHeader { OutputType = OutputType.Text };
    }
}

namespace TORMETO.OutputTools
{
    public partial class DocumentHeader
    {
        /// <summary>出力先。</summary>
        public OutputType OutputType { get; set; }
    }
}

namespace TORMETO.Pay.Tools
{
    /// <summary>給与のセットアップ設定（インストール先のフォルダー）。</summary>
    public static partial class PaySetupSettings
    {
        /// <summary>アプリケーションのログのフォルダー（一時フォルダーの下）。</summary>
        public static string GetLogFolderPath(string appId)
        {
            return Path.Combine(Path.GetTempPath(), "TORMETO", appId ?? string.Empty, "Log");
        }
    }

    public static partial class PayTool
    {
        /// <summary>社員画像を一度に取得する社員の数。</summary>
        public const int FindShainImageBlockCount = 100;
    }
}

namespace TORMETO.BaseFramework
{
    public static partial class StringTool
    {
        /// <summary>先頭のバイトから文字コードを判定します（BOM、UTF-8 として正しいか、それ以外は Shift-JIS）。</summary>
        public static Encoding DetectEncoding(byte[] bytes)
        {
            if (bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
            {
                return Encoding.UTF8;
            }
            if (bytes.Length >= 2 && bytes[0] == 0xFF && bytes[1] == 0xFE)
            {
                return Encoding.Unicode;
            }
            try
            {
                new UTF8Encoding(false, true).GetString(bytes);
                return Encoding.UTF8;
            }
            catch (DecoderFallbackException)
            {
                return Encoding.GetEncoding("Shift_JIS");
            }
        }

        /// <summary>サロゲート文字（上位または下位）を含むかどうか。</summary>
        public static bool ExistsSurrogateChar(string text)
        {
            foreach (var c in text)
            {
                if (char.IsSurrogate(c))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>文字列がサロゲートペアの1文字かどうか。</summary>
        public static bool IsSurrogatePair(string text) => text.Length == 2 && char.IsSurrogatePair(text, 0);
    }
}
