/*
 * Carries the result of a reference check for one entity. Referencing entity types are grouped
 * into two lists, undeletable and not undeletable, and ExistReferred folds both lists into one
 * yes-or-no answer.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 参照エンティティ情報を表します。
    /// </summary>
    public class BEReferredInfo : BusinessEntityBase
    {
        /// <summary>
        /// 参照されているエンティティのタイプを取得または設定します。
        /// </summary>
        public string ReferredEntityType { get; set; }

        /// <summary>
        /// 参照されているエンティティのIDを取得または設定します。
        /// </summary>
        public int ReferredEntityId { get; set; }

        /// <summary>
        /// 削除不可の参照エンティティタイプ一覧を取得または設定します。
        /// </summary>
        public List<string> UndeletableReferEntityTypeList { get; set; }

        /// <summary>
        /// 削除可の参照エンティティタイプ一覧を取得または設定します。
        /// </summary>
        public List<string> NotUndeletableReferEntityTypeList { get; set; }

        /// <summary>
        /// 参照エンティティの有無を取得します。
        /// </summary>
        public bool ExistReferred
        {
            // This is computed on each read and has no setter, so it always reflects the current
            // contents of the lists.
            get
            {
                // && binds tighter than ||, so each list is tested as "non-null and non-empty".
                // For example, a null first list and a second list with one element gives true,
                // while two null or two empty lists give false.
                return UndeletableReferEntityTypeList != null && 0 < UndeletableReferEntityTypeList.Count || NotUndeletableReferEntityTypeList != null && 0 < NotUndeletableReferEntityTypeList.Count;
            }
        }
    }
}
