/*
 * Gathers difference results for five master kinds: companies, departments, pay systems, positions
 * and staff. Each kind is a list of pay/Jk pairs that starts empty. Clone copies every list by
 * cloning each element, and SelectManyUnsyncContent flattens the unsynced contents of all pairs
 * into one sequence.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 台帳区分も内包し、扱いやすくしたクラス
    /// </summary>
    public class SyncInfoContainer : ICloneable
    {
        /// <summary>
        /// 会社情報差分Listを取得/設定します。
        /// </summary>
        /// <value>会社情報差分List</value>
        public List<BESyncInfo<BEKaisha, BEJPComp>> KaishaEntityList { get; set; } = new List<BESyncInfo<BEKaisha, BEJPComp>>();

        /// <summary>
        /// 部門情報差分Listを取得/設定します。
        /// </summary>
        /// <value>部門情報差分List</value>
        public List<BESyncInfo<BEBumon, BEJPOrg>> BumonEntityList { get; set; } = new List<BESyncInfo<BEBumon, BEJPOrg>>();

        /// <summary>
        /// 給与体系情報差分Listを取得/設定します。
        /// </summary>
        /// <value>給与体系情報差分List</value>
        public List<BESyncInfo<BEKyuyoTaikei, BEPayItemName>> KyuyoTaikeiEntityList { get; set; } = new List<BESyncInfo<BEKyuyoTaikei, BEPayItemName>>();

        /// <summary>
        /// 役職体系情報差分Listを取得/設定します。
        /// </summary>
        public List<BESyncInfo<BEYakushoku, BEMasterData>> YakushokuEntityList { get; set; } = new List<BESyncInfo<BEYakushoku, BEMasterData>>();

        /// <summary>
        /// 社員情報差分Listを取得/設定します。
        /// </summary>
        /// <value>社員情報差分List</value>
        public List<BESyncInfo<BEShainInformation, BEJPStaff>> ShainInfoEntityList { get; set; } = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();

        /// <summary>
        /// Each list is rebuilt from element clones, so the copy can be edited without touching
        /// this container. The setters accept null, but ConvertAll is called on each list directly,
        /// so every list must be non-null here.
        /// </summary>
        public object Clone()
        {
            return new SyncInfoContainer
            {
                KaishaEntityList = KaishaEntityList.ConvertAll<BESyncInfo<BEKaisha, BEJPComp>>(target => (BESyncInfo<BEKaisha, BEJPComp>)target.Clone()),
                BumonEntityList = BumonEntityList.ConvertAll<BESyncInfo<BEBumon, BEJPOrg>>(target => (BESyncInfo<BEBumon, BEJPOrg>)target.Clone()),
                KyuyoTaikeiEntityList = KyuyoTaikeiEntityList.ConvertAll<BESyncInfo<BEKyuyoTaikei, BEPayItemName>>(target => (BESyncInfo<BEKyuyoTaikei, BEPayItemName>)target.Clone()),
                YakushokuEntityList = YakushokuEntityList.ConvertAll<BESyncInfo<BEYakushoku, BEMasterData>>(target => (BESyncInfo<BEYakushoku, BEMasterData>)target.Clone()),
                ShainInfoEntityList = ShainInfoEntityList.ConvertAll<BESyncInfo<BEShainInformation, BEJPStaff>>(target => (BESyncInfo<BEShainInformation, BEJPStaff>)target.Clone()),
            };
        }

        /// <summary>
        /// Yields companies first, then departments, pay systems, positions and staff, each in list
        /// order, and within a pair in the dictionary's value order. The query is deferred, so it
        /// reads the lists as they are when the sequence is enumerated.
        /// </summary>
        public IEnumerable<BESyncContent> SelectManyUnsyncContent()
        {
            return KaishaEntityList.SelectMany(target => target.UnsyncContentDict.Values)
                 .Concat(BumonEntityList.SelectMany(target => target.UnsyncContentDict.Values))
                 .Concat(KyuyoTaikeiEntityList.SelectMany(target => target.UnsyncContentDict.Values))
                 .Concat(YakushokuEntityList.SelectMany(target => target.UnsyncContentDict.Values))
                 .Concat(ShainInfoEntityList.SelectMany(target => target.UnsyncContentDict.Values));
        }
    }
}
