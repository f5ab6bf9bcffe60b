// Stand-in for the report design model of TORMETO.OutputTools (the maker's output engine): a design layout read
// from its text (the text the Pay server keeps for each report design, JSON here), its page setting, items and row
// types, and the builder that edits a layout. Plain classes with the members the callers use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TORMETO.OutputTools
{
    /// <summary>帳票の部位。</summary>
    public enum OutputClass
    {
        Header,
    }

    /// <summary>明細行の種類。</summary>
    public enum RowKind
    {
        Normal,
        Fixed,
    }

    /// <summary>項目のデータ型。</summary>
    public enum DataType
    {
        Varchar,
        Number,
        Time,
    }

    /// <summary>帳票の項目。位置と大きさはポイント（文字列）で持ちます。</summary>
    public partial class OutputItem
    {
        public string Name { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public OutputClass OutputClass { get; set; }
        public string Top { get; set; } = "0";
        public string Left { get; set; } = "0";
        public string Width { get; set; } = "0";
        public string Height { get; set; } = "0";
        public float FontSize { get; set; }
        /// <summary>明細行の種類名（空ならヘッダーの固定項目）。</summary>
        public string RowType { get; set; }
        /// <summary>データの列名（値はデータの同名のプロパティから取ります）。</summary>
        public string ColumnName { get; set; }
        /// <summary>固定の文字列（列名がないとき）。</summary>
        public string Text { get; set; }

        /// <summary>印刷位置（ポイント）。</summary>
        [JsonIgnore]
        public RectangleF Rect => new RectangleF(ToFloat(Left), ToFloat(Top), ToFloat(Width), ToFloat(Height));

        /// <summary>出力する値（出力中に設定されます）。</summary>
        [JsonIgnore]
        public object Value { get; set; }

        internal OutputItem Clone() => (OutputItem)MemberwiseClone();

        private static float ToFloat(string text) => string.IsNullOrEmpty(text) ? 0 : float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>項目の集まり。</summary>
    public partial class OutputItemCollection : List<OutputItem>
    {
        public OutputItemCollection() { }
        public OutputItemCollection(IEnumerable<OutputItem> items) : base(items) { }
    }

    /// <summary>明細行の種類。</summary>
    public partial class RowType
    {
        public string Name { get; set; }
        public float Height { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public RowKind Kind { get; set; }
        /// <summary>既定の明細行かどうか。</summary>
        public bool IsDefault { get; set; }
    }

    /// <summary>明細行の種類の集まり。</summary>
    public partial class RowTypeCollection : List<RowType>
    {
        /// <summary>既定の明細行（なければ最初の固定でない行）を返します。</summary>
        public RowType FindDefaultRow()
        {
            return this.FirstOrDefault(r => r.IsDefault) ?? this.FirstOrDefault(r => r.Kind != RowKind.Fixed);
        }
    }

    /// <summary>用紙と基本フォントの設定。</summary>
    public partial class PageSetting
    {
        public float Width { get; set; } = 595;
        public float Height { get; set; } = 842;
        public float HeaderHeight { get; set; }
        public float FooterHeight { get; set; }
        public int FixRowCount { get; set; }
        public string BaseFontName { get; set; } = "Sans Serif";
        public float BaseFontSize { get; set; } = 9;

        [JsonIgnore]
        public Font BaseFont
        {
            get { return new Font(BaseFontName, BaseFontSize); }
            set
            {
                BaseFontName = value.OriginalFontName ?? value.Name;
                BaseFontSize = value.Size;
            }
        }

        internal PageSetting Clone() => (PageSetting)MemberwiseClone();
    }

    /// <summary>デザインテキストの形。</summary>
    internal class DesignText
    {
        public PageSetting Page { get; set; } = new PageSetting();
        public List<OutputItem> Items { get; set; } = new List<OutputItem>();
        public RowTypeCollection RowTypes { get; set; } = new RowTypeCollection();
    }

    /// <summary>帳票のデザインレイアウト。</summary>
    public partial class OutputDesignLayout
    {
        private readonly List<OutputItem> m_Items;

        /// <summary>デザインテキストを読み込みます。</summary>
        public OutputDesignLayout(TextReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            var text = JsonConvert.DeserializeObject<DesignText>(reader.ReadToEnd()) ?? new DesignText();
            Page = text.Page;
            m_Items = text.Items;
            RowTypes = text.RowTypes;
        }

        internal OutputDesignLayout(PageSetting page, IEnumerable<OutputItem> items, RowTypeCollection rowTypes)
        {
            Page = page;
            m_Items = items.ToList();
            RowTypes = rowTypes;
        }

        public PageSetting Page { get; }
        public RowTypeCollection RowTypes { get; }

        /// <summary>部位の項目（レイアウトの項目そのもの）を返します。</summary>
        public OutputItemCollection GetItemCollection(OutputClass outputClass)
        {
            return new OutputItemCollection(m_Items.Where(i => i.OutputClass == outputClass));
        }

        internal IEnumerable<OutputItem> AllItems => m_Items;
    }

    /// <summary>デザインレイアウトを編集するビルダー。</summary>
    public partial class OutputDesignBuilder
    {
        public OutputDesignBuilder(OutputDesignLayout layout)
        {
            Page = layout.Page.Clone();
            HeaderItems = layout.GetItemCollection(OutputClass.Header).Select(i => i.Clone()).ToList();
            RowTypes = new RowTypeCollection();
            RowTypes.AddRange(layout.RowTypes.Select(r => new RowType { Name = r.Name, Height = r.Height, Kind = r.Kind, IsDefault = r.IsDefault }));
        }

        public PageSetting Page { get; }
        public List<OutputItem> HeaderItems { get; }
        public RowTypeCollection RowTypes { get; }

        /// <summary>編集結果のレイアウトを作ります。</summary>
        public OutputDesignLayout ToDesignLayout()
        {
            return new OutputDesignLayout(Page.Clone(), HeaderItems.Select(i => i.Clone()), RowTypes);
        }
    }
}
