using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 権限制御の動作を表します。フィールドの表示文字列が権限名です。
    /// </summary>
    public enum PayPermissionType
    {
        /// <summary>
        /// 登録
        /// </summary>
        [EnumFieldText("登録")]
        Entry,

        /// <summary>
        /// 削除
        /// </summary>
        [EnumFieldText("削除")]
        Delete,

        /// <summary>
        /// 出力
        /// </summary>
        [EnumFieldText("出力")]
        Output,
    }
}
