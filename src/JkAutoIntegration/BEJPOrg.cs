/*
 * Represents one organisation in a tree where each node points to its parent by ParentOldId;
 * RootOldId (0) and the -1 defaults both end the upward walk, because it only continues while the
 * parent id is above 0. GetCode climbs that chain through a dictionary keyed by OldId and joins
 * the codes of levels 1 up to this node's Level with hyphens, each padded to a fixed width.
 * Through IEntityId the entity reports OldId as its Id.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
using System.Collections.Generic;
using System.Text;
using System;
using System.Xml.Serialization;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPOrg : BusinessEntityBase, IAutoIntegrationEntity, IMasterIntId, IEntityId, IMasterCode
    {
        public Int32 Id { get; set; }
        public Int32 OldId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Kana { get; set; }
        public string NameForReport { get; set; }
        public Int32 OrgHistoryId { get; set; }
        public Int32 PayItemNameId { get; set; }
        public Int16 Level { get; set; }
        public Int32 ParentOldId { get; set; }
        public Int32 ParentId { get; set; }
        public Int32 OutputOrder { get; set; }
        public DateTime UpdateTime { get; set; }
        public Int16 AccessLimitType { get; set; }
        public Int32 TempId { get; set; }
        public Int32 ParentTempId { get; set; }
        public string JPMasterSyncId { get; set; }
        
        [XmlIgnore]
        public string FullCode { get; set; }


        public const Int32 RootOldId = 0;

        /// <summary>
        /// Reading Id through IEntityId yields OldId, not the public Id property; assignments
        /// through the interface are dropped.
        /// </summary>
        Int32 IEntityId.Id
        {
            get
            {
                return this.OldId;
            }
            set 
            {
            }
        }

        public BEJPOrg()
        {
            this.ParentId = -1;
            this.ParentOldId = -1;
            this.TempId = -1;
            this.ParentTempId = -1;
        }



        /// <summary>
        /// allJPOrgDic must hold every ancestor keyed by OldId, or TormetoArgumentException is
        /// thrown; two nodes in the chain with the same Level make Dictionary.Add throw. Example
        /// with codeLimit 2: a Level 2 org coded "12" whose parent (Level 1, ParentOldId 0) is
        /// coded "5" gives "5" padded to two characters, then "-", then "12" unchanged.
        /// </summary>
        public string GetCode(Dictionary<Int32, BEJPOrg> allJPOrgDic, Int16 codeLimit)
        {

            //戻り値
            StringBuilder result = new StringBuilder();

            //各階層を格納するディクショナリ
            Dictionary<short, BEJPOrg> level = new Dictionary<short, BEJPOrg>();

            if (this == null)
            {
                return string.Empty;
            }
            level.Add(this.Level, this);
            int parentId = this.ParentOldId;
            //最上層の部門になるまで
            while (RootOldId < parentId)
            {
                BEJPOrg parentOrg;
                //親を取得
                if (allJPOrgDic.TryGetValue(parentId, out parentOrg))
                {
                    //上の階層に格納
                    level.Add(parentOrg.Level, parentOrg);

                    //さらに親を検索
                    parentId = parentOrg.ParentOldId;
                }
                else
                {
                    //親部門が存在しない場合は例外処理
                    throw new TormetoArgumentException("指定されたallBumonがすべての部門ではない可能性があります。");
                }

            }

            BEJPOrg JPOrg = null;
            //第一階層目から指定された階層までを取得
            for (short pLevel = 1; pLevel <= this.Level; pLevel++)
            {
                // A level missing from the chain, such as level 2 when a Level 3 node's parent
                // sits at level 1, is filled by the else branch with codeLimit spaces.
                if (level.TryGetValue(pLevel, out JPOrg))
                {
                    string tmp = JPOrg.Code;
                    if (tmp.Length != codeLimit)
                    {
                        //規定桁数に満たない場合はスペースで埋める
                        tmp = StringTool.PadRightByElements(tmp, codeLimit);
                    }
                    result.Append(tmp);
                }
                else
                {
                    //スペース文字で満たす
                    result.Append(StringTool.PadRightSpace(string.Empty, codeLimit));
                }

                if (pLevel != this.Level)
                {
                    //コードの間にハイフンを挿入
                    result.Append("-");
                }
            }

            return result.ToString();

        }
    }
}
