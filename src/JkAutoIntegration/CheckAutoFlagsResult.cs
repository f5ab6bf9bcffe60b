/*
 * Holds, for each master type, the auto-integration flag and the direction that the flag check
 * finds, alongside the common result fields from JKAutIntegrationResultBase. The constructor fills
 * both dictionaries in advance, so every JPIntegrationMasterType value starts as CanNotDownload
 * with direction None until the check overwrites it.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連動用連動フラグ取得処理結果情報格納クラスです。
    /// </summary>
    public class CheckAutoFlagsResult : JKAutIntegrationResultBase
    {
        /// <summary>
        /// マスタータイプと具体的な更新値を紐づけるディクショナリ
        /// </summary>
        public Dictionary<JPIntegrationMasterType, AutoIntegrationFlag> AutoFlagDict { get; set; }

        /// <summary>
        /// マスタータイプと、マスターに対する自動連動機能の連動元を紐づけるディクショナリ
        /// </summary>
        public Dictionary<JPIntegrationMasterType, AutoIntegrationDirectionType> DirectionDict { get; set; }

        /// <summary>
        /// インスタンスを初期化するコンストラクタ
        /// </summary>
        public CheckAutoFlagsResult()
        {
            this.AutoFlagDict = new Dictionary<JPIntegrationMasterType, AutoIntegrationFlag>();
            this.DirectionDict = new Dictionary<JPIntegrationMasterType, AutoIntegrationDirectionType>();

            // Because every enum value gets an entry, callers can read either dictionary by
            // indexer for any master type without a missing-key exception, and any master the
            // check never reaches keeps the restrictive defaults.
            foreach (JPIntegrationMasterType mType in System.Enum.GetValues(typeof(JPIntegrationMasterType)))
            {
                AutoFlagDict.Add(mType, AutoIntegrationFlag.CanNotDownload);
                DirectionDict.Add(mType, AutoIntegrationDirectionType.None);
            }
        }
    }
}
