/*
 * Checks whether edits to HR employee records can be carried into the linked pay-side staff
 * records, and looks up or creates the relation and job master entries that employee dependents
 * refer to. CheckConstraintsShain and ValidateStaffPayForModify report a broken rule in the
 * returned BusinessResult, as a warning or as error code 637 or 638, instead of throwing, so
 * callers must inspect the result. The two _SyncData methods only forward to core methods with
 * fixed trailing arguments. The dependent-master methods act only when StaffFamily is among the
 * requested master types. They read the shared DataCache and append to its Relation and Job lists
 * under LockScope, and CreateReferenceToStaff also records each new entry in the caller's copyInfo
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    /// <summary>
    /// 受給者管理と給与の自動連動のインテグレーションコントローラーの基底クラスです。
    /// </summary>
    /// <remarks>
    /// このクラスはすべてのJk自動連動インテグレーションコントローラーの基底クラスとして使用されます。<br/>
    /// このクラスを使用すると、データへの参照を保持・共有し、不要な問い合わせを抑制することができます。
    /// </remarks>
    public abstract partial class JkIntegrationControllerBase : IDisposable
    {
        #region インスタンス メソッド

        /// <summary>
        /// 人事の新規登録でチェックするべき内容のメソッドです。
        /// </summary>
        /// <param name="shainInfoList">人事で変更する予定の社員情報の一覧です。</param>
        /// <param name="payMasterSyncList">人事の入力に影響し得るマスタよりインテグレーション対象のマスタ情報の一覧です。</param>
        /// <param name="masterInfo">給与のマスタ情報です。</param>
        /// <returns>社員手当の新規登録・修正でチェックするべき内容を返します。</returns>
        public BusinessResult CheckConstraintsStaffForCreate_SyncData(List<BEShainInformation> shainInfoList, List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo)
        {
            // Forwards to the shared creation check with a fixed true flag and a null last
            // argument; every rule lives in CheckConstraintsStaffForCreateCore.
            return CheckConstraintsStaffForCreateCore(shainInfoList, payMasterSyncList, masterInfo, true, null);
        }

        /// <summary>
        /// 人事の変更でチェックするべき内容のメソッドです。
        /// </summary>
        /// <param name="masterTypeList">人事で変更する予定の被保険者区分です。</param>
        /// <param name="sourceShainInfoList">人事で変更対象の修正前社員情報の一覧です。</param>
        /// <param name="shainInfoList">人事で変更する予定の社員情報の一覧です。</param>
        /// <param name="payMasterSyncList">人事の入力に影響し得るマスタよりインテグレーション対象のマスタ情報の一覧です。</param>
        /// <param name="masterInfo">給与のマスタ情報です。</param>
        /// <returns>社員手当の新規登録・修正でチェックするべき内容を返します。</returns>
        public BusinessResult CheckConstraintsStaffForModify_SyncData(List<JPIntegrationMasterType> masterTypeList, List<BEShainInformation> sourceShainInfoList, List<BEShainInformation> shainInfoList, List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo)
        {
            // Forwards to the shared modification check, passing null for the optional arguments
            // on either side of a fixed true flag.
            return CheckConstraintsStaffForModifyCore(masterTypeList, sourceShainInfoList, shainInfoList, payMasterSyncList, masterInfo, null, null, true, null);
        }

        /// <summary>
        /// 人事が編集する社員の給与体系の整合性を検証するメソッドです。
        /// </summary>
        /// <param name="masterTypeList">人事で編集する予定の被保険者区分です。</param>
        /// <param name="staff">人事で編集する予定の整合性を検証する社員情報です。</param>
        /// <param name="payMasterSyncList">人事の入力に影響し得るマスタよりインテグレーション対象のマスタ情報の一覧です。</param>
        /// <returns>整合性を検証した結果を表すオブジェクトです。</returns>
        /// <remarks>
        /// 自動連動が有効な場合、参照している給与体系が給与に存在しなければ<see cref="BusinessResult.ErrorLevel"/>が<see cref="BusinessErrorLevel.Warning"/>のエラー情報を作成し返します。
        /// </remarks>
        public BusinessResult CheckConstraintsShain(List<JPIntegrationMasterType> masterTypeList, BEJPStaff staff, List<BEJPMasterSync> payMasterSyncList)
        {
            // Only the staff pay history is checked; for any other set of master types a new
            // default BusinessResult is returned.
            if (masterTypeList.Contains(JPIntegrationMasterType.StaffPay))
            {
                var jkStartDateList = staff.PayList.Select(staffPay => staffPay.StartDate).ToList();
                // The start date that FindContainsDate picks for today decides which pay row is
                // checked; when it returns IntDate.Empty no row is checked.
                IntDate jkStartDateContainsToday = JkAutoIntegrationTool.FindContainsDate(jkStartDateList, IntDate.Today);
                if (jkStartDateContainsToday != IntDate.Empty)
                {
                    BEJPStaffPay targetStaffPay = staff.PayList.Find(staffPay => staffPay.StartDate == jkStartDateContainsToday);
                    // Missing rows and rows whose PayItemNameId is -1 are skipped, so only a row
                    // with a real id is matched against the sync data.
                    if (targetStaffPay != null && targetStaffPay.PayItemNameId != -1)
                    {
                        BEJPMasterSync targetMasterSync = DataCache.JPMasterSync.TargetList.Find(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName && masterSync.MasterId == targetStaffPay.PayItemNameId);
                        BEJPMasterSync pairMasterData = payMasterSyncList.Find(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName && masterSync.PairMasterId == targetStaffPay.PayItemNameId);
                        // The cached sync entry is found by this id as MasterId, the caller's
                        // entry by this id as PairMasterId, and each must point at the other.
                        // Example: a cached entry with MasterId 5 and PairMasterId 20, and a
                        // caller entry with PairMasterId 5 and MasterId 21, gives 21 != 20, so the
                        // warning is returned.
                        if (pairMasterData == null || pairMasterData.MasterId != targetMasterSync.PairMasterId)
                        {
                            // Returned at Warning level with an empty error code, unlike the
                            // numbered errors of the modify check below.
                            return new BusinessResult
                            {
                                ErrorCode = string.Empty,
                                ErrorMessage = string.Format("{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。",
                                                             "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.PayItemName), JkAutoIntegrationDefine.PayAppName),
                                ErrorLevel   = BusinessErrorLevel.Warning,
                            };
                        }
                    }
                }
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 修正対象のスタッフの給与情報から人事年齢ノ登録に不整合が無いかを検証するメソッドです。
        /// </summary>
        /// <param name="sourceShain">修正対象の編集前の社員情報です。</param>
        /// <param name="shainInfo">修正対象の編集後の社員情報です。</param>
        /// <param name="reserveLookUps">給与・賞与の設定情報を社員IDをキー、値をリストにしたルックアップディクショナリです。</param>
        /// <param name="jkStaff">修正対象のスタッフの給与情報です。</param>
        /// <param name="copyInfo">社員情報コピーで使用する各種マスタのDictionaryに格納された情報です。</param>
        /// <param name="koyomiMode">暦の種類です。</param>
        /// <returns>修正対象のスタッフを編集した際の検証結果を返します。</returns>
        private static BusinessResult ValidateStaffPayForModify(BEShainInformation sourceShain, BEShainInformation shainInfo, ILookup<int, BEShainReserve> reserveLookUps, BEJPStaff jkStaff, BECopyToStaffInformation copyInfo, KoyomiMode koyomiMode)
        {
            // Stays default unless a check below fails; each failing check stores code 637 or 638
            // and returns at once, so only the first problem is reported.
            BusinessResult result = new BusinessResult();

            //日付が未設定の場合は「未設定」と表示する。
            Func<IntDate, string> toDisplayDate = targetDate => !targetDate.IsEmpty() ? targetDate.ToDisplayString(koyomiMode, IntDateDisplayStyle.Full) : "未設定";

            //人事の編集後の情報を使用して、給与の修正後のスタッフの情報を取得する。また、削除予定を取り除かないと本来の情報でないため、ここでしっかりとリストを完成させる。
            BEJPStaff shainStaff = (BEJPStaff)jkStaff.Clone();
            // The edited HR pay schemes are copied onto a clone of jkStaff, not onto jkStaff
            // itself; the later steps read jkStaff.PayList again for the pay-side history.
            JkIntegrationValueCopier_ToJk.CopyToStaff(new List<JPIntegrationMasterType>
            {
                JPIntegrationMasterType.StaffPay
            }, sourceShain, shainInfo, null, shainStaff, copyInfo, false, null);

            //ValidateとCheckの関係上、Validateで削除履歴について考えなくて良いように編集して判定へ流す。
            shainStaff.PayList.RemoveAll(staffPay => staffPay.LineOperationType == (int)OperationType.Erase);

            //削除処理を行ったため、逆順になっている可能性がある。XMLで保存するため、ソートを行う。
            shainStaff.PayList.Sort((a, b) => IntDate.Compare(a.StartDate, b.StartDate));

            #region 日付の重複チェック

            // Once erased rows are gone, two rows with the same start date mean an edited date
            // landed on an existing pay record; the message quotes the latest such date. Example:
            // start dates A, A, B give the list [A].
            List<IntDate> dontMoveDateList = shainStaff.PayList.GroupBy(staffPay => staffPay.StartDate).Where(group => group.Count() > 1).Select(group => group.Key).ToList();
            if (dontMoveDateList.Count > 0)
            {
                result.SetErrorInfo("637", "人事自動連動が有効ですが、"
                                    + JkAutoIntegrationDefine.JkAppName
                                    + "で開始日（"
                                    + toDisplayDate(dontMoveDateList.Max())
                                    + "）の履歴が存在するため、それ以前の開始日に変更できません。");
                return result;
            }

            #endregion

            #region 給与の給与体系開始日と人事の給与体系開始日の整合性が取れている範囲を確認する

            // Assumes the edited employee has at least one pay scheme row; the first row's start
            // date is the anchor that must also appear in the pay list.
            IntDate payMinDate = shainInfo.ShainKingakuK[0].StartDate;

            // The copy step should have produced a pay row with the anchor date, so a missing one
            // is thrown as an exception rather than reported in the result.
            int initialPayIndex = shainStaff.PayList.FindIndex(staffPay => staffPay.StartDate == payMinDate);
            if (initialPayIndex < 0)
            {
                throw new TormetoArgumentException($"人事と給与に同じ日付が存在していないのはコピーメソッドの不具合です。");
            }

            // Holds the UniqueIds present both before and after the edit, that is, the HR rows
            // that were kept; rows added or deleted by this edit are not in the set.
            HashSet<Guid> appendedKingakuK = new HashSet<Guid>(sourceShain.ShainKingakuK.Select(kingakuK => kingakuK.UniqueId)
                                                                                        .ToList()
                                                                                        .Intersect(shainInfo.ShainKingakuK.Select(staffPay => staffPay.UniqueId)
                                                                                                            .ToList()));

            // Walks HR rows from index 0 and pay rows from initialPayIndex in step until both
            // lists are used up, so every pay row from the anchor on must line up one to one with
            // an HR row by start date. Example: HR dates A,B,C with pay dates X,A,B,C give
            // initialPayIndex 1 and three matches; pay dates X,A,B,C,D fail at index 3 because HR
            // has no fourth row.
            for (int index = 0; index < shainInfo.ShainKingakuK.Count || initialPayIndex < shainStaff.PayList.Count; ++index, ++initialPayIndex)
            {
                if (shainInfo.ShainKingakuK.Count <= index
                    || shainStaff.PayList.Count <= initialPayIndex
                    || shainInfo.ShainKingakuK[index].StartDate != shainStaff.PayList[initialPayIndex].StartDate)
                {
                    // A mismatch cannot occur at index 0, because that row was matched when the
                    // anchor was found, so index - 1 below always names the last HR row that lined
                    // up; prevStartDate is the date quoted in both messages.
                    IntDate prevStartDate = BEJPStaffPay.FindNotIntegratedDate(shainInfo, shainStaff).Max();

                    // Which message is used depends on whether that last matching HR row existed
                    // before the edit or was added by it.
                    if (appendedKingakuK.Contains(shainInfo.ShainKingakuK[index - 1].UniqueId))
                    {
                        result.SetErrorInfo("637", "人事自動連動が有効ですが、"
                                            + JkAutoIntegrationDefine.JkAppName
                                            + "で開始日（"
                                            + toDisplayDate(prevStartDate)
                                            + "）の履歴が存在するため、それ以前の開始日に変更できません。");
                        return result;
                    }
                    result.SetErrorInfo("637",
                                        "人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName + "で開始日（" + toDisplayDate(prevStartDate) + "）の履歴が存在するため、それより前の履歴を追加できません。");
                    return result;
                }
            }

            #endregion

            #region 給与の給与体系開始日と人事の給与体系開始日の差分が給与の削除可能リストと一致するか検証する

            //人事の入力基準日が人事の給与体系の最小日付に狂いをもたらすので、判定に使用する日付を特定しておく。
            IntDate syncStandardDate = IntDate.Today < sourceShain.ShainKingakuK[0].StartDate ? IntDate.Today : sourceShain.ShainKingakuK[0].StartDate;

            // Rows before syncStandardDate are dropped, so only pay-side scheme changes from the
            // earlier of today and the first pre-edit HR date onward are compared with deleted HR
            // rows.
            List<BEJPStaffPay> taikeiChangedStaffPayList = BEJPStaffPay.FindTaikeiChangeStaffPayList(jkStaff.PayList);
            taikeiChangedStaffPayList.RemoveAll(staffPay => staffPay.StartDate < syncStandardDate);

            // ToDictionary throws if two remaining rows share a start date.
            Dictionary<IntDate, BEJPStaffPay> jkStaffPayDict = taikeiChangedStaffPayList.ToDictionary(staffPay => staffPay.StartDate);

            // Taken from the unedited pay history; the forward scan below stops at this date.
            IntDate jkStartDateContainsToday = JkAutoIntegrationTool.FindContainsDate(jkStaff.PayList.Select(staffPay => staffPay.StartDate).ToList(), IntDate.Today);
            // Collects the start dates of deleted HR rows that the two scans accept: a leading run
            // found from the front and a trailing run found from the back.
            HashSet<IntDate> copiedInRangeGrain = new HashSet<IntDate>();
            // Stays true unless the backward scan or the final comparison rejects the deletion;
            // false produces error 638.
            bool isSortTarget = true;

            int startIndx = 0;
            // The forward scan accepts deleted HR rows whose dates have pay-side scheme changes,
            // but only while they form an unbroken run from index 0. startIndx counts accepted
            // rows, so after any skipped row the next candidate has index != startIndx and ends
            // the scan. Example: deleting rows 0 and 1 of A,B,C accepts both; deleting only row 1
            // accepts none.
            for (int index = 0; index < sourceShain.ShainKingakuK.Count; index++)
            {
                BEShainKingakuK currentKingakuK = sourceShain.ShainKingakuK[index];

                // Kept rows, and rows whose date has no pay-side scheme change, are passed over by
                // both scans.
                if (appendedKingakuK.Contains(currentKingakuK.UniqueId) || !jkStaffPayDict.ContainsKey(currentKingakuK.StartDate))
                {
                    continue;
                }

                // Rows starting on or after the pay row that covers today also end the leading
                // run.
                if (startIndx != index || currentKingakuK.StartDate >= jkStartDateContainsToday)
                {
                    break;
                }

                copiedInRangeGrain.Add(currentKingakuK.StartDate);

                startIndx++;
            }

            int endIndx = sourceShain.ShainKingakuK.Count - 1;
            // The backward scan starts from the last HR row; endIndx is the index it expects next,
            // so a candidate found after skipped rows rejects the deletion instead of just ending
            // the scan.
            for (int index = endIndx; -1 < index; index--)
            {
                BEShainKingakuK currentKingakuK = sourceShain.ShainKingakuK[index];

                if (appendedKingakuK.Contains(currentKingakuK.UniqueId) || !jkStaffPayDict.ContainsKey(currentKingakuK.StartDate))
                {
                    continue;
                }

                // Reaching a date the forward scan already took means the two runs have met, which
                // ends the scan without rejecting.
                if (!copiedInRangeGrain.Add(currentKingakuK.StartDate))
                {
                    break;
                }

                if (endIndx != index)
                {
                    isSortTarget = false;
                    break;
                }

                IntDate date = sourceShain.ShainKingakuK[index].StartDate;
                endIndx--;

                // Each trailing deleted row needs a reserved pay setting announced on its date
                // whose Content, mapped through CrossPayItemNameDict, equals the pay row's
                // PayItemNameId; an employee with no reserves gets an empty sequence from the
                // lookup and is rejected.
                var jkReserveStaffPayData = reserveLookUps[shainInfo.Id].FirstOrDefault(reserve => reserve.AnnounceDay != IntDate.Empty && reserve.AnnounceDay == date);
                if (jkReserveStaffPayData == null
                    || jkStaffPayDict[date].PayItemNameId != copyInfo.CrossPayItemNameDict[jkReserveStaffPayData.Content])
                {
                    isSortTarget = false;
                    break;
                }
            }

            // Runs only when some deleted row was accepted and neither scan rejected the deletion.
            if (copiedInRangeGrain.Count > 0 & isSortTarget)
            {
                // Pay-side scheme change dates not covered by accepted deletions remain; the
                // latest of them must still carry the scheme HR would send, taken from a reserve
                // announced that day or, without one, from the pre-edit employee's KyuyoTaikeiId.
                IEnumerable<IntDate> intersectedDateList = jkStaffPayDict.Keys.Except(copiedInRangeGrain);
                if (intersectedDateList.Count() > 0)
                {
                    IntDate targetJkLogMaxDate = intersectedDateList.Max();

                    //給与設定
                    var jkReserveStaffPayData = reserveLookUps[shainInfo.Id].FirstOrDefault(reserve => reserve.AnnounceDay != IntDate.Empty && reserve.AnnounceDay == targetJkLogMaxDate);

                    //給与へ流す基本値
                    int targetPayItemNameId = jkReserveStaffPayData == null ? sourceShain.Shain.KyuyoTaikeiId : jkReserveStaffPayData.Content;

                    if (jkStaffPayDict[targetJkLogMaxDate].PayItemNameId != copyInfo.CrossPayItemNameDict[targetPayItemNameId])
                    {
                        isSortTarget = false;
                    }
                }
            }

            #endregion

            // Both branches return the same object; the error is attached only here.
            if (!isSortTarget)
            {
                result.SetErrorInfo("638", "人事自動連動が有効ですが、"
                                    + JkAutoIntegrationDefine.JkAppName
                                    + "でこの社員に対する給与体系の変更履歴として使用しているため、削除できません。");
                return result;
            }
            return result;
        }

        /// <summary>
        /// 連動に必要な関連マスタの事前データ作成のメソッドです。被扶養者関連を想定しています。
        /// </summary>
        /// <param name="masterTypeList">作成対象とするマスタをまとめたリストです。</param>
        /// <param name="shainInfos">新規登録する社員の情報です。</param>
        /// <returns>
        /// マスタデータの存在チェック、また作成処理が成功したか失敗したかの状態をまとめた結果を返します。
        /// 失敗している場合は、その情報の入ったオブジェクトが返却されます。
        /// </returns>
        private BusinessResult PrepareCreateReferenceToStaffForCreate(List<JPIntegrationMasterType> masterTypeList, IEnumerable<BEShainInformation> shainInfos)
        {
            // Dependent master data matters only when StaffFamily is integrated; otherwise nothing
            // is looked up.
            if (!masterTypeList.Contains(JPIntegrationMasterType.StaffFamily))
            {
                return new BusinessResult();
            }
            // The job and relation masters are looked up only if some dependent has relationship
            // or occupation text; employees whose ShainFuyou is null are skipped.
            if (shainInfos.Where(shain => shain.ShainFuyou != null).SelectMany(shain => shain.ShainFuyou).Any(fuyou => !string.IsNullOrEmpty(fuyou.Tsuzukigara) || !string.IsNullOrEmpty(fuyou.Shokugyo)))
            {
                return this.FindMasterData(new List<MasterKindDefinitionNumber>
                {
                    MasterKindDefinitionNumber.Job,
                    MasterKindDefinitionNumber.Relation
                });
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 連動に必要な関連マスタの事前データ作成のメソッドです。被扶養者関連を想定しています。
        /// </summary>
        /// <param name="masterTypeList">作成対象とするマスタをまとめたリストです。</param>
        /// <param name="sourceShainInfos">修正対象の修正前社員情報の一覧です。</param>
        /// <param name="shainInfos">修正対象の修正後社員情報の一覧です。</param>
        /// <returns>
        /// マスタデータの存在チェック、また作成処理が成功したか失敗したかの状態をまとめた結果を返します。
        /// 失敗している場合は、その情報の入ったオブジェクトが返却されます。
        /// </returns>
        /// <exception cref="TormetoArgumentException">
        /// <paramref name="sourceShainInfos"/>がnullまたは空リストです。
        /// </exception>
        private BusinessResult PrepareCreateReferenceToStaffForModify(List<JPIntegrationMasterType> masterTypeList, IEnumerable<BEShainInformation> sourceShainInfos, IEnumerable<BEShainInformation> shainInfos)
        {
            if (!masterTypeList.Contains(JPIntegrationMasterType.StaffFamily))
            {
                return new BusinessResult();
            }
            // Unlike the create path, a missing or empty pre-edit list is rejected here because
            // each edited dependent is compared with its pre-edit version.
            if (sourceShainInfos == null || sourceShainInfos.Count() == 0)
            {
                throw new TormetoArgumentException($"修正用の前処理のため、修正前社員を指定してください。");
            }

            // Keyed by dependent UniqueId; ToDictionary throws if two pre-edit dependents share an
            // id.
            Dictionary<Guid, BEShainFuyou> sourceFuyouDict = sourceShainInfos.Where(shain => shain.ShainFuyou != null)
                                                                             .SelectMany(shain => shain.ShainFuyou)
                                                                             .ToDictionary(fuyou => fuyou.UniqueId);
            // A lookup is triggered by any dependent that is new or whose relationship or
            // occupation text changed; a new dependent triggers it even with both texts empty.
            if (shainInfos.Where(shain => shain.ShainFuyou != null).SelectMany(shain => shain.ShainFuyou).Any(fuyou =>
                    {
                        //存在する場合
                        if (sourceFuyouDict.TryGetValue(fuyou.UniqueId, out BEShainFuyou sourceFuyou))
                        {
                            //一致していない場合は、trueを返し作成を行う
                            return sourceFuyou.Tsuzukigara != fuyou.Tsuzukigara || sourceFuyou.Shokugyo != fuyou.Shokugyo;
                        }
                        //存在しない場合は、新規登録であるため、作成である。
                        return true;
                    }))
            {
                return this.FindMasterData(new List<MasterKindDefinitionNumber>
                {
                    MasterKindDefinitionNumber.Job,
                    MasterKindDefinitionNumber.Relation
                });
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 連動に必要な関連マスタのデータの作成を行うメソッドです。
        /// </summary>
        /// <param name="masterTypeList">作成対象とするマスタをまとめたリストです。</param>
        /// <param name="shainInfos">給与側でマスタ情報が必要な社員情報の一覧です。</param>
        /// <param name="copyInfo">社員情報コピーで使用する各種マスタに格納された情報です。</param>
        /// <returns>
        /// マスタの作成処理が成功したか失敗したかの状態をまとめた結果を返します。
        /// 失敗している場合は、その情報の入ったオブジェクトが返却されます。
        /// </returns>
        private BusinessResult CreateReferenceToStaff(List<JPIntegrationMasterType> masterTypeList, IEnumerable<BEShainInformation> shainInfos, BECopyToStaffInformation copyInfo)
        {
            if (!masterTypeList.Contains(JPIntegrationMasterType.StaffFamily))
            {
                return new BusinessResult();
            }

            // If either the Relation or the Job cache has no Target, nothing is created and a
            // default result is returned.
            if (this.DataCache.Relation.Target == null || this.DataCache.Job.Target == null)
            {
                return new BusinessResult();
            }

            // Deferred query; it is enumerated once for the count and again by the loop.
            IEnumerable<BEShainFuyou> shainFuyouList = shainInfos.Where(shain => shain.ShainFuyou != null)
                                                                 .SelectMany(shain => shain.ShainFuyou);

            if (shainFuyouList.Count() == 0)
            {
                return new BusinessResult();
            }

            // One proxy serves both creators, and new codes use
            // JkAutoIntegrationDefine.MasterDataCodeLength.
            MasterProxy proxy = IntegrationHost.CreateMasterProxy();

            MasterDataCreater relationCreater = new MasterDataCreater(this.DataCache.Relation, proxy, JkAutoIntegrationDefine.MasterDataCodeLength);
            MasterDataCreater jobCreater = new MasterDataCreater(this.DataCache.Job, proxy, JkAutoIntegrationDefine.MasterDataCodeLength);
            foreach (BEShainFuyou shainFuyou in shainFuyouList)
            {
                // Relationship and occupation texts are handled separately for each dependent, so
                // one dependent can create an entry in either master, both or neither.
                if (!relationCreater.ContainsText(shainFuyou.Tsuzukigara))
                {
                    var result = relationCreater.Create(shainFuyou.Tsuzukigara);
                    // On the first failure the method returns a result carrying only the code and
                    // message; entries created for earlier dependents stay in the cache and in
                    // copyInfo.
                    if (result.Status == BusinessStatus.Error)
                    {
                        return new BusinessResult
                               {
                                   ErrorCode = result.ErrorCode, ErrorMessage = result.ErrorMessage
                               };
                    }

                    // The cache list is shared, so the append runs inside LockScope;
                    // copyInfo.RelationDict is then keyed by the new entry's ShortName, replacing
                    // any entry under the same key.
                    this.DataCache.Relation.LockScope(() => { this.DataCache.Relation.MasterDataList.Add(result.Target); });

                    copyInfo.RelationDict[result.Target.ShortName] = result.Target;
                }

                if (!jobCreater.ContainsText(shainFuyou.Shokugyo))
                {
                    var result = jobCreater.Create(shainFuyou.Shokugyo);
                    if (result.Status == BusinessStatus.Error)
                    {
                        return new BusinessResult
                               {
                                   ErrorCode = result.ErrorCode, ErrorMessage = result.ErrorMessage
                               };
                    }

                    this.DataCache.Job.LockScope(() => { this.DataCache.Job.MasterDataList.Add(result.Target); });

                    // Job entries are keyed by Name1, whereas relation entries use ShortName.
                    copyInfo.JobDict[result.Target.Name1] = result.Target;
                }
            }
            // Reached only when every text was already present or its entry was created without
            // error.
            return new BusinessResult();
        }
        #endregion
    }
}
