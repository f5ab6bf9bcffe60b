/*
 * Carries the outcome of a social-insurance check back to the caller: which manager method
 * produced it, whether input may continue, and whether the condition form was shown. It also holds
 * employee check data for reference and the keys of deleted check-history records.
 */
using TORMETO.Pay.BusinessEntity.Shain;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社保チェック結果
    /// </summary>
    public class PayShahoCheckResult
    {
        /// <summary>
        /// どのメソッドが呼ばれたか
        /// </summary>
        public PayShahoCheckManagerMethodType CalledMethodType { get; private set; }

        /// <summary>
        /// 社保チェック実行後、入力を続けられるかどうか
        /// </summary>
        public bool IsContinuationInput { get; set; }

        /// <summary>
        /// 社保チェック条件を表示したかどうか
        /// </summary>
        public bool IsShowConditionForm { get; set; }

        /// <summary>
        /// （参照用の）社員社保チェック情報
        /// </summary>
        public List<BEShainShahoCheckReflect> ShainShahoCheckReflects { get; set; }

        /// <summary>
        /// 削除された社員社保チェック履歴キー
        /// </summary>
        public HashSet<BEShainShahoCheckRireki.Key> DeletedShainShahoCheckRirekiKeys { get; set; }

        /// <summary>
        /// CalledMethodType is set only here, so it stays fixed for the life of the result; input
        /// counts as continuable unless something later sets it false.
        /// </summary>
        public PayShahoCheckResult(PayShahoCheckManagerMethodType calledMethodType)
        {
            CalledMethodType = calledMethodType;
            IsContinuationInput = true;

            // Both collections start empty rather than null; the HashSet keeps each deleted key
            // once, even if added twice.
            ShainShahoCheckReflects = new List<BEShainShahoCheckReflect>();
            DeletedShainShahoCheckRirekiKeys = new HashSet<BEShainShahoCheckRireki.Key>();
        }
    }
}
