// Stand-in for the parts of the maker's framework TORMETO.BaseFramework that the e-Gov electronic application
// calls, beside the parts the other stand-in files hold: ClientGuid and the app options of ClientProcessInfo, Tool / StringTool /
// DateTime helpers, the XML config reader, the web proxy settings, the text file reader of the submission-destination
// dictionaries, the roaming user profile (on the common profile of stubs/BaseFramework/Framework.Reports.cs), the data-area fields and a few result and entity interfaces.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Linq;

namespace TORMETO.BaseFramework
{
    /// <summary>クライアント処理（画面）。</summary>
    public partial interface IClientProcess
    {
        Guid ClientGuid { get; set; }
        string ProgramId { get; set; }
        string CallerId { get; set; }
        CallReceiver CallReceiver { get; set; }
    }

    /// <summary>クライアント処理の情報（e-Gov の電子申請が読む分）。</summary>
    public partial class ClientProcessInfo
    {
        private readonly HashSet<string> m_AppOptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public Guid ClientGuid { get; set; }

        /// <summary>アプリケーションオプション（"Trial"、"VisitorUse" など）を追加します。</summary>
        public void AddAppOption(string option)
        {
            m_AppOptions.Add(option);
        }

        /// <summary>アプリケーションオプションが指定されているか。</summary>
        public bool ContainsAppOption(string option)
        {
            return m_AppOptions.Contains(option);
        }

        /// <summary>ランチャーのメニューを前面に出します（ランチャーはホストの側にあり、ここでは何もしません）。</summary>
        public void ActivateLauncherMenu()
        {
        }
    }

    /// <summary>メッセージ付きのエンティティ結果。</summary>
    [Serializable]
    public partial class BusinessEntityWithMessageResult<T> : BusinessEntityResult<T>
    {
        /// <summary>利用者に伝えるメッセージ。</summary>
        public string Message { get; set; }
    }

    /// <summary>ファイル入出力の例外。</summary>
    public class TormetoFileIOException : TormetoException
    {
        public TormetoFileIOException(string message) : base(message) { }
    }

