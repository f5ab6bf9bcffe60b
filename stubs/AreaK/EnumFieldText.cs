// Stand-in for the enum display texts of the maker's framework TORMETO.BaseFramework: the EnumFieldText attribute
// on enum fields and Tool.GetEnumFieldText, which reads it back (the field's name when it has none).
using System;
using System.Reflection;

namespace TORMETO.BaseFramework
{
    /// <summary>列挙値の表示文字列。</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public partial class EnumFieldTextAttribute : Attribute
    {
        public EnumFieldTextAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public static partial class Tool
    {
        /// <summary>列挙値の表示文字列を取得します。</summary>
        public static string GetEnumFieldText(Type enumType, object value)
        {
            string name = Enum.GetName(enumType, value);
            if (name == null)
            {
                return value.ToString();
            }
            var attribute = enumType.GetField(name).GetCustomAttribute<EnumFieldTextAttribute>();
            return attribute != null ? attribute.Text : name;
        }
    }
}
