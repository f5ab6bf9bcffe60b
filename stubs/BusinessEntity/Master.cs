// Stand-in for entities of TORMETO.Pay.BusinessEntity.Master (the Pay program's company and payment-date masters):
// plain property classes with the members that src reads and writes.
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>給与・賞与区分。</summary>
    public enum KyuSho
    {
        Kyuyo = 1,
        Shoyo = 2,
    }

    /// <summary>前年・当年区分。</summary>
    public enum ZennenTonen
    {
        Zennen = 0,
        Tonen = 1,
    }

    /// <summary>会社。</summary>
    [Serializable]
    public partial class BEKaisha : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public short Nendo { get; set; }
        public bool Kyuyo13Kai { get; set; }
        /// <summary>一時払い1～5回目を使用するか。</summary>
        public bool[] IchijiShiyoKubun { get; set; } = new bool[5];
    }

    /// <summary>支給日の給与（1～18回目）または賞与（1～6回目）の1回分。</summary>
    [Serializable]
    public partial class BESikyubiKyuyo
    {
        public IntDate Sikyubi { get; set; }
        public short Gatsubun { get; set; }
    }

    /// <summary>支給日。</summary>
    [Serializable]
    public partial class BESikyubi : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public List<BESikyubiKyuyo> Kyuyo { get; set; } = NewRounds(18);

        /// <summary>給与の支給回（1始まり）の支給日を取得します。</summary>
        public BESikyubiKyuyo GetKyuyo(int kaisu) => Kyuyo[kaisu - 1];

        private static List<BESikyubiKyuyo> NewRounds(int count)
        {
            var list = new List<BESikyubiKyuyo>();
            for (int i = 0; i < count; i++)
            {
                list.Add(new BESikyubiKyuyo());
            }
            return list;
        }
    }
}
