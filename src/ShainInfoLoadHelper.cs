/*
 * Loads a list of BEShainInformation records through its client proxy and refills the list given
 * to the constructor, supplying the steps DataLoadHelperBase drives.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using System.Xml.Serialization;
using System.IO;
using System.Linq.Expressions;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社員情報のローディングヘルパー
    /// 
    /// </summary>
    public class ShainInfoLoadHelper
        : DataLoadHelperBase<List<BEShainInformation>, BEShainInformationCondition, BusinessEntityResult<List<BEShainInformation>>>, IDataLoadHelper
    {
        /// <summary>
        /// 社員情報クライアントプロキシ
        /// </summary>
        private CPShainInformation CPShainInfo { get; set; }

        public ShainInfoLoadHelper(List<BEShainInformation> dataHolder, string callerId)
            : base(dataHolder, callerId)
        {
            CPShainInfo = CPShainInformationFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEShainInformationCondition beCondition)
        {
            // The condition goes to the proxy as given, without cloning and without any ByCache
            // setting, unlike the bank helpers.
            return CPShainInfo.BeginFind(CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEShainInformation>> EndFindCore(System.IAsyncResult asyncResult)
        {
            return CPShainInfo.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEShainInformation>> result)
        {
            // Clearing then adding keeps the caller's list instance, so anyone holding it sees
            // only the newest records.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEShainInformation>> FindCore(BEShainInformationCondition beCondition)
        {
            // Synchronous counterpart of BeginFindCore, sending the same condition unchanged.
            return CPShainInfo.Find(CallerId, beCondition);
        }
    }
}