    /// <summary>フレームワークの汎用ツール（e-Gov の電子申請が呼ぶ分）。</summary>
    public static partial class Tool
    {
        /// <summary>アセンブリが難読化済みか検査します（スタンドインでは検査するものがありません）。</summary>
        public static void ValidateFuscated(Assembly assembly, bool throwOnError)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }
        }

        /// <summary>列挙値の表示文字列を取得します。</summary>
        public static string GetEnumFieldText<T>(T value) where T : struct
        {
            return GetEnumFieldText(typeof(T), value);
        }

        /// <summary>HTTP ステータスコードの説明。</summary>
        public static string GetHttpStatusCodeText(HttpStatusCode statusCode)
        {
            return string.Format("{0} {1}", (int)statusCode, statusCode);
        }

        /// <summary>HTTP エラーの利用者向けメッセージ。</summary>
        public static string GetHttpErrorMessage(HttpStatusCode statusCode)
        {
            return "通信でエラーが発生しました。(" + GetHttpStatusCodeText(statusCode) + ")";
        }

        /// <summary>アプリケーションの利用者データフォルダ（ApplicationDataRoot が設定されていればその下）。</summary>
        public static string GetUserAppDataPath(string appId, Environment.SpecialFolder folder)
        {
            var root = ApplicationDataRoot ?? Environment.GetFolderPath(folder);
            return Path.Combine(root, "TORMETO", appId ?? string.Empty);
        }

        /// <summary>利用者データフォルダの親（ホストが設定します。null なら OS の既定）。</summary>
        public static string ApplicationDataRoot { get; set; }
    }

    /// <summary>文字列のツール。</summary>
    public static partial class StringTool
    {
        /// <summary>照合順序に従い部分一致を判定します。</summary>
        public static bool Contains(string value, string part, DatabaseCollationType collation)
        {
            if (value == null || part == null)
            {
                return false;
            }
            return Normalize(value, collation).Contains(Normalize(part, collation));
        }

        /// <summary>照合順序に従い一致を判定します。</summary>
        public static bool Equals(string a, string b, DatabaseCollationType collation)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return Normalize(a, collation) == Normalize(b, collation);
        }

        private static string Normalize(string value, DatabaseCollationType collation)
        {
            return collation == DatabaseCollationType.Binary
                ? value
                : value.Normalize(NormalizationForm.FormKC).ToUpperInvariant();
        }
    }

    /// <summary>DateTime の拡張。</summary>
    public static partial class DateTimeExtension
    {
        /// <summary>西暦の書式で文字列にします。</summary>
        public static string ToSeirekiString(this DateTime value, string format)
        {
            return value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>空の日時（既定値）か。</summary>
        public static bool IsEmpty(this DateTime value)
        {
            return value == default(DateTime);
        }
    }

    /// <summary>オブジェクトの拡張。</summary>
    public static partial class ObjectExtension
    {
        /// <summary>シリアライズを通した深いコピー。</summary>
        public static object CloneBySerializer(this object value)
        {
            if (value == null)
            {
                return null;
            }
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }
    }

    /// <summary>XML の設定ファイルの読み取り：ルート要素の子要素名をキー、その値を設定値とします。</summary>
    public partial class XmlConfigReader
    {
        private readonly Dictionary<string, string> m_Values;

        public XmlConfigReader(Dictionary<string, string> values)
        {
            m_Values = values ?? new Dictionary<string, string>();
        }

        public static XmlConfigReader FromFilePath(string path)
        {
            var root = XDocument.Load(path).Root;
            var values = new Dictionary<string, string>();
            foreach (var element in root.Elements().Where(e => !e.HasElements))
            {
                values[element.Name.LocalName] = element.Value;
            }
            return new XmlConfigReader(values);
        }

        public string GetString(string key, string defaultValue)
        {
            return m_Values.TryGetValue(key, out var value) && !string.IsNullOrEmpty(value) ? value : defaultValue;
        }
    }

    /// <summary>Web プロキシの設定（この機械ではプロキシを使わない直接接続）。</summary>
    public partial class WebProxyConfiguration
    {
        public static WebProxyConfiguration Load()
        {
            return new WebProxyConfiguration();
        }

        public void SetProxySettings(HttpClientHandler handler, Uri uri)
        {
            handler.UseProxy = false;
        }
    }

    /// <summary>プロファイルの保存単位。</summary>
    public enum ProfileStorageUnit
    {
        /// <summary>Windows の利用者ごと。</summary>
        WindowsUser,
        /// <summary>システム日付（データ領域）ごと。</summary>
        SystemDate,
    }

    /// <summary>
    /// 利用者のローミングプロファイル：共通プロファイル（メモリ上の設定）を、ClientProcessInfo の利用者と保存単位ごとに持ちます。
    /// </summary>
    public partial class ProfileSettings
    {
        public static ProfileSettings CreateRoamingUserProfile(ClientProcessInfo clientInfo)
        {
            return CreateRoamingUserProfile(clientInfo, ProfileStorageUnit.WindowsUser);
        }

        public static ProfileSettings CreateRoamingUserProfile(ClientProcessInfo clientInfo, ProfileStorageUnit unit)
        {
            return CreateCommonProfile("RoamingUser|" + clientInfo.CallReceiver?.LogOnUserId + "|" + unit);
        }

        /// <summary>変更を保存します（メモリ上の設定は変更と同時に保存されています）。</summary>
        public void Save()
        {
        }
    }

    public partial class ProfileEntry
    {
        public void SetString(string value) => Value = value;

        public void SetBool(bool value) => SetValue(value);

        public void SetInt(int value) => SetValue(value);

        public Enum GetEnum(Enum defaultValue) => Value == null ? defaultValue : (Enum)Enum.Parse(defaultValue.GetType(), Value);

        public void SetEnum(Enum value) => Value = value.ToString();

        public Rectangle GetDpiBounds()
        {
            if (Value == null)
            {
                return Rectangle.Empty;
            }
            var parts = Value.Split(',').Select(int.Parse).ToArray();
            return new Rectangle(parts[0], parts[1], parts[2], parts[3]);
        }

        public void SetDpiBounds(Rectangle bounds) => Value = string.Join(",", bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }
}

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>項目の型。</summary>
    public enum TextItemType
    {
        String,
    }

    /// <summary>区切り文字。</summary>
    public enum TextFileSeparator
    {
        Comma,
    }

    /// <summary>読み取る列の定義。</summary>
    public partial class TextItemSchema
    {
        /// <summary>列番号（1 始まり）。</summary>
        public int ColumnNumber { get; set; }
        public TextItemType ItemType { get; set; }
    }

    /// <summary>読み取った1項目。</summary>
    public partial class TextItem
    {
        private readonly string m_Value;

        internal TextItem(string value)
        {
            m_Value = value;
        }

        public string ConvertToString() => m_Value;
    }

    /// <summary>読み取りのエラー。</summary>
    public partial class TextFileError
    {
        public string ErrorMessage { get; internal set; }
    }

    /// <summary>
    /// Shift_JIS のカンマ区切りテキストファイルを1行ずつ読み、スキーマの列を Items に並べます。
    /// </summary>
    public partial class TextFileReader : IDisposable
    {
        private readonly string m_Path;
        private StreamReader m_Reader;
        private int m_LineNumber;

        public TextFileReader(string path)
        {
            m_Path = path;
        }

        public List<TextItemSchema> Schemas { get; } = new List<TextItemSchema>();
        public List<TextItem> Items { get; } = new List<TextItem>();
        public bool HasError => LastError != null;
        public TextFileError LastError { get; private set; }

        public bool Open()
        {
            try
            {
                m_Reader = new StreamReader(m_Path, Encoding.GetEncoding("Shift_JIS"));
                return true;
            }
            catch (IOException ex)
            {
                LastError = new TextFileError { ErrorMessage = ex.Message };
                return false;
            }
        }

        public bool ReadLine()
        {
            string line;
            do
            {
                line = m_Reader.ReadLine();
                m_LineNumber++;
            }
            while (line != null && line.Length == 0);
            if (line == null)
            {
                return false;
            }
            Items.Clear();
            var columns = new TextLinePerser(TextFileSeparator.Comma).Parse(line);
            foreach (var schema in Schemas)
            {
                if (schema.ColumnNumber > columns.Length)
                {
                    LastError = new TextFileError { ErrorMessage = string.Format("{0} 行目に {1} 列目がありません。", m_LineNumber, schema.ColumnNumber) };
                    return true;
                }
                Items.Add(new TextItem(columns[schema.ColumnNumber - 1]));
            }
            return true;
        }

        public void Dispose()
        {
            m_Reader?.Dispose();
        }
    }

    /// <summary>1行を区切り文字で項目に分けます（ダブルクォートで囲んだ項目を扱います）。</summary>
    public partial class TextLinePerser
    {
        private readonly char m_Separator;

        public TextLinePerser(TextFileSeparator separator)
        {
            m_Separator = ',';
        }

        public string[] Parse(string line)
        {
            var items = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        current.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        current.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == m_Separator)
                {
                    items.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }
            items.Add(current.ToString());
            return items.ToArray();
        }
    }
}

namespace TORMETO.BaseFramework
{
    public partial struct IntDate
    {
        /// <summary>DateTime への変換（空の日付は DateTime の既定値）。</summary>
        public static explicit operator DateTime(IntDate date) => date == Empty ? default(DateTime) : date.ToDateTime();

        /// <summary>DateTime からの変換（DateTime の既定値は空の日付）。</summary>
        public static explicit operator IntDate(DateTime date) => date == default(DateTime) ? Empty : new IntDate(date);
    }

    /// <summary>開始日と終了日を持つもの。</summary>
    public partial interface IStartDateEndDate
    {
        IntDate StartDate { get; set; }
        IntDate EndDate { get; set; }
    }
}
