// Stand-in for entities of the Pay program (TORMETO.Pay.BusinessEntity.Master / .Shain / .Rendo) that the Jk
// auto-integration controllers, the compare tool and the value copiers read and write: staff reservations
// (予約), staff images, the Jk link setting's per-master flags and their enums; the Pay masters that are kept in
// sync with Jk carry an integer id (IMasterIntId). Plain property classes with the members the code uses.
// Each enum has one spelling per meaning (PROJECT.md rule 3).
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.BaseFramework
{
    public partial interface IMasterIntId
    {
        /// <summary>ID。</summary>
        int Id { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEKaisha : IMasterIntId { }
    public partial class BEBumon : IMasterIntId { }
    public partial class BEYakushoku : IMasterIntId { }
    public partial class BEKyuyoTaikei : IMasterIntId { }

    /// <summary>マスター同期情報の対の状態。</summary>
    public enum JPPairMasterIdState
    {
        /// <summary>未設定（対の ID が 0）。</summary>
        PairIsEmpty,
        /// <summary>対がある。</summary>
        Pair,
        /// <summary>連動対象外（対の ID が -1）。</summary>
        OutOfIntegration,
    }

    public partial class BEJPMasterSync
    {
        /// <summary>対の状態（対の ID から決まります）。</summary>
        public JPPairMasterIdState JPPairMasterIdState
        {
            get
            {
                if (PairMasterId == -1)
                {
                    return JPPairMasterIdState.OutOfIntegration;
                }
                return PairMasterId == 0 ? JPPairMasterIdState.PairIsEmpty : JPPairMasterIdState.Pair;
            }
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    using TORMETO.Pay.BusinessEntity.Master;

    public partial class BEShainInformation : IMasterIntId { }

    /// <summary>社員予約の項目。</summary>
    public enum ItemType
    {
        /// <summary>部門。</summary>
        [EnumFieldText("部門")]
        Bumon = 1,
        /// <summary>役職。</summary>
        [EnumFieldText("役職")]
        Yakushoku = 2,
        /// <summary>職種。</summary>
        [EnumFieldText("職種")]
        Syokusyu = 3,
        /// <summary>給与体系。</summary>
        [EnumFieldText("給与体系")]
        KyuyoTaikei = 4,
        /// <summary>就労状況。</summary>
        [EnumFieldText("就労状況")]
        Shurojokyo = 5,
        /// <summary>休職事由。</summary>
        [EnumFieldText("休職事由")]
        KyushokuJiyu = 6,
        /// <summary>退職日。</summary>
        [EnumFieldText("退職日")]
        TaishokuDate = 7,
    }

    /// <summary>社員予約（発令日に適用される社員情報の変更）。</summary>
    [Serializable]
    public partial class BEShainReserve : BusinessEntityBase
    {
        public int Id { get; set; }
        public int ShainId { get; set; }
        public ItemType ItemType { get; set; }
        public int Content { get; set; }
        /// <summary>発令日。</summary>
        public IntDate AnnounceDay { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    /// <summary>社員画像の種類。</summary>
    public enum ShainImageType
    {
        /// <summary>顔写真。</summary>
        Face = 1,
        /// <summary>地図。</summary>
        Map = 2,
    }

    /// <summary>社会保険の加入区分。</summary>
    public enum ShahoKanyu
    {
        /// <summary>未加入。</summary>
        Mikanyu = 0,
        /// <summary>加入。</summary>
        Kanyu = 1,
        /// <summary>適用外。</summary>
        Tekiyogai = 2,
    }

    /// <summary>休職・退職の事由区分。</summary>
    public enum KyushokuJiyuKubun
    {
        /// <summary>なし。</summary>
        Nashi = 0,
        /// <summary>休職。</summary>
        RemainEmployed = 1,
        /// <summary>産前産後休業。</summary>
        Kyugyo = 2,
        /// <summary>育児休業。</summary>
        Ryoyo = 3,
        /// <summary>介護休業。</summary>
        Nyuin = 4,
        /// <summary>その他。</summary>
        Sonota = 5,
        /// <summary>被保険者の死亡。</summary>
        Hiihosha = 11,
        /// <summary>定年。</summary>
        Teinen = 12,
        /// <summary>自己都合。</summary>
        Jiiki = 13,
        /// <summary>会社都合。</summary>
        Meiwakuyouin = 14,
    }

    /// <summary>配偶者の区分。</summary>
    public enum HaigushaType
    {
        /// <summary>対象外。</summary>
        Taishogai = 0,
        /// <summary>控除対象配偶者。</summary>
        Shitsugyo = 1,
        /// <summary>配偶者特別控除の対象。</summary>
        Futan = 2,
    }

    /// <summary>扶養の性別。</summary>
    public enum FuyouSeibetsuType
    {
        /// <summary>未設定。</summary>
        Unknown = 0,
        /// <summary>男。</summary>
        Male = 1,
        /// <summary>女。</summary>
        Female = 2,
    }
}

namespace TORMETO.Pay.BusinessEntity.Rendo
{
    /// <summary>自動連動の適用時期。</summary>
    public enum AutoApplicationTimeType
    {
        /// <summary>通知書の発効日。</summary>
        AnnounceDay = 1,
        /// <summary>通知書の発効日の翌日。</summary>
        AnnounceDayPlus1 = 2,
        /// <summary>通知書の発効日と適用時期設定から計算。</summary>
        SpecifiedDate = 3,
        /// <summary>給与（賞与）計算期間の開始日。</summary>
        PayPeriodStartDay = 4,
    }

    public partial class BEJinjiRendo
    {
        /// <summary>連動の識別子。</summary>
        public Guid AutoIntegrationId { get; set; }
        public AutoIntegrationFlag AutoFlag_Comp { get; set; }
        public AutoIntegrationFlag AutoFlag_Post { get; set; }
        public AutoIntegrationFlag AutoFlag_PayItemName { get; set; }
        public AutoIntegrationFlag AutoFlag_Org { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffBasic { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffWork { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffFaceImage { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffBelong { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffAddress { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffMapImage { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffPay { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffShaho { get; set; }
        public AutoIntegrationFlag AutoFlag_StaffFamily { get; set; }
        public AutoIntegrationDirectionType AutoDirectionType_Org { get; set; }
        public AutoApplicationTimeType AutoApplicationTime_StaffWork { get; set; }
        public AutoApplicationTimeType AutoApplicationTime_Retired { get; set; }
        public AutoApplicationTimeType AutoApplicationTime_OrgPost { get; set; }
        public AutoApplicationTimeType AutoApplicationTime_PayItemName { get; set; }
        public short AutoApplicationTime_CutoffDay { get; set; }
        public short AutoApplicationTime_Day { get; set; }
        public bool AutoApplicationTime_NextMonth { get; set; }
        /// <summary>部門コードの桁数。</summary>
        public short BumonCodeKeta { get; set; }
        /// <summary>社員コードの桁数。</summary>
        public short ShainCodeKeta { get; set; }
        /// <summary>連動製品。</summary>
        public TORMETO.Pay.BusinessEntity.Master.JinjiRendoProduct RendoProduct { get; set; }
        public string CompCode { get; set; }
        public string CompName { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>人事連動の連動製品。</summary>
    public enum JinjiRendoProduct
    {
        [EnumFieldText("なし")]
        None = 0,
        [EnumFieldText("TORMETO人事")]
        Jk = 1,
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    using System.Linq;

    /// <summary>社会保険の標準報酬月額表の1行（等級と標準報酬月額）。</summary>
    [Serializable]
    public partial class BEShahoTbl
    {
        public short Tokyu { get; set; }
        public decimal Hyojun { get; set; }
    }

    /// <summary>社会保険の料率（適用開始日からの標準報酬月額表）。</summary>
    [Serializable]
    public partial class BEShakaiHokenRitsu
    {
        /// <summary>適用開始日。</summary>
        public IntDate StartDate { get; set; }
        /// <summary>給与の健康保険（介護）の標準報酬月額表。</summary>
        public List<BEShahoTbl> KyuyoKenpoKaigoTable { get; set; } = new List<BEShahoTbl>();
        /// <summary>給与の厚生年金の標準報酬月額表。</summary>
        public List<BEShahoTbl> KyuyoKoseiNenkinTable { get; set; } = new List<BEShahoTbl>();
    }

    public partial class BEShakaiHoken
    {
        /// <summary>料率の履歴。</summary>
        public List<BEShakaiHokenRitsu> ShakaiHokenRitsuList { get; set; } = new List<BEShakaiHokenRitsu>();

        /// <summary>基準日に適用される料率（適用開始日が基準日以前で最も新しいもの）。ないときは null。</summary>
        public BEShakaiHokenRitsu FindShakaiHokenRitsu(IntDate kijunbi)
        {
            return ShakaiHokenRitsuList.Where(ritsu => ritsu.StartDate <= kijunbi).OrderByDescending(ritsu => ritsu.StartDate).FirstOrDefault();
        }
    }
}
