// Stand-in for the parts of TORMETO.Pay.CalcTools and of the Pay business entities that the JINJER V3.1.91 data sync
// fragment uses when it creates a Pay staff from a Jk staff: the monthly dependant engine (dependant counts from the
// family list, the spouse kind from the family's spouse, the withholding dependant count), the spouse special deduction
// of the years before 2018 (its table by the spouse's total income), the initial staff information and its paid-leave
// working hours (from the pay day's working hours, held in minutes), and the entity members these read and write.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.CalcTools
{
    /// <summary>月次扶養計算エンジンの生成。</summary>
    public partial class GetsujiFuyouCalcEngineFactory
    {
        public static GetsujiFuyouCalcEngineFactory Instance { get; } = new GetsujiFuyouCalcEngineFactory();

        /// <summary>年度の月次扶養計算エンジンを生成します。</summary>
        public GetsujiFuyouCalcEngine Create(short nendo) => new GetsujiFuyouCalcEngine { Nendo = nendo };
    }

    public partial class GetsujiFuyouCalcEngine
    {
        /// <summary>計算する年度。</summary>
        public short Nendo { get; set; }

        /// <summary>家族の扶養区分・障害区分から、年調の扶養人数を数え直します。</summary>
        public void CalcFuyoNinzu(ref BEShainInformation shainInfo)
        {
            BEShainNencho nencho = shainInfo.ShainNencho;
            List<BEShainFuyou> fuyouList = shainInfo.ShainFuyou.Where(fuyou => fuyou.HaigushaFlg == HaigushaType.Taishogai).ToList();
            nencho.FuyouIppan = (short)fuyouList.Count(fuyou => fuyou.FuyouFlg == FuyouType.ippan);
            nencho.FuyouTokutei = (short)fuyouList.Count(fuyou => fuyou.FuyouFlg == FuyouType.tokutei);
            nencho.FuyouDokyo = (short)fuyouList.Count(fuyou => fuyou.FuyouFlg == FuyouType.dokyo);
            nencho.FuyouSonota = (short)fuyouList.Count(fuyou => fuyou.FuyouFlg == FuyouType.sonota);
            nencho.FuyouNensho = (short)fuyouList.Count(fuyou => fuyou.FuyouFlg == FuyouType.nensho);
            nencho.FuyouShogai = (short)shainInfo.ShainFuyou.Count(fuyou => fuyou.ShogaiFlg == ShogaiType.futsu);
            nencho.FuyouTokuShogai = (short)shainInfo.ShainFuyou.Count(fuyou => fuyou.ShogaiFlg == ShogaiType.tokubetsu);
            nencho.FuyouDokyoShogai = (short)shainInfo.ShainFuyou.Count(fuyou => fuyou.ShogaiFlg == ShogaiType.dokyo);
        }

        /// <summary>家族の配偶者から、年調の配偶者区分を合わせます（配偶者がいなければ対象外）。</summary>
        public void SetAdjustHaigusha(ref BEShainInformation shainInfo)
        {
            BEShainFuyou haigusha = shainInfo.ShainFuyou.FirstOrDefault(fuyou => fuyou.HaigushaFlg != HaigushaType.Taishogai);
            shainInfo.ShainNencho.HaigushaKubun = haigusha?.HaigushaFlg ?? HaigushaType.Taishogai;
        }

        /// <summary>源泉徴収税額表の扶養親族等の数（控除対象配偶者を含む）を計算します。</summary>
        public short Calculate(BEShainInformation shainInfo)
        {
            short count = CalculateIgnoreGetsujiFuyouCalcFlag(shainInfo);
            if (shainInfo.ShainNencho.HaigushaKubun == HaigushaType.Shitsugyo)
            {
                count++;
            }
            return count;
        }
    }

    /// <summary>配偶者特別控除計算エンジンの生成。</summary>
    public partial class HaigushaTokubetsuKojoCalcEngineFactory
    {
        public static HaigushaTokubetsuKojoCalcEngineFactory Instance { get; } = new HaigushaTokubetsuKojoCalcEngineFactory();

        public HaigushaTokubetsuKojoCalcEngine Create(short nendo) => new HaigushaTokubetsuKojoCalcEngine();
    }

    /// <summary>配偶者特別控除（平成29年以前）の計算。</summary>
    public partial class HaigushaTokubetsuKojoCalcEngine
    {
        // 配偶者の合計所得の上限（未満）と控除額
        private static readonly decimal[,] s_Table =
        {
            { 380001m, 0m }, { 400000m, 380000m }, { 450000m, 360000m }, { 500000m, 310000m }, { 550000m, 260000m },
            { 600000m, 210000m }, { 650000m, 160000m }, { 700000m, 110000m }, { 750000m, 60000m }, { 760000m, 30000m },
        };

        /// <summary>配偶者特別控除の対象の配偶者について、合計所得から控除額を返します。</summary>
        public decimal Calculate(HaigushaType haigushaKubun, decimal haiguGokeishotoku)
        {
            if (haigushaKubun != HaigushaType.Futan)
            {
                return 0m;
            }
            for (int i = 0; i < s_Table.GetLength(0); i++)
            {
                if (haiguGokeishotoku < s_Table[i, 0])
                {
                    return s_Table[i, 1];
                }
            }
            return 0m;
        }
    }

    /// <summary>社員作成の補助。</summary>
    public static partial class PayShainCreateTool
    {
        /// <summary>新規社員の初期社員情報を作成します。</summary>
        public static BEShainInformation CreateInitialShainInformation(BEMasterInformation masterInfo)
        {
            return new BEShainInformation
            {
                Shain = new BEShain(),
                ShainNencho = new BEShainNencho { FuyouCalc = true, GetsujiFuyouCalc = true },
                ShainNenchoMeisai = new BEShainNenchoMeisai(),
                Yukyu = new BEShainYukyu(),
            };
        }

        /// <summary>支給日の所定労働時間を、有給の所定労働時間（分）にします。</summary>
        public static void SetYukyuShoteiRodoJikan(BEShainInformation shainInfo, BESikyubi sikyubi, JikanShinsuMode jikanShinsu)
        {
            if (shainInfo.Yukyu == null)
            {
                shainInfo.Yukyu = new BEShainYukyu();
            }
            shainInfo.Yukyu.ShoteiRodoJikan = sikyubi == null ? 0m : PayTimeConverter.ConvertToUnit60Value(jikanShinsu, sikyubi.ShoteiRodoJikan);
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShainNencho
    {
        /// <summary>配偶者区分。</summary>
        public HaigushaType HaigushaKubun { get; set; }
        /// <summary>配偶者の合計所得。</summary>
        public decimal HaiguGokeishotoku { get; set; }
        /// <summary>配偶者特別控除額。</summary>
        public decimal HaiguTokubetsuKojo { get; set; }
        /// <summary>月次扶養計算をするか。</summary>
        public bool GetsujiFuyouCalc { get; set; }
        /// <summary>扶養控除等申告書の配偶者の有無。</summary>
        public bool HaigushaForFuyouShinkoku { get; set; }
    }

    public partial class BEShain
    {
        /// <summary>月次の扶養人数。</summary>
        public short GetsujiFuyou { get; set; }
    }

    public partial class BEShainYukyu
    {
        /// <summary>有給の所定労働時間（分）。</summary>
        public decimal ShoteiRodoJikan { get; set; }
    }

    public partial class BEShainFuyou
    {
        /// <summary>家族に配偶者がいるか。</summary>
        public static bool HasHaigusha(List<BEShainFuyou> fuyouList) => fuyouList.Any(fuyou => fuyou.HaigushaFlg != HaigushaType.Taishogai);
    }

    public partial class BEShainInformation
    {
        /// <summary>配偶者の有無が変わったときは新しい有無を、変わらないときは今の申告の値を返します。</summary>
        public static bool GetNewHaigushaForFuyouShinkoku(bool hadHaigusha, bool hasHaigusha, bool current) => hadHaigusha == hasHaigusha ? current : hasHaigusha;
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BETaikeiKihon
    {
        /// <summary>基本の支給日ID。</summary>
        public int KihonSikyubiId { get; set; }
    }

    public partial class BEKaisha
    {
        /// <summary>時間項目の進数。</summary>
        public JikanShinsuMode JikanShinsu { get; set; }
    }

    public partial class BESikyubi
    {
        /// <summary>所定労働時間（会社の時間の進数の DB 値）。</summary>
        public decimal ShoteiRodoJikan { get; set; }
    }
}
