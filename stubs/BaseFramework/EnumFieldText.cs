// Stand-in for the enum display texts of the maker's framework TORMETO.BaseFramework: the EnumFieldText attribute
// on enum fields and Tool.GetEnumFieldText, which reads it back (or a Description attribute; the field's name when it has none).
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
            var field = enumType.GetField(name);
            var attribute = field.GetCustomAttribute<EnumFieldTextAttribute>();
            var description = field.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>();
            return attribute != null ? attribute.Text : description != null ? description.Description : name;
        }
    }
}
