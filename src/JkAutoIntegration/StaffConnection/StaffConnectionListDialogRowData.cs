/*
 * Turns a staff information entity into one row for a staff connection list dialog, copying the
 * ID, code, name, kana and department fields in the constructor. A row's identity is its staff ID
 * alone: Equals and GetHashCode both use ShainId, so two rows with the same ID match in sets or
 * dictionaries even when their other fields differ.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 社員連携一覧画面の行データ
    /// </summary>
    public class StaffConnectionListDialogRowData
    {
        /// <summary>
        /// 社員ID
        /// </summary>
        public int ShainId { get; set; }

        /// <summary>
        /// 社員コード
        /// </summary>
        public string ShainCode { get; set; }

        /// <summary>
        /// プロパティ
        /// </summary>
        public string ShainName { get; set; }

        /// <summary>
        /// プロパティ
        /// </summary>
        public string ShainKana { get; set; }

        /// <summary>
        /// プロパティ
        /// </summary>
        public string BumonCode { get; set; }

        /// <summary>
        /// プロパティ
        /// </summary>
        public int BumonOrderId { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StaffConnectionListDialogRowData(BEShainInformation entity)
        {
            this.ShainId = entity.Id;
            // The constructor requires both entity and entity.Shain to be non-null, because only
            // the department is null-checked.
            this.ShainCode = entity.Shain.Code;
            this.ShainName = entity.Shain.Name;
            this.ShainKana = entity.Shain.Kana;
            this.BumonCode = entity.Shain.Bumon?.Code;
            var bumon = entity.Shain.Bumon;
            // With no department, BumonCode stays null and BumonOrderId falls back to 0.
            this.BumonOrderId = bumon == null ?　0　: bumon.OrderId;
        }

        /// <summary>
        /// 同じかどうかの判定
        /// </summary>
        /// <param name="obj">比較対象</param>
        /// <returns>true：同じ、false：異なる</returns>
        public override bool Equals(object obj)
        {
            // A null or any other type counts as unequal.
            if (!(obj is StaffConnectionListDialogRowData data))
            {
                return false;
            }

            return this.ShainId == data.ShainId;
        }

        /// <summary>
        /// 生成したハッシュ値を取得する
        /// </summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, so rows that are equal always share a
            // hash.
            return this.ShainId.GetHashCode();
        }
    }
}
