/*
 * Sorts master-sync records into four categories, each kept twice: once plainly and once for
 * records set aside by bumon security. It also carries the outcome of one application check and of
 * a paired pay and Jk import call. CompareSyncData holds the eight category lists, and its two
 * read-only properties merge them in a fixed order. BIPayJkAutoIntegrationResult takes its error
 * from the pay result first and from the Jk result only if the pay side has none.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.ApplicationIntegration;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class CompareSyncData
    {
        /// <summary>
        /// Merges only the four lists that are not split out by bumon security, in the order out of
        /// integration, pair empty, connect error, difference. Each read builds a new list, so
        /// adding to the returned list leaves the source lists unchanged.
        /// </summary>
        public List<BEJPMasterSync> AllMasterSyncList
        {
            get
            {
                return OutOfIntegrationList
                    .Concat(PairIsEmptyList)
                    .Concat(ConnectErrorList)
                    .Concat(DifferenceSyncList)
                    .ToList();
            }
        }

        /// <summary>
        /// Same merge as above, but each plain category is followed at once by its bumon-security
        /// counterpart. With 2 out-of-integration records, 1 excluded one and nothing else, the
        /// result holds those 3 records in that order.
        /// </summary>
        public List<BEJPMasterSync> AllMasterSyncWithExcludedByBumonSecurityList
        {
            get
            {
                return OutOfIntegrationList
                    .Concat(OutOfIntegrationByBumonSecurityList)
                    .Concat(PairIsEmptyList)
                    .Concat(PairIsEmptyByBumonSecurityList)
                    .Concat(ConnectErrorList)
                    .Concat(ConnectErrorByBumonSecurityList)
                    .Concat(DifferenceSyncList)
                    .Concat(DifferenceSyncByBumonSecurityList)
                    .ToList();
            }
        }

        /// <summary>
        /// Every list starts empty so both merged properties work on a new instance; setting one to
        /// null would make Concat throw.
        /// </summary>
        public List<BEJPMasterSync> OutOfIntegrationList { get; set; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> OutOfIntegrationByBumonSecurityList { get; set; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> PairIsEmptyList { get; set; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> PairIsEmptyByBumonSecurityList { get; set; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> ConnectErrorList { get; set; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> ConnectErrorByBumonSecurityList { get; set; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> DifferenceSyncList { get; set; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> DifferenceSyncByBumonSecurityList { get; set; } = new List<BEJPMasterSync>();
    }

    /// <summary>
    /// 総合の連携に関係するアプリケーションにアクセスした戻り値を格納するクラス
    /// </summary>
    public class IntegratedApplicationValidateResult : BusinessResult
    {
        /// <summary>
        /// 連携アプリケーションがインストールされているか
        /// </summary>
        public bool JkInstalled { get; set; }

        /// <summary>
        /// 必要なバージョンかを判定
        /// </summary>
        public bool IsRequiredVersionLater { get; set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public IntegratedApplicationValidateResult() : base()
        {
            // Both flags start true, so a result counts as installed and recent enough unless a
            // check sets them false.
            this.JkInstalled = true;
            this.IsRequiredVersionLater = true;
        }
    }

    /// <summary>
    /// 給与・賞与⇔総合の自動連携取込処理の呼び出し結果
    /// </summary>
    /// <typeparam name="Pay">呼び出された給与・賞与の自動連携取込処理の戻り値</typeparam>
    /// <typeparam name="Jk">呼び出された総合の自動連携取込処理の戻り値</typeparam>
    public class BIPayJkAutoIntegrationResult<Pay, Jk> : BusinessResult where Pay : BusinessResult where Jk : BusinessResult
    {
        /// <summary>
        /// 呼び出された給与・賞与の自動連携取込処理の戻り値プロパティ
        /// </summary>
        public Pay PayResult { get; private set; }

        /// <summary>
        /// 呼び出された総合の自動連携取込処理の戻り値プロパティ
        /// </summary>
        public Jk JkResult { get; private set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="payResult">給与賞与の自動連携取込処理結果</param>
        /// <param name="jkResult">総合の自動連携取込処理結果</param>
        public BIPayJkAutoIntegrationResult(Pay payResult, Jk jkResult)
        {
            // Both results must be non-null, since their Status is read right below.
            this.PayResult = payResult;
            this.JkResult = jkResult;

            // エラー判定
            if (this.PayResult.Status == BusinessStatus.Error)
            {
                // 給与・賞与の結果にエラーが存在している場合は、給与・賞与の結果のエラー情報をセットする
                SetErrorInfo(this.PayResult.ErrorCode, this.PayResult.ErrorMessage);
            }
            else if (this.JkResult.Status == BusinessStatus.Error)
            {
                // 総合の結果にエラーが存在している場合は、総合の結果のエラー情報をセットする
                SetErrorInfo(this.JkResult.ErrorCode, this.JkResult.ErrorMessage);
            }
        }

        /// <summary>
        /// Returns false only when both sides share the outcome Success or Error. Pay Success with
        /// Jk Error gives true, and so does any other status on either side.
        /// </summary>
        public bool IsFailureOneSideProduct()
        {
            if ((this.PayResult.Status == BusinessStatus.Success && this.JkResult.Status == BusinessStatus.Success)
                || (this.PayResult.Status == BusinessStatus.Error && this.JkResult.Status == BusinessStatus.Error))
            {
                return false;
            }
            return true;
        }
    }
}
