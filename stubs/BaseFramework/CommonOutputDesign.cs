// Stand-in for the report design catalog of the maker's framework (TORMETO.BaseFramework.ClientProxy:
// CPCommonOutputDesign and its entities) on the in-memory Pay server: each stored design is one catalog row
// (program, design type, flags, display name) with its layout text; Find lists the catalog rows of a program,
// GetDesign returns the layout stored under a name.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.BaseFramework.ClientProxy
{
    /// <summary>出力デザインの種類。</summary>
    public enum OutputDesignType
    {
        /// <summary>印刷デザイン。</summary>
        Print,
        /// <summary>ファイル出力のデザイン。</summary>
        Text,
    }

    /// <summary>出力デザインのカタログ（1件のデザインの見出し）。</summary>
    [Serializable]
    public partial class BECommonOutputDesignCatalog
    {
        public string Name { get; set; }
        public string ProgramId { get; set; }
        public OutputDesignType DesignType { get; set; }
        public int Flag1 { get; set; }
        public int Flag2 { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>出力デザイン（カタログとレイアウトテキスト）。</summary>
    [Serializable]
    public partial class BECommonOutputDesign : BECommonOutputDesignCatalog
    {
        public int Id { get; set; }
        public string DesignLayout { get; set; }
    }

    [Serializable]
    public partial class BECommonOutputDesignCondition
    {
        public string ProgramId { get; set; }
    }

    public partial class CPCommonOutputDesign
    {
        public BusinessEntityResult<List<BECommonOutputDesignCatalog>> Find(string callerId, BECommonOutputDesignCondition condition)
        {
            var designs = PayServer.Table<BECommonOutputDesign>().Find(d => condition.ProgramId == null || d.ProgramId == condition.ProgramId);
            return new BusinessEntityResult<List<BECommonOutputDesignCatalog>>
            {
                Target = designs.Select(d => new BECommonOutputDesignCatalog
                {
                    Name = d.Name,
                    ProgramId = d.ProgramId,
                    DesignType = d.DesignType,
                    Flag1 = d.Flag1,
                    Flag2 = d.Flag2,
                    DisplayName = d.DisplayName,
                }).ToList(),
            };
        }

        public BusinessEntityResult<BECommonOutputDesign> GetDesign(string callerId, string name)
        {
            var design = PayServer.Table<BECommonOutputDesign>().Find(d => d.Name == name).FirstOrDefault();
            var result = new BusinessEntityResult<BECommonOutputDesign> { Target = design };
            if (design == null)
            {
                result.Status = BusinessStatus.Error;
                result.SetErrorInfo("NotFound", "出力デザイン " + name + " が登録されていません。");
            }
            return result;
        }
    }

    public static partial class CPCommonOutputDesignFactory { public static CPCommonOutputDesign Create() => new CPCommonOutputDesign(); }
}
