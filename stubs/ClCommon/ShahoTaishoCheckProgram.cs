// Stand-in for program P340 of the Pay program (the social-insurance target check screen, 社会保険対象者チェック) and its
// kick contract in TORMETO.Pay.ClCommon (P340KickCondition / P340KickSeparateTsukiCodeCondition that a caller starts it
// with, P340KickDeleteShainShahoCheckRirekiResult and P340KickEndResult that it sends back). A plain stand-in, started
// by the launcher (stubs/BaseFramework/ClientLauncher.cs): it reads the staff and the findings of the Pay server stand-in
// (CPShahoTaishoCheckInfo: age-based insurance changes, the next standard pay that has come due), does what the person
// at the screen would do (sets the care-insurance flag the findings name, records the check history of each staff with
// findings, erases the history of staff with none), sends the NotifyUpdate messages to the program that kicked it, and
// ends when that program tells it the results were taken in (UpdateMultipleClients).
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClCommon
{
    /// <summary>P340（社会保険対象者チェック）の起動条件。</summary>
    [Serializable]
    public abstract partial class P340KickConditionBase
    {
        protected P340KickConditionBase(string sourceProgramCaption, bool isShowConditionForm, bool isCancelByError, KyuSho kyuSho)
        {
            IsShowConditionForm = isShowConditionForm;
            IsCancelByError = isCancelByError;
            KyuSho = kyuSho;
        }

        /// <summary>条件画面を表示するか。</summary>
        public bool IsShowConditionForm { get; }
        /// <summary>エラーがあれば起動元の処理を取りやめさせるか。</summary>
        public bool IsCancelByError { get; }
        public KyuSho KyuSho { get; }

        /// <summary>チェックする社員と支給回（支給日の指定があればその支給日）。</summary>
        internal abstract List<(int ShainId, short TsukiCode, IntDate? Sikyubi)> GetTargets();
    }

    /// <summary>全員が同じ支給回の起動条件。</summary>
    [Serializable]
    public partial class P340KickCondition : P340KickConditionBase
    {
        public P340KickCondition(string sourceProgramCaption, bool isShowConditionForm, bool isCancelByError, KyuSho kyuSho, short tsukiCode, List<int> shainIdList)
            : base(sourceProgramCaption, isShowConditionForm, isCancelByError, kyuSho)
        {
            TsukiCode = tsukiCode;
            ShainIdList = shainIdList;
        }

        public short TsukiCode { get; }
        public List<int> ShainIdList { get; }

        internal override List<(int ShainId, short TsukiCode, IntDate? Sikyubi)> GetTargets()
        {
            return ShainIdList.ConvertAll(id => (id, TsukiCode, (IntDate?)null));
        }
    }

    /// <summary>社員ごとに支給回の異なる起動条件。</summary>
    [Serializable]
    public partial class P340KickSeparateTsukiCodeCondition : P340KickConditionBase
    {
        public P340KickSeparateTsukiCodeCondition(string sourceProgramCaption, bool isShowConditionForm, bool isCancelByError, KyuSho kyuSho,
            List<P340KickSeparateTsukiCodeByShainCondition> byShainConditions)
            : base(sourceProgramCaption, isShowConditionForm, isCancelByError, kyuSho)
        {
            ByShainConditions = byShainConditions;
        }

        public List<P340KickSeparateTsukiCodeByShainCondition> ByShainConditions { get; }

        internal override List<(int ShainId, short TsukiCode, IntDate? Sikyubi)> GetTargets()
        {
            return ByShainConditions.ConvertAll(c => (c.ShainId, c.TsukiCode, c.Sikyubi));
        }
    }

    /// <summary>社員ごとの支給回。</summary>
    [Serializable]
    public partial class P340KickSeparateTsukiCodeByShainCondition
    {
        public P340KickSeparateTsukiCodeByShainCondition(int shainId, short tsukiCode, IntDate? sikyubi)
        {
            ShainId = shainId;
            TsukiCode = tsukiCode;
            Sikyubi = sikyubi;
        }

        public int ShainId { get; }
        public short TsukiCode { get; }
        public IntDate? Sikyubi { get; }
    }

    /// <summary>P340 の終了の通知。</summary>
    [Serializable]
    public partial class P340KickEndResult
    {
        /// <summary>エラーがあったため起動元の処理を取りやめるか。</summary>
        public bool IsCancelByError { get; set; }
        /// <summary>次回も条件画面を表示するか。</summary>
        public bool IsShowConditionForm { get; set; }
    }

    /// <summary>P340 が社員のチェック履歴を削除した通知。</summary>
    [Serializable]
    public partial class P340KickDeleteShainShahoCheckRirekiResult
    {
        public HashSet<BEShainShahoCheckRireki.Key> DeletedShainShahoCheckRirekiKeys { get; set; } = new HashSet<BEShainShahoCheckRireki.Key>();
    }

    /// <summary>P340（社会保険対象者チェック）のスタンドイン。</summary>
    internal sealed class ShahoTaishoCheckProgram : LaunchedClient
    {
        private readonly P340KickConditionBase m_Condition;

        public ShahoTaishoCheckProgram(ClientProcessInfo caller, object kickParameter)
            : base("P340", caller)
        {
            m_Condition = (P340KickConditionBase)kickParameter;
        }

        protected override void Run()
        {
            var shainTable = PayServer.Table<BEShainInformation>();
            var rirekiTable = PayServer.Table<BEShainShahoCheckRireki>();
            var condition = new BEShahoTaishoCheckInfoCondition { KyuSho = m_Condition.KyuSho };
            foreach (var target in m_Condition.GetTargets())
            {
                var shain = shainTable.Get(target.ShainId);
                if (shain != null)
                {
                    condition.ShahoTaishoCheckInfoByShainConditions.Add(new BEShahoTaishoCheckInfoByShainCondition
                    {
                        TsukiCode = target.TsukiCode,
                        Sikyubi = target.Sikyubi,
                        ShainInformation = shain,
                    });
                }
            }
            var infos = CPShahoTaishoCheckInfoFactory.Create().Find(Caller.CallerId, condition).Target;

            var deleted = new P340KickDeleteShainShahoCheckRirekiResult();
            var reflects = new List<BEShainShahoCheckReflect>();
            foreach (var c in condition.ShahoTaishoCheckInfoByShainConditions)
            {
                var shain = c.ShainInformation;
                var shainInfos = infos.Where(info => info.ShainId == shain.Shain.Id).ToList();
                var old = rirekiTable.Find(r => r.ShainId == shain.Shain.Id && r.KyuSho == condition.KyuSho && r.TsukiCode == c.TsukiCode);
                old.ForEach(r => rirekiTable.Erase(r.Id));
                if (shainInfos.Count == 0)
                {
                    old.ForEach(r => deleted.DeletedShainShahoCheckRirekiKeys.Add(new BEShainShahoCheckRireki.Key(r)));
                    continue;
                }
                var kaigo = shainInfos.Where(info => info.KaigoHokenTaisho != null).Select(info => info.KaigoHokenTaisho.Value).ToList();
                if (kaigo.Count > 0)
                {
                    shain.ShainShaho.KaigoHokenTaisho = kaigo.Last();
                    shainTable.Modify(shain, out shain);
                }
                var rireki = rirekiTable.Create(new BEShainShahoCheckRireki
                {
                    ShainId = shain.Shain.Id,
                    KyuSho = condition.KyuSho,
                    TsukiCode = c.TsukiCode,
                    CheckNaiyo = CPShahoTaishoCheckInfo.JoinNaiyo(shainInfos),
                });
                reflects.Add(new BEShainShahoCheckReflect
                {
                    Shain = shain.Shain,
                    ShainShaho = shain.ShainShaho,
                    ShainKoyo = shain.ShainKoyo,
                    ShainShahoCheckRireki = rireki,
                });
            }

            if (deleted.DeletedShainShahoCheckRirekiKeys.Count > 0)
            {
                Notify(deleted);
            }
            if (reflects.Count > 0)
            {
                Notify(reflects);
            }
            Notify(new P340KickEndResult
            {
                IsCancelByError = m_Condition.IsCancelByError && infos.Any(info => info.IsError),
                IsShowConditionForm = m_Condition.IsShowConditionForm,
            });
        }

        /// <summary>起動元が結果を受け取ったので、画面を閉じます。</summary>
        protected override void OnUpdated(object state)
        {
            Exit();
        }
    }
}
