// Stand-in for the social-insurance target check (社会保険対象者チェック) of the Pay program as PayShahoCheckManager and
// the P340 stand-in reach it: the entities of TORMETO.Pay.BusinessEntity.Shain (check conditions, findings, the check
// history and its key, the next standard pay of the staff's social insurance, the approval of a payment round), the Pay
// server's CPShahoTaishoCheckInfo (the pre-checks and the findings, computed from the staff the caller passes: the
// payment date of the round, the age-based changes of the insurances and the next standard pay that has come due) and
// CPShainInformation.BatchReflectJikaiHyojunHoshu (the next standard pay written into the stored staff), and
// GetsujiAssistTool.NeedReflectJikaiHyojunHoshu of TORMETO.Pay.CalcTools.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.CalcTools;

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BESikyubi
    {
        /// <summary>給与の支給回（1～18回目）ごとの承認済み。</summary>
        public bool[] KyuyoShonin { get; set; } = new bool[18];
        /// <summary>賞与の支給回（1～6回目）ごとの承認済み。</summary>
        public bool[] ShoyoShonin { get; set; } = new bool[6];

        /// <summary>支給回が承認済みかどうか。</summary>
        public bool GetShonin(KyuSho kyuSho, short tsukiCode) => (kyuSho == KyuSho.Kyuyo ? KyuyoShonin : ShoyoShonin)[tsukiCode - 1];
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShainKeisanzumi
    {
        /// <summary>給与の支給回ごとの社員の承認済み。</summary>
        public bool[] KyuyoShonin { get; set; } = new bool[18];
        /// <summary>賞与の支給回ごとの社員の承認済み。</summary>
        public bool[] ShoyoShonin { get; set; } = new bool[6];

        /// <summary>社員の支給回が承認済みかどうか。</summary>
        public bool GetShonin(KyuSho kyuSho, short tsukiCode) => (kyuSho == KyuSho.Kyuyo ? KyuyoShonin : ShoyoShonin)[tsukiCode - 1];
    }

    public partial class BEShainShaho
    {
        /// <summary>社員ID。</summary>
        public int ShainId { get; set; }
        /// <summary>次回の健康保険の標準報酬月額。</summary>
        public decimal JikaiKenkoHokenHyojunHoshu { get; set; }
        /// <summary>次回の厚生年金の標準報酬月額。</summary>
        public decimal JikaiKoseiNenkinHyojunHoshu { get; set; }
        /// <summary>次回の標準報酬月額を適用する年月（yyyymm、0 は次回なし）。</summary>
        public int JikaiTekiyoNengetsu { get; set; }
    }

    public partial class BEShainShahoCheckRireki
    {
        public int Id { get; set; }
        public int ShainId { get; set; }
        public KyuSho KyuSho { get; set; }
        public short TsukiCode { get; set; }
        /// <summary>チェックの内容。</summary>
        public string CheckNaiyo { get; set; }

        public partial class Key : IEquatable<Key>
        {
            public Key(BEShainShahoCheckRireki rireki)
            {
                ShainId = rireki.ShainId;
                KyuSho = rireki.KyuSho;
                TsukiCode = rireki.TsukiCode;
            }

            public int ShainId { get; }
            public KyuSho KyuSho { get; }
            public short TsukiCode { get; }

            public bool Equals(Key other) => other != null && other.ShainId == ShainId && other.KyuSho == KyuSho && other.TsukiCode == TsukiCode;

            public override bool Equals(object obj) => Equals(obj as Key);

            public override int GetHashCode() => ShainId * 397 ^ (int)KyuSho * 31 ^ TsukiCode;
        }
    }

    public partial class BEShainShahoCheckReflect
    {
        public BEShain Shain { get; set; }
        public BEShainShaho ShainShaho { get; set; }
        public BEShainKoyo ShainKoyo { get; set; }
        /// <summary>チェックで記録した履歴（削除されたら null）。</summary>
        public BEShainShahoCheckRireki ShainShahoCheckRireki { get; set; }
    }

    /// <summary>社会保険対象者チェックの条件。</summary>
    [Serializable]
    public partial class BEShahoTaishoCheckInfoCondition
    {
        public KyuSho KyuSho { get; set; }
        /// <summary>雇用保険の免除をチェックするか。</summary>
        public bool NeedKoyoHokenMenjoCheck { get; set; }
        /// <summary>雇用保険の対象区分をチェックするか。</summary>
        public bool NeedKoyoTaishoKubunCheck { get; set; }
        public BEKaisha Kaisha { get; set; }
        public List<BEShahoTaishoCheckInfoByShainCondition> ShahoTaishoCheckInfoByShainConditions { get; set; } = new List<BEShahoTaishoCheckInfoByShainCondition>();
    }

    /// <summary>社会保険対象者チェックの社員ごとの条件。</summary>
    [Serializable]
    public partial class BEShahoTaishoCheckInfoByShainCondition
    {
        public short TsukiCode { get; set; }
        /// <summary>支給日（null なら社員の支給日マスターの支給日）。</summary>
        public IntDate? Sikyubi { get; set; }
        public BEShainInformation ShainInformation { get; set; }
        /// <summary>呼出元が持っている社員のチェック履歴。</summary>
        public BEShainShahoCheckRireki ShainShahoCheckRireki { get; set; }
    }

    /// <summary>社会保険対象者チェックで見つかった1件。</summary>
    [Serializable]
    public partial class BEShahoTaishoCheckInfo
    {
        public int ShainId { get; set; }
        public string Naiyo { get; set; }
        /// <summary>チェック画面では直せない（手続きが必要な）もの。</summary>
        public bool IsError { get; set; }
        /// <summary>直すときの介護保険の対象（介護保険の変わり目でなければ null）。</summary>
        public KaigoTaisho? KaigoHokenTaisho { get; set; }
    }

    /// <summary>次回の標準報酬月額を反映する社員の条件。</summary>
    [Serializable]
    public partial class BEReflectJikaiHyojunHoshuCondition
    {
        public BEReflectJikaiHyojunHoshuCondition(BEShainInformation shainInfo, short tsukiCode, IntDate sikyubiDate)
        {
            ShainInfo = shainInfo;
            TsukiCode = tsukiCode;
            SikyubiDate = sikyubiDate;
        }

        public BEShainInformation ShainInfo { get; }
        public short TsukiCode { get; }
        public IntDate SikyubiDate { get; }
    }
}

