using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社保チェック条件（社員別）
    /// </summary>
    public class PayShahoCheckByShainCondition
    {
        // 社保チェックを実施する給与所
        public KyuSho KyuSho { get; set; }

        // チェック対象月
        public short? TsukiCode { get; set; }

        // 支給日
        public IntDate? Sikyubi { get; set; }


        /// <summary>
        /// 社員情報内容格納用
        /// </summary>
        public BEShainInformation ShainInformation { get; set; }

        /// <summary>
        /// 社員社保チェック情報
        /// </summary>
        public BEShainShahoCheckRireki ShainShahoCheckRireki { get; set; }
    }
}
