/*
 * Loads banks, bank branches and bank accounts through three child helpers, each owning its own
 * list, and joins them into DataHolder.BankAccountInformationList with one entry per account.
 * Loading runs either through Find or as BeginFind then EndFind, after which CheckResult, or
 * SetDataChildren then SetData, fills the children's lists and rebuilds the joined list. Children
 * are handled in the order bank, branch, account, and error checks stop at the first child that
 * reports an error.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools
{
    public class BankAccountInfoLoadHelper
        : IDataLoadHelper
    {
        private BankLoadHelper BankLoadHelper { get; set; }
        private BankBranchLoadHelper BankBranchLoadHelper { get; set; }
        private BankAccountLoadHelper BankAccountLoadHelper { get; set; }

        public BEMasterInformation DataHolder { get; private set; }
        public bool ByCache { get; set; }
        public string CallerId { get; set; }

        /// <summary>
        /// After EndFind, holds the first child result whose Status is Error, or a new
        /// BusinessResult when none failed.
        /// </summary>
        public object Result { get; set; }

        // 各種Helperの条件プロパティ

        /// <summary>
        /// 銀行Helperの本体と条件をとるためのプロパティ
        /// </summary>
        private BEBankCondition BankCondition
        {
            get { return BankLoadHelper.BaseCondition; }
            set { BankLoadHelper.BaseCondition = value; }
        }

        /// <summary>
        /// 銀行支店Helperの本体と条件をとるためのプロパティ
        /// </summary>
        private BEBankBranchCondition BankBranchCondition
        {
            get { return BankBranchLoadHelper.BaseCondition; }
            set { BankBranchLoadHelper.BaseCondition = value; }
        }

        /// <summary>
        /// 銀行口座Helperの本体と条件をとるためのプロパティ
        /// </summary>
        private BEBankAccountCondition BankAccountCondition
        {
            get { return BankAccountLoadHelper.BaseCondition; }
            set { BankAccountLoadHelper.BaseCondition = value; }
        }

        public BankAccountInfoLoadHelper(BEMasterInformation dataHolder, string callerId)
        {
            DataHolder = dataHolder;
            CallerId = callerId;

            

            BankLoadHelper = new BankLoadHelper(new List<BEBank>(), callerId) { ByCache = ByCache };
            BankBranchLoadHelper = new BankBranchLoadHelper(new List<BEBankBranch>(), callerId) { ByCache = ByCache };
            BankAccountLoadHelper = new BankAccountLoadHelper(new List<BEBankAccount>(), callerId) { ByCache = ByCache };
        }

        /// <summary>
        /// All three requests are started before any is ended; EndFind must follow on this same
        /// instance.
        /// </summary>
        public void BeginFind()
        {
            BankLoadHelper.BeginFind();
            BankBranchLoadHelper.BeginFind();
            BankAccountLoadHelper.BeginFind();
        }

        public void EndFind()
        {
            // 非同期の後始末
            BankLoadHelper.EndFind();
            // Every child is ended before any result is checked, so none is left pending when an
            // earlier one failed.
            BankBranchLoadHelper.EndFind();
            BankAccountLoadHelper.EndFind();

            // 検索結果のチェック。エラーになった結果があれば、それを結果とする
            BusinessResult result = BankLoadHelper.Result as BusinessResult;
            // First error wins: if both branch and account fail, Result becomes the branch result
            // and the account result is not looked at.
            if (result.Status == BusinessStatus.Error)
            {
                Result = result;
                return;
            }

            result = BankBranchLoadHelper.Result as BusinessResult;
            if (result.Status == BusinessStatus.Error)
            {
                Result = result;
                return;
            }

            result = BankAccountLoadHelper.Result as BusinessResult;
            if (result.Status == BusinessStatus.Error)
            {
                Result = result;
                return;
            }

            // ここまで来たら　とにかく全部完了している。
            Result = new BusinessResult();
        }

        /// <summary>
        /// Builds one BEBankAccountInformation per loaded account, in account order. For example,
        /// an account with BankId 5 and BankBranchId 12 gets an entry whose Bank is set and whose
        /// BankBranch is null when the banks contain Id 5 but the branches have no Id 12.
        /// </summary>
        private void SetDataHolderForReuslt()
        {
            // ToDictionary throws if two banks or two branches share an Id.
            var bankDic = BankLoadHelper.DataHolder.ToDictionary(target => target.Id);
            var bankBranchDic = BankBranchLoadHelper.DataHolder.ToDictionary(target => target.Id);
            if (DataHolder.BankAccountInformationList == null)
            {
                DataHolder.BankAccountInformationList = new List<BEBankAccountInformation>();
            }
            else
            {
                // Clearing keeps the existing list object, so anyone holding it sees the rebuilt
                // contents.
                DataHolder.BankAccountInformationList.Clear();
            }

            BankAccountLoadHelper.DataHolder.ForEach(account =>
            {
                BEBank bank = null;
                // A missing key leaves the value null; the account is still added.
                bankDic.TryGetValue(account.BankId, out bank);

                BEBankBranch branch = null;
                bankBranchDic.TryGetValue(account.BankBranchId, out branch);

                var bankInfo = new BEBankInformation
                {
                    Bank = bank,
                    BankBranch = branch
                };

                DataHolder.BankAccountInformationList.Add(new BEBankAccountInformation
                {
                    BankInformation = bankInfo,
                    BankAccount = account
                });
            });
        }

        /// <summary>
        /// Each child's CheckResult shows its own error and fills its list on success. After the
        /// first failure, later children are neither checked nor copied, and the join is skipped.
        /// </summary>
        public bool CheckResult(IWin32Window owner)
        {
            // ここではエラーチェックと、DataHolderにデータを入れる（Private版のSetDataForResult）
            if (!BankLoadHelper.CheckResult(owner)) return false;
            if (!BankBranchLoadHelper.CheckResult(owner)) return false;
            if (!BankAccountLoadHelper.CheckResult(owner)) return false;

            SetData();  // 各ヘルパのDataHoldeを使って本体のDataHolderにデータを入れる

            return true;
        }

        /// <summary>
        /// Each child sends its request with its own BaseCondition and checks it; a failure stops
        /// before later requests are sent.
        /// </summary>
        public bool Find(IWin32Window owner)
        {
            if (!BankLoadHelper.Find(owner)) return false;
            if (!BankBranchLoadHelper.Find(owner)) return false;
            if (!BankAccountLoadHelper.Find(owner)) return false;

            SetDataHolderForReuslt();

            return true;
        }

        /// <summary>
        /// 先に投げた子供たちに、結果をDataHolderにセットするように頼む
        /// </summary>
        public void SetDataChildren()
        {
            // Uses each child's Result from EndFind with no error check, so the caller must make
            // sure no child failed.
            BankLoadHelper.SetData();
            BankBranchLoadHelper.SetData();
            BankAccountLoadHelper.SetData();
        }

        /// <summary>
        /// このヘルパ自体の DataHolder にデータをいれる。
        /// エラー判定などは終わっている前提
        /// </summary>
        public void SetData()
        {
            // Reads the children's lists, so their SetData must have run first; otherwise the join
            // uses whatever the lists held before.
            SetDataHolderForReuslt();
        }

    }
}
