// Stand-in for members of the Pay program's entities (TORMETO.Pay.BusinessEntity.Master / .Shain) and of the
// framework (TORMETO.BaseFramework) that the Jk value copiers and the compare tool read and write: company, department,
// position, pay-system, staff name / insurance / dependants / images / monthly amounts, staff reservations; deep copies
// of entities; string and date helpers. Plain members with the values stored in them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.BaseFramework
{
    public abstract partial class BusinessEntityBase
    {
        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>エンティティの深いコピーを作成します（参照するエンティティとリストもコピーします）。</summary>
        public object Clone()
        {
            return DeepCopy(this, new Dictionary<object, object>(new ReferenceComparer()));
        }

        private static object DeepCopy(object source, Dictionary<object, object> copies)
        {
            if (source == null || source is string || source.GetType().IsPrimitive || source.GetType().IsEnum || source is Delegate)
            {
                return source;
            }
            if (copies.TryGetValue(source, out var done))
            {
                return done;
            }
            var type = source.GetType();
            if (source is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                copies[source] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(DeepCopy(array.GetValue(i), copies), i);
                }
                return arrayCopy;
            }
            var copy = s_MemberwiseClone.Invoke(source, null);
            copies[source] = copy;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(source);
                    if (value != null && !field.FieldType.IsPrimitive && !field.FieldType.IsEnum)
                    {
                        field.SetValue(copy, DeepCopy(value, copies));
                    }
                }
            }
            return copy;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y) => ReferenceEquals(x, y);

            int IEqualityComparer<object>.GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }

    public static partial class StringTool
    {
        /// <summary>先頭から指定の文字数を取得します（足りなければあるだけ）。</summary>
        public static string GetStartSubString(this string value, int length)
        {
            return GetSubString(value, 0, length);
        }

        /// <summary>右を指定の文字で埋めて指定の長さにします。</summary>
        public static string PadRight(string value, int totalWidth, char paddingChar)
        {
            return (value ?? string.Empty).PadRight(totalWidth, paddingChar);
        }

        /// <summary>バイト列を16進の文字列にします。</summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            return bytes == null ? null : string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        /// <summary>16進の文字列をバイト列にします。</summary>
        public static byte[] StringToByteArray(string text)
        {
            if (text == null)
            {
                return null;
            }
            var bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }

    public partial struct IntDate
    {
        /// <summary>2つの日付を比べます。</summary>
        public static int Compare(IntDate x, IntDate y) => x.Value.CompareTo(y.Value);

        /// <summary>月の日数。</summary>
        public static int DaysInMonth(int year, int month) => DateTime.DaysInMonth(year, month);
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEKaisha
    {
        public string Kana { get; set; }
        public string ZipCode { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address1Kana { get; set; }
        public string Address2Kana { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        /// <summary>事業主（代表者）の姓・名とそのカナ。</summary>
        public string EmployerSei { get; set; }
        public string EmployerMei { get; set; }
        public string EmployerSeiKana { get; set; }
        public string EmployerMeiKana { get; set; }
        /// <summary>部門コードの桁数。</summary>
        public short BumonCodeKeta { get; set; }
        /// <summary>社員コードの桁数。</summary>
        public short ShainCodeKeta { get; set; }
        /// <summary>人事とのマスター同期ID。</summary>
        public Guid JPMasterSyncId { get; set; }
    }

    public partial class BEBumon
    {
        public string Kana { get; set; }
        /// <summary>部門の給与体系。</summary>
        public int TaikeiId { get; set; }
        public Guid JPMasterSyncId { get; set; }
        /// <summary>下位の部門。</summary>
        public List<BEBumon> Children { get; set; } = new List<BEBumon>();

        public new BEBumon Clone() => (BEBumon)base.Clone();

        /// <summary>
        /// 部門コード（上位の部門のコードを連ねたもの）を、1階層あたりの桁数でそろえて取得します。
        /// </summary>
        public string GetCode(Dictionary<int, BEBumon> bumonDict, int keta)
        {
            var codes = new List<string>();
            for (var bumon = this; bumon != null; bumon = bumon.ParentId != 0 && bumonDict.TryGetValue(bumon.ParentId, out var parent) ? parent : null)
            {
                codes.Insert(0, (bumon.Code ?? string.Empty).PadLeft(keta, '0'));
            }
            return string.Concat(codes);
        }
    }

    public partial class BEYakushoku
    {
        public Guid JPMasterSyncId { get; set; }
    }

    public partial class BETaikeiKihon
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Guid JPMasterSyncId { get; set; }
    }

    public partial class BETaikeiKoumoku
    {
        /// <summary>
        /// 体系項目を初期状態にします：給与の基本の項目（BA001～BA029）と支給・控除のユーザー定義項目を、登録された項目の名前で持ちます。
        /// </summary>
        public static void InitEntity(BETaikeiKoumoku taikeiKoumoku)
        {
            var codes = Enumerable.Range(1, 29).Select(i => "BA" + i.ToString("000"))
                .Concat(MDKoumoku.KyuyoShikyu.UserCode).Concat(MDKoumoku.KyuyoKojo.UserCode);
            taikeiKoumoku.Koumokus = codes.Select(code =>
            {
                string name = MDKoumokuTable.Find(code)?.Name ?? string.Empty;
                return new BEKoumoku { Code = code, Name = name, PrintName = name };
            }).ToList();
        }
    }

    public static partial class MDKoumoku
    {
        /// <summary>残業単価の項目コード（BA006＝単価01 から続く番号）の、チェックリストの残業単価の並びでの位置。</summary>
        public static int GetCheckListZangyoIndex(string code)
        {
            return int.Parse(code.Substring(2)) - 6;
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>介護保険の対象区分。</summary>
    public enum KaigoTaisho
    {
        NonTaisho = 0,
        Taisho = 1,
    }

    /// <summary>予約の適用の種類。</summary>
    public enum ApplicationType
    {
        /// <summary>発令日に適用。</summary>
        Ongoing = 0,
        /// <summary>連動の適用時期に適用。</summary>
        Relation = 1,
    }

    public partial class BEShain
    {
        public KyushokuJiyuKubun KyushokuJiyu { get; set; }
    }

    public partial class BEShainInformation
    {
        /// <summary>社員の各マスターの人事との同期ID。</summary>
        public Dictionary<JPIntegrationMasterType, Guid> ShainSyncIdDictionary { get; set; } = new Dictionary<JPIntegrationMasterType, Guid>();

        /// <summary>マスターのエンティティ（部門・役職・給与体系などの参照）を外したコピー。</summary>
        public BEShainInformation CloneWithoutMasterEntity(bool keepUpdateTime)
        {
            var copy = (BEShainInformation)Clone();
            copy.Shain.Bumon = null;
            copy.Shain.Yakushoku = null;
            copy.Shain.KyuyoTaikei = null;
            copy.Shain.Sikyubi = null;
            if (!keepUpdateTime)
            {
                copy.UpdateTime = default(DateTime);
            }
            return copy;
        }
    }

    public partial class BEShainName
    {
        public string Tel1 { get; set; }
        public string Tel2 { get; set; }
        public string Fax { get; set; }
        public string Mail { get; set; }
    }

    public partial class BEShainShaho
    {
        public int ShahoId { get; set; }
        public decimal KenkoHokenHyojunHoshu { get; set; }
        public decimal KoseiNenkinHyojunHoshu { get; set; }
        public ShahoKanyu KenkoHokenKanyu { get; set; }
        public ShahoKanyu KoseiNenkinKanyu { get; set; }
        public ShahoKanyu KoseiNenkinKikinKanyu { get; set; }
        public IntDate KoseiNenkinKikinShutokubi { get; set; }
        public KaigoTaisho KaigoHokenTaisho { get; set; }

        /// <summary>出力する基礎年金番号（ハイフンなしの数字）。</summary>
        public string GetOutputKisoNenkinNo()
        {
            return (KisoNenkinNo ?? string.Empty).Replace("-", string.Empty);
        }
    }

    public partial class BEShainFuyou
    {
        public int ShainId { get; set; }
        public Guid UniqueId { get; set; } = Guid.NewGuid();
        /// <summary>氏名（姓を20文字に埋めて名を続けたもの）。</summary>
        public string Name { get; set; }
        public string SeiKana { get; set; }
        public string MeiKana { get; set; }
        public string Tsuzukigara { get; set; }
        public FuyouSeibetsuType Seibetsu { get; set; }
        public IntDate Deathday { get; set; }
        public HaigushaType HaigushaFlg { get; set; }
        public string Shokugyo { get; set; }
        public string Bikou { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Jiyu { get; set; }
        public decimal ShotokuMitsumori { get; set; }
        public string HokaName { get; set; }
        public string HokaTsuzukigara { get; set; }
        public string HokaAddress { get; set; }
        public bool Nonresident { get; set; }
        public decimal Seikei { get; set; }
        public bool ShotokuChoseiKojoFlg { get; set; }

        public new BEShainFuyou Clone() => (BEShainFuyou)base.Clone();
    }

    public partial class BEShainHokyu
    {
        public IntDate StartDate { get; set; }
    }

    public partial class BEShainImage
    {
        public int ShainId { get; set; }
        public ShainImageType Type { get; set; }
        public byte[] Image { get; set; }
        public byte[] ImageHash { get; set; }

        /// <summary>画像の種類の表示名。</summary>
        public static string GetTypeDisplayValue(ShainImageType type)
        {
            return type == ShainImageType.Face ? "顔写真" : "地図";
        }
    }

    public partial class BEShainKingakuK
    {
        private Dictionary<string, decimal> m_Values = new Dictionary<string, decimal>();
        private Dictionary<int, decimal> m_ZangyoTanka = new Dictionary<int, decimal>();

        public int ShainId { get; set; }
        public Guid UniqueId { get; set; } = Guid.NewGuid();

        /// <summary>項目コードの金額（未設定は0）。</summary>
        public decimal GetValue(string code) => m_Values.TryGetValue(code, out var value) ? value : decimal.Zero;

        public void SetValue(string code, decimal value)
        {
            m_Values[code] = value;
        }

        /// <summary>残業単価（未設定は0）。</summary>
        public decimal GetZangyoTanka(int index) => m_ZangyoTanka.TryGetValue(index, out var value) ? value : decimal.Zero;

        public void SetZangyoTanka(int index, decimal value)
        {
            m_ZangyoTanka[index] = value;
        }
    }

    public partial class BEShainReserve
    {
        public ApplicationType ApplicationType { get; set; }
        /// <summary>適用日（yyyymmdd）。</summary>
        public int ApplicationTime { get; set; }

        public new BEShainReserve Clone() => (BEShainReserve)base.Clone();
    }
}
