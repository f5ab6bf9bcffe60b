/*
 * Pairs one Pay-side entity with its Jk-side counterpart and keeps, per JPIntegrationMasterType,
 * the content not yet synchronized between them. JPExistState is worked out on every read from
 * which of the two entities is null, so assigning JkEntity later changes it. Clone builds a new
 * pair over the same entity references but clones each BESyncContent, so edits to the copy's
 * dictionary or its contents leave the original untouched.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 連携情報クラス
    /// </summary>
    /// <typeparam name="Pay">給与クラスを指定</typeparam>
    /// <typeparam name="Jk">ワードクラスを指定</typeparam>
    public class BESyncInfo<Pay, Jk>
        : ICloneable where Pay : class, IMasterIntId where Jk : class, IMasterIntId {
        /// <summary>
        /// 給与側のエンティティ
        /// </summary>
        public Pay PayEntity { get; private set; }

        /// <summary>
        /// ワード側のエンティティ
        /// </summary>
        public Jk JkEntity { get; internal set; }

        /// <summary>
        /// 給与、ワードそれぞれのマスタに対して未登録のマスタがある場合はその未登録マスタの状態を取得します。
        /// </summary>
        public JPExistState JPExistState {
            get {
                // PayEntity is checked first, so when both entities are null the state reads as
                // JkOnlyExist rather than a separate state.
                if (this.PayEntity == null)
                    return JPExistState.JkOnlyExist;
                if (this.JkEntity == null)
                    return JPExistState.PayOnlyExist;
                return JPExistState.Both;
            }
        }

        /// <summary>
        /// 未連携情報を保持している
        /// </summary>
        public Dictionary<JPIntegrationMasterType, BESyncContent> UnsyncContentDict { get; private set; }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="payEntity">給与側のエンティティ</param>
        /// <param name="jkEntity">ワード側のエンティティ</param>
        internal BESyncInfo(Pay payEntity, Jk jkEntity) {
            this.PayEntity = payEntity;
            this.JkEntity = jkEntity;
            // Starts empty; entries are keyed by master type, so assigning the same type twice
            // replaces the earlier content.
            this.UnsyncContentDict = new Dictionary<JPIntegrationMasterType, BESyncContent>();
        }

        /// <summary>
        /// 自身のコピーを作成します。
        /// </summary>
        /// <returns>自身のコピー</returns>
        public object Clone() {
            // The entity references are shared, not cloned; only the dictionary and the
            // BESyncContent values in it are copied.
            var result = new BESyncInfo<Pay, Jk>(this.PayEntity, this.JkEntity);
            foreach (var content in this.UnsyncContentDict) {
                result.UnsyncContentDict[content.Key] = (BESyncContent)content.Value.Clone();
            }
            return result;
        }
    }
}
