// Stand-in for members of the maker's framework TORMETO.BaseFramework that the Jk link uses: the error code of a
// result, program-lock results, the data areas and built-in users of an integrated application,
// entity interfaces, string and enum tools, the installed version file, the client config and common profile,
// XML form of IntDate, property copy of entities.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TORMETO.ApplicationIntegration;

namespace TORMETO.BaseFramework
{
    public partial class BusinessResult
    {
        /// <summary>エラーコードの内訳。</summary>
        public BusinessErrorCodeInfo ErrorCodeInfo => new BusinessErrorCodeInfo(ErrorCode);
    }

    /// <summary>
    /// XML では一括処理の結果の型（BusinessEntityResultOfXxx）が既定の名前を使うので、この基底は別の名前です。
    /// </summary>
    [XmlType("BusinessEntityResultBase")]
    public partial class BusinessEntityResult<T>
    {
    }

    /// <summary>エラーコードの内訳。末尾3桁が制約コードです。</summary>
    public partial class BusinessErrorCodeInfo
    {
        public BusinessErrorCodeInfo(string errorCode)
        {
            ConstraintCode = errorCode != null && errorCode.Length >= 3 ? errorCode.Substring(errorCode.Length - 3) : string.Empty;
        }

        public string ConstraintCode { get; }
    }

    /// <summary>排他制御（プログラムの同時実行）の1件。</summary>
    [Serializable]
    public partial class BEExclusiveProcess : BusinessEntityBase
    {
        public int Id { get; set; }
        public string ProgramId { get; set; }
        public string ProgramName { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string ComputerName { get; set; }
        public string DataArea { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    /// <summary>排他制御の開始結果。</summary>
    [Serializable]
    public partial class BIExclusiveProcessResult : BusinessResult
    {
        /// <summary>開始した排他。</summary>
        public BEExclusiveProcess StartedProcess { get; set; }

        /// <summary>競合したプログラム。</summary>
        public List<BEExclusiveProcess> ConflictedPrograms { get; set; } = new List<BEExclusiveProcess>();
    }

    /// <summary>連携先アプリケーションのデータ領域。</summary>
    [Serializable]
    public partial class BECommonDataArea : BusinessEntityBase
    {
        public string Name { get; set; }
    }

    /// <summary>連携先アプリケーションの組み込みユーザー。</summary>
    public partial class BECommonSystemUser
    {
        public string UserId { get; private set; }
        public string Password { get; private set; }

        /// <summary>組み込みユーザーのID一覧（登録済みの連携先アプリケーションに作成されたもの）。</summary>
        public static List<string> FindBuiltinUserIds()
        {
            return IntegrationRegistry.Applications.SelectMany(app => app.Users).Where(user => user.IsBuiltin)
                .Select(user => user.UserId).Distinct().ToList();
        }

        /// <summary>連携先アプリケーションの組み込みユーザーを読み込みます。ないときは null。</summary>
        public static BECommonSystemUser LoadBuiltin(string appId, string userId)
        {
            var user = IntegrationRegistry.Find(appId)?.Users.FirstOrDefault(u => u.IsBuiltin && u.UserId == userId);
            return user == null ? null : new BECommonSystemUser { UserId = user.UserId, Password = user.Password };
        }

        public void ClearPassword()
        {
            Password = null;
        }
    }

    /// <summary>整数IDを持つマスター。</summary>
    public partial interface IMasterIntId
    {
    }

    /// <summary>IDを持つエンティティ。</summary>
    public partial interface IEntityId
    {
        int Id { get; set; }
    }

    /// <summary>コードを持つマスター。</summary>
    public partial interface IMasterCode
    {
    }


    /// <summary>文字列の道具。</summary>
    public static partial class StringTool
    {
        /// <summary>文字（テキスト要素）の数が totalWidth になるまで右を空白で埋めます。</summary>
        public static string PadRightByElements(string text, int totalWidth)
        {
            text = text ?? string.Empty;
            int elements = new StringInfo(text).LengthInTextElements;
            return elements >= totalWidth ? text : text + new string(' ', totalWidth - elements);
        }

        /// <summary>長さが totalWidth になるまで右を空白で埋めます。</summary>
        public static string PadRightSpace(string text, int totalWidth)
        {
            return (text ?? string.Empty).PadRight(totalWidth);
        }
    }

    /// <summary>共通の道具。</summary>
    public static partial class Tool
    {
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>列挙値の表示名（EnumFieldText 属性か Description 属性、なければフィールド名）。</summary>
        public static string GetEnumFieldText(Enum value)
        {
            return GetEnumFieldText(value.GetType(), value);
        }
    }

    /// <summary>制約違反メッセージ。</summary>
    public static partial class ErrorMessageConstraint
    {
        public static string GetExistMessage(string target)
        {
            return "指定された" + target + "は存在しません。";
        }
    }

    /// <summary>インストールされている製品のバージョン（アプリケーションのフォルダーの VersionSettings.xml）。</summary>
    [XmlRoot("VersionSettings")]
    public partial class VersionSettings
    {
        public string PublicVersion { get; set; }
        public string PublicRevision { get; set; }

        public static string FilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VersionSettings.xml");

        public static bool Exists()
        {
            return File.Exists(FilePath);
        }

        public static VersionSettings FromFile()
        {
            using (var stream = File.OpenRead(FilePath))
            {
                return (VersionSettings)new XmlSerializer(typeof(VersionSettings)).Deserialize(stream);
            }
        }
    }

    /// <summary>クライアントの構成（ホストが設定します）。</summary>
    public partial class ApplicationConfigReader : IDisposable
    {
        /// <summary>クライアントのアプリケーションID。</summary>
        public static string ClientAppId { get; set; }

        public string AppId { get; private set; }

        public static ApplicationConfigReader FromClient()
        {
            return new ApplicationConfigReader { AppId = ClientAppId };
        }

        public void Dispose()
        {
        }
    }

    /// <summary>IntDate は XML では yyyymmdd の数値で表します。</summary>
    public partial struct IntDate : IXmlSerializable
    {
        XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            string text = reader.ReadElementContentAsString();
            this = new IntDate(string.IsNullOrEmpty(text) ? 0 : int.Parse(text, CultureInfo.InvariantCulture));
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteString(Value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public abstract partial class BusinessEntityBase
    {
        /// <summary>公開プロパティの値を相手にコピーします。</summary>
        public void CopyTo(BusinessEntityBase target)
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && property.DeclaringType.IsAssignableFrom(target.GetType()))
                {
                    property.SetValue(target, property.GetValue(this));
                }
            }
        }
    }
}

namespace TORMETO.BaseFramework.Menu
{
    /// <summary>競合クライアントの確認方法を示すメッセージ。</summary>
    public partial class ConflictedInformationMessage
    {
        public ConflictedInformationMessage(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}

namespace TORMETO.BaseFramework
{
    public partial struct IntDate
    {
        /// <summary>今日。</summary>
        public static IntDate Today => new IntDate(DateTime.Today);
    }
}
