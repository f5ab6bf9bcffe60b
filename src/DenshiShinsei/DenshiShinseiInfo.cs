using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請で送信する会社の情報と、手続ごとの送信データです。
    /// </summary>
    public class DenshiShinseiInfo
    {
        /// <summary>
        /// Holds at most one entry per SendItemType; SetData with the same type replaces the
        /// earlier entry.
        /// </summary>
        private readonly Dictionary<SendItemType, DenshiShinseiData> m_DataDict = new Dictionary<SendItemType, DenshiShinseiData>();

        /// <summary>
        /// 送信先
        /// </summary>
        public DenshiShinseiSendType DenshiShinseiSendType { get; set; }

        /// <summary>
        /// 会社情報
        /// </summary>
        public BEKaisha Kaisha { get; set; }

        /// <summary>
        /// 社会保険情報
        /// </summary>
        public BEShakaiHoken ShakaiHoken { get; set; }

        /// <summary>
        /// 雇用保険情報
        /// </summary>
        public BEKoyoHoken KoyoHoken { get; set; }

        /// <summary>
        /// 70歳到達届の送信データ
        /// </summary>
        public DenshiShinseiData Shaho70TotatsuData
        {
            get { return GetData(SendItemType.Shaho70TotatsuTodoke); }
        }

        /// <summary>
        /// 手続の送信データ（電子申請の CSV ファイルの組み立ての結果）を設定します。
        /// </summary>
        public void SetData(DenshiShinseiData data)
        {
            // The key comes from the data itself, so data must be non-null and its SendItemType
            // already set.
            m_DataDict[data.SendItemType] = data;
        }

        /// <summary>
        /// 手続の送信データを取得します。データのない手続は件数0のデータです。
        /// </summary>
        public DenshiShinseiData GetData(SendItemType sendItemType)
        {
            DenshiShinseiData data;
            if (!m_DataDict.TryGetValue(sendItemType, out data))
            {
                // An absent type gets a fresh object with DataCount 0 that is not stored, so
                // changes made to it are lost. Callers never receive null.
                data = DenshiShinseiData.CreateEmpty(sendItemType);
            }
            return data;
        }
    }

    /// <summary>
    /// 電子申請で送信する届出のデータ（送信画面が使う分）。
    /// </summary>
    public partial class DenshiShinseiData
    {
        /// <summary>
        /// 70歳到達届の社員ごとの情報
        /// </summary>
        public List<BEDenshiShinseiApplyTurn70ShainCondition> Turn70SendConditionList { get; set; } = new List<BEDenshiShinseiApplyTurn70ShainCondition>();

        /// <summary>
        /// 労働保険の申告書の設定
        /// </summary>
        public BEKisoChinginShinkokushoSetting KisoChinginShinkokushoSetting { get; set; }

        /// <summary>
        /// データのない手続のデータを作成します。
        /// </summary>
        internal static DenshiShinseiData CreateEmpty(SendItemType sendItemType)
        {
            return new DenshiShinseiData(sendItemType, 0);
        }
    }
}
