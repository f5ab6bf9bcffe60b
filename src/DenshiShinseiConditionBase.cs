using System;
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools {
    /// <summary>電子申請印刷条件のベースクラス</summary>
    public class DenshiShinseiConditionBase {
        /// <summary>FD番号</summary>
        public Int16 FdNum { get; set; }
        /// <summary>提出モード (クライアントプロキシアセンブリを跨ぐため、ClientProxy の BEパラメータ内では使わない)</summary>
        public DenshiShinsei.TeishutsuModes TeishutuMode { get; set; }
        /// <summary>会社情報</summary>
        public BEKaisha Kaisha { get; set; }
        /// <summary>社会保険情報</summary>
        public BEShakaiHoken ShakaiHoken { get; set; }
        /// <summary>電子申請印刷用 KEY：個人ID、VALUE:マイナンバー（復号済み）</summary>
        public Dictionary<int, string> MyNumberDict { get; set; }
        /// <summary>電子申請印刷用 70歳以上被用者の社員IDリスト</summary>
        public List<int> Age70HiyoShaShainIdList { get; set; }
        /// <summary>電子申請印刷用 固有項目リスト</summary>
        public List<BEShahoFdKoyukoumoku> ShahoFdKoyuKoumokuList { get; set; }
        /// <summary>電子申請用チェックデータモード</summary>
        public ShahoDenshiShinseiCheckDataMode DenshiShinseiCheckDataMode { get; set; }
    }

    /// <summary>電子申請資格取得印刷条件</summary>
    public class DenshiShinseiShikakuShutokuCondition : DenshiShinseiConditionBase {
        /// <summary>資格取得社員リスト</summary>
        public List<BEShikakuShutokuShain> ShikakuShutokuShainList { get; set; }
    }

    /// <summary>電子申請資格喪失印刷条件</summary>
    public class DenshiShinseiShikakuSoshitsuCondition : DenshiShinseiConditionBase {
        /// <summary>資格喪失社員リスト</summary>
        public List<BEShikakuSoshitsuShain> ShikakuSoshitsuShain { get; set; }
    }
}
