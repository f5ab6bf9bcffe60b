/*
 * Fetches employee images for a list of IDs through the CPShainImage client proxy. It sends one
 * request per block of PayTool.FindShainImageBlockCount IDs and joins the results into one list.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.Tools;
namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社員画像取得クラス
    /// </summary>
    public class PayShainImageLoader
    {
        /// <summary>
        /// 社員画像を取得する
        /// </summary>
        /// <param name="callerId">呼び出し元ID</param>
        /// <param name="shainIds">社員IDリスト</param>
        /// <returns>取得結果</returns>
        public BusinessEntityResult<List<BEShainImage>> Find(string callerId ,List< int> shainIds)
        {
            // ﾃﾞｰﾀがない場合、空のﾘｽﾄを返す
            if (shainIds.Count == 0)
            {
                // An empty ID list makes no server call and returns an empty Target.
                return new BusinessEntityResult<List<BEShainImage>>()
                {
                    Target = new List<BEShainImage>()
                };
            }

            // 戻り値作成
            var resultList = new List<BEShainImage>();

            var clientProxy = new CPShainImage();

            //指定件数ごとに分割して取得します。
            var condition = new BEShainImageCondition();
            // If the block count were 100, 250 IDs would produce three requests of 100, 100 and 50
            // IDs. One condition object is reused, and each pass replaces its ID list.
            for (int index = 0; index < shainIds.Count; index += PayTool.FindShainImageBlockCount)
            {
                // 指定したIDの写真の情報データを取得する
                condition.ShainIdCollection = shainIds.Skip(index).Take(PayTool.FindShainImageBlockCount).ToList();
                condition.ShainIdOperator = BaseFramework.WhereQueryOperator.ExactMatch;
                var findResult = clientProxy.Find(callerId, condition);
                if (findResult.Status == BaseFramework.BusinessStatus.Error)
                {
                    // The first error result is returned as it is, and images gathered from
                    // earlier blocks are dropped.
                    return findResult;
                }

                resultList.AddRange(findResult.Target);
            }
            return new BusinessEntityResult<List<BEShainImage>>()
            {
                Target = resultList
            };
        }
                
    }
}