namespace TORMETO.Pay.CalcTools
{
    /// <summary>月次処理の補助。</summary>
    public static partial class GetsujiAssistTool
    {
        /// <summary>支給回の支給日に、社員の次回の標準報酬月額の適用年月が来ているかどうか。</summary>
        public static bool NeedReflectJikaiHyojunHoshu(short tsukiCode, BEShainInformation shainInformation)
        {
            var sikyubi = shainInformation.Shain.Sikyubi;
            return sikyubi != null && IsJikaiDue(shainInformation.ShainShaho, sikyubi.GetKyuyo(tsukiCode).Sikyubi);
        }

        /// <summary>支給日に次回の標準報酬月額の適用年月が来ているかどうか。</summary>
        internal static bool IsJikaiDue(BEShainShaho shaho, IntDate sikyubi)
        {
            return shaho != null && shaho.JikaiTekiyoNengetsu != 0 && sikyubi != IntDate.Empty
                && shaho.JikaiTekiyoNengetsu <= sikyubi.Value / 100;
        }
    }
}

namespace TORMETO.Pay.ClientProxy
{
    public static partial class CPShahoTaishoCheckInfoFactory
    {
        public static CPShahoTaishoCheckInfo Create() => new CPShahoTaishoCheckInfo();
    }

    /// <summary>社会保険対象者チェックのプロキシ。</summary>
    public partial class CPShahoTaishoCheckInfo
    {
        /// <summary>チェックする支給回に支給日のない社員がいればエラーです。</summary>
        public BusinessResult CheckNotSetSikyubi(string callerId, BEShahoTaishoCheckInfoCondition condition)
        {
            var result = new BusinessResult();
            var notSet = condition.ShahoTaishoCheckInfoByShainConditions.Where(c => GetSikyubi(condition.KyuSho, c) == IntDate.Empty).ToList();
            if (notSet.Count > 0)
            {
                result.SetErrorInfo(string.Empty, "支給日が設定されていない支給回があるため、社会保険対象者チェックを行えません。" + Environment.NewLine
                    + string.Join(Environment.NewLine, notSet.Select(c => string.Format("{0} {1}（{2}回目）",
                        c.ShainInformation.Shain.Code, c.ShainInformation.Shain.Name, c.TsukiCode))));
            }
            return result;
        }

        /// <summary>チェック済みでない指摘のある社員がいるかどうか（支給日のない支給回はエラー）。</summary>
        public BusinessBoolResult AnyCheck(string callerId, BEShahoTaishoCheckInfoCondition condition)
        {
            var result = new BusinessBoolResult();
            var notSet = CheckNotSetSikyubi(callerId, condition);
            if (notSet.Status != BusinessStatus.Success)
            {
                result.SetErrorInfo(notSet.ErrorCode, notSet.ErrorMessage);
                return result;
            }
            var infos = Find(callerId, condition).Target;
            result.BusinessValue = condition.ShahoTaishoCheckInfoByShainConditions.Any(c =>
            {
                var naiyo = JoinNaiyo(infos.Where(info => info.ShainId == c.ShainInformation.Shain.Id));
                var rireki = c.ShainShahoCheckRireki;
                bool checkedBefore = rireki != null && rireki.KyuSho == condition.KyuSho && rireki.TsukiCode == c.TsukiCode && rireki.CheckNaiyo == naiyo;
                return naiyo.Length > 0 && !checkedBefore;
            });
            return result;
        }

