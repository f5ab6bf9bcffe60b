/*
 * Holds the options for one social-insurance check run: boolean switches, the target month and
 * company, and a list of per-employee conditions. A new instance includes Sakanobori targets and
 * runs in next-value reflection mode. It starts with an empty per-employee list, every other
 * switch false, and TsukiCode and Kaisha null.
 */
using TORMETO.Pay.BusinessEntity.Master;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社保チェック条件
    /// </summary>
    public class PayShahoCheckCondition
    {
        /// <summary>
        /// 社保対象をチェックするかどうか
        /// </summary>
        public bool IsCheckShahoTaisho { get; set; }

        /// <summary>
        /// サカノボリ対象を含むかどうか（サカノボリは個人単位で実施するため、個人のみチェックする場合はfalseを指定すること）
        /// </summary>
        public bool ContainsSakanobori { get; set; }

        /// <summary>
        /// 社保チェック画面を表示するかどうか
        /// </summary>
        public bool IsShowConditionForm { get; set; }

        /// <summary>
        /// 次回値反映モードで動作するかどうか
        /// </summary>
        public bool IsRefrectJikaiHyojunHoshu { get; set; }

        /// <summary>
        /// 「情報一括入力におけるスタッフ所属変更」プロセスを実施するかどうか
        /// </summary>
        public bool IsBatchModifyJkStaffAsync { get; set; }

        // チェック対象月
        public short? TsukiCode { get; set; }

        // 社保チェックを実施する会社
        public BEKaisha Kaisha { get; set; }

        // 社員別の社保チェック条件
        public List<PayShahoCheckByShainCondition> ShahoCheckConditionByShains { get; set; }

        /// <summary>
        /// 待機ダイアログを表示するかどうか
        /// </summary>
        public bool IsShowWaitDialog { get; set; }

        public PayShahoCheckCondition()
        {
            ContainsSakanobori = true;
            IsRefrectJikaiHyojunHoshu = true;
            IsBatchModifyJkStaffAsync = false;

            // The list starts empty rather than null, so callers can add
            // PayShahoCheckByShainCondition entries or loop over it straight away.
            ShahoCheckConditionByShains = new List<PayShahoCheckByShainCondition>();
        }
    }
}