        /// <summary>社員ごとの指摘（支給回の支給日時点の年齢による加入の変わり目と、適用年月の来た次回の標準報酬月額）。</summary>
        public BusinessEntityResult<List<BEShahoTaishoCheckInfo>> Find(string callerId, BEShahoTaishoCheckInfoCondition condition)
        {
            var infos = new List<BEShahoTaishoCheckInfo>();
            foreach (var c in condition.ShahoTaishoCheckInfoByShainConditions)
            {
                var sikyubi = GetSikyubi(condition.KyuSho, c);
                var shaho = c.ShainInformation.ShainShaho;
                if (sikyubi == IntDate.Empty || shaho == null)
                {
                    continue;
                }
                Func<string, BEShahoTaishoCheckInfo> info = naiyo => new BEShahoTaishoCheckInfo { ShainId = c.ShainInformation.Shain.Id, Naiyo = naiyo };
                var monthEnd = new IntDate(sikyubi.Year, sikyubi.Month, 1).AddMonths(1).AddDays(-1);
                int age = AgeCalcEngine.Calculate(monthEnd, c.ShainInformation.Shain.Birthday, true);
                if (40 <= age && age < 65 && shaho.KaigoHokenTaisho != KaigoTaisho.Taisho)
                {
                    var kaigo = info("40歳に到達しました。介護保険の対象になります。");
                    kaigo.KaigoHokenTaisho = KaigoTaisho.Taisho;
                    infos.Add(kaigo);
                }
                if (65 <= age && shaho.KaigoHokenTaisho == KaigoTaisho.Taisho)
                {
                    var kaigo = info("65歳に到達しました。介護保険の対象外になります。");
                    kaigo.KaigoHokenTaisho = KaigoTaisho.NonTaisho;
                    infos.Add(kaigo);
                }
                if (70 <= age && shaho.KoseiNenkinKanyu == ShahoKanyu.Kanyu && shaho.KoseiNenkinSoshitsubi == IntDate.Empty)
                {
                    var soshitsu = info("70歳に到達しています。厚生年金保険の資格喪失の手続きが必要です。");
                    soshitsu.IsError = true;
                    infos.Add(soshitsu);
                }
                if (condition.KyuSho == KyuSho.Kyuyo && GetsujiAssistTool.IsJikaiDue(shaho, sikyubi))
                {
                    infos.Add(info(string.Format("次回の標準報酬月額（健保 {0:#,0}円、厚年 {1:#,0}円）の適用月です。",
                        shaho.JikaiKenkoHokenHyojunHoshu, shaho.JikaiKoseiNenkinHyojunHoshu)));
                }
            }
            return new BusinessEntityResult<List<BEShahoTaishoCheckInfo>> { Target = infos };
        }

        /// <summary>社員の指摘を1つの内容にします（チェック履歴の内容）。</summary>
        internal static string JoinNaiyo(IEnumerable<BEShahoTaishoCheckInfo> infos)
        {
            return string.Join(" ", infos.Select(info => info.Naiyo));
        }

        /// <summary>支給回の支給日：指定がなければ社員の支給日マスター（給与）のもの。</summary>
        private static IntDate GetSikyubi(KyuSho kyuSho, BEShahoTaishoCheckInfoByShainCondition c)
        {
            if (c.Sikyubi != null)
            {
                return c.Sikyubi.Value;
            }
            var sikyubi = c.ShainInformation.Shain.Sikyubi ?? PayServer.Table<BESikyubi>().Get(c.ShainInformation.Shain.SikyubiId);
            return kyuSho == KyuSho.Kyuyo && sikyubi != null ? sikyubi.GetKyuyo(c.TsukiCode).Sikyubi : IntDate.Empty;
        }
    }

    public partial class CPShainInformation
    {
        /// <summary>
        /// 社員の次回の標準報酬月額を、適用年月の来た支給日について現在の標準報酬月額にします。
        /// 反映した社員の社員社会保険を返します。社員がいなければエラーです。
        /// </summary>
        public BusinessEntityResult<List<BEShainShaho>> BatchReflectJikaiHyojunHoshu(string callerId, List<BEReflectJikaiHyojunHoshuCondition> conditions)
        {
            var result = new BusinessEntityResult<List<BEShainShaho>> { Target = new List<BEShainShaho>() };
            var table = PayServer.Table<BEShainInformation>();
            foreach (var condition in conditions)
            {
                var stored = table.Get(condition.ShainInfo.Shain.Id);
                if (stored == null)
                {
                    result.SetErrorInfo(string.Empty, string.Format("社員 {0} {1} が見つかりません。", condition.ShainInfo.Shain.Code, condition.ShainInfo.Shain.Name));
                    return result;
                }
                var shaho = stored.ShainShaho;
                if (!GetsujiAssistTool.IsJikaiDue(shaho, condition.SikyubiDate))
                {
                    continue;
                }
                shaho.KenkoHokenHyojunHoshu = shaho.JikaiKenkoHokenHyojunHoshu;
                shaho.KoseiNenkinHyojunHoshu = shaho.JikaiKoseiNenkinHyojunHoshu;
                shaho.JikaiKenkoHokenHyojunHoshu = 0;
                shaho.JikaiKoseiNenkinHyojunHoshu = 0;
                shaho.JikaiTekiyoNengetsu = 0;
                table.Modify(stored, out stored);
                stored.ShainShaho.ShainId = stored.Shain.Id;
                result.Target.Add(stored.ShainShaho);
            }
            return result;
        }
    }
}
