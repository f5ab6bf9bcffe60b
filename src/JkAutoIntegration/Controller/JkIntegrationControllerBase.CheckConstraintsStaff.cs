/*
 * Validates employee records that come from the HR side before the matching staff master on the
 * payroll side is updated, and optionally prepares and builds the payroll-side staff reference.
 * The public overloads wrap single records into one-element lists or fill in null defaults, then
 * share one order: ValidateReferenceToStaff, then PrepareCreateReferenceToStaffForModify, then
 * CreateReferenceToStaff, returning early on the first Error result. ValidateReferenceToStaff
 * looks up ids in the cross dictionaries of a BECopyToStaffInformation, and in DataCache.Staff for
 * modifications. It stops at the first failing employee and turns that failure into one
 * BusinessResult, whose error code can carry a caller-supplied prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    public abstract partial class JkIntegrationControllerBase
    {
        /// <summary>
        /// 人事情報修正に伴う、給与情報側の内容を変更する場合のデータチェックを行います。
        /// </summary>
        /// <param name="masterTypeList">人事側のマスタ情報の種類</param>
        /// <param name="sourceShainInfo">修正前の社員情報</param>
        /// <param name="shainInfo">修正後の社員情報</param>
        /// <param name="payMasterSync">データチェックを行う人事側のマスタ対応情報</param>
        /// <param name="copyInfo">獲得を行ったコピー形情報</param>
        /// <returns>処理結果</returns>
        public BusinessResult ValidateReferenceToStaffForModify(List<JPIntegrationMasterType> masterTypeList, BEShainInformation sourceShainInfo, BEShainInformation shainInfo, BEJPMasterSync payMasterSync, BECopyToStaffInformation copyInfo)
        {
            // The single record goes into a one-element list, so the source list is never empty
            // and the validator treats the call as a modification, not a creation.
            List<BEShainInformation> sourceShainInfoList = new List<BEShainInformation>() { sourceShainInfo };
            List<BEShainInformation> shainInfoList = new List<BEShainInformation>() { shainInfo };
            List<BEJPMasterSync> payMasterSyncList = new List<BEJPMasterSync>() { payMasterSync };
            // Wareki is fixed, no exclusion or reserve lists are passed, and syncData is false, so
            // the per-employee pay modification check runs whenever StaffPay is among the master
            // types.
            return this.ValidateReferenceToStaff(masterTypeList, sourceShainInfoList, shainInfoList, payMasterSyncList, copyInfo, null, null, KoyomiMode.Wareki, false);
        }

        /// <summary>
        /// 人事情報修正に伴う、給与情報側の内容を変更するために給与参照形人事マスタを作成します。
        /// </summary>
        /// <param name="masterTypeList">人事側のマスタ情報の種類</param>
        /// <param name="sourceShainInfoList">修正前の社員情報</param>
        /// <param name="shainInfoList">修正後の社員情報</param>
        /// <param name="copyInfo">獲得を行ったコピー形情報</param>
        /// <returns>処理結果</returns>
        public BusinessResult CreateReferenceToStaffForModify(List<JPIntegrationMasterType> masterTypeList, List<BEShainInformation> sourceShainInfoList, List<BEShainInformation> shainInfoList, BECopyToStaffInformation copyInfo)
        {
            // The reference is built only if preparation did not return Error; a Warning or other
            // status still continues to creation.
            BusinessResult result = this.PrepareCreateReferenceToStaffForModify(masterTypeList, sourceShainInfoList, shainInfoList);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            return this.CreateReferenceToStaff(masterTypeList, shainInfoList, copyInfo);
        }

        /// <summary>
        /// 人事情報修正に伴う、給与情報側の内容を変更する場合のデータチェックを行い、エラーがなければ給与参照形人事マスタを作成します。
        /// </summary>
        /// <param name="masterTypeList">人事側のマスタ情報の種類</param>
        /// <param name="sourceShainInfo">修正前の社員情報</param>
        /// <param name="shainInfo">修正後の社員情報</param>
        /// <param name="payMasterSync">データチェックを行う人事側のマスタ対応情報</param>
        /// <param name="copyInfo">獲得を行ったコピー形情報</param>
        /// <returns>処理結果</returns>
        public BusinessResult CheckConstraintsStaffForModify(List<JPIntegrationMasterType> masterTypeList, BEShainInformation sourceShainInfo, BEShainInformation shainInfo, BEJPMasterSync payMasterSync, BECopyToStaffInformation copyInfo)
        {
            List<BEShainInformation> sourceShainInfoList = new List<BEShainInformation>() { sourceShainInfo };
            List<BEShainInformation> shainInfoList = new List<BEShainInformation>() { shainInfo };
            List<BEJPMasterSync> payMasterSyncList = new List<BEJPMasterSync>() { payMasterSync };
            // Both source and new records are validated first, so preparation and creation never
            // see a record that failed the checks.
            BusinessResult result = this.ValidateReferenceToStaff(masterTypeList, sourceShainInfoList, shainInfoList, payMasterSyncList, copyInfo, null, null, KoyomiMode.Wareki, false);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Preparation needs both the before and after records, while creation below only
            // receives the new ones.
            result = this.PrepareCreateReferenceToStaffForModify(masterTypeList, sourceShainInfoList, shainInfoList);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            return this.CreateReferenceToStaff(masterTypeList, shainInfoList, copyInfo);
        }

        /// <summary>
        /// 人事情報修正に伴う、給与情報側の内容を変更するための各コード変更時エラーチェック処理
        /// </summary>
        /// <param name="masterTypeList">人事側のマスタ情報の種類</param>
        /// <param name="sourceShainInfoList">修正前の社員情報</param>
        /// <param name="shainInfoList">修正後の社員情報</param>
        /// <param name="payMasterSyncList">データチェックを行う人事側のマスタ対応情報</param>
        /// <param name="masterInfo">キャッシュデータ</param>
        /// <returns>処理結果</returns>
        public BusinessResult CheckConstraintsStaffForModify(
            List<JPIntegrationMasterType> masterTypeList,
            List<BEShainInformation> sourceShainInfoList,
            List<BEShainInformation> shainInfoList,
            List<BEJPMasterSync> payMasterSyncList,
            BEMasterInformation masterInfo)
        {
            // The null exclusion and reserve lists are replaced by empty ones inside the
            // validator, and no code prefix is added to error codes.
            return this.CheckConstraintsStaffForModify(masterTypeList, sourceShainInfoList, shainInfoList, payMasterSyncList, masterInfo, null, null, null);
        }

        /// <summary>
        /// 人事情報修正に伴う、給与情報側の内容を変更するための各コード変更時エラーチェック処理
        /// </summary>
        /// <param name="masterTypeList">人事側のマスタ情報の種類</param>
        /// <param name="sourceShainInfoList">修正前の社員情報</param>
        /// <param name="shainInfoList">修正後の社員情報</param>
        /// <param name="payMasterSyncList">データチェックを行う人事側のマスタ対応情報</param>
        /// <param name="masterInfo">キャッシュデータ</param>
        /// <param name="outOfIntegrationFamilyUniqueIdList">除外人事家族リスト</param>
        /// <param name="reserveList">給与仮払情報</param>
        /// <param name="validateSynbolFunctionCode">エラーコードの先頭につける文字列（nullや空が指定された場合はエラーコードを設定しない）</param>
        /// <returns>処理結果</returns>
        public BusinessResult CheckConstraintsStaffForModify(
            List<JPIntegrationMasterType> masterTypeList,
            List<BEShainInformation> sourceShainInfoList,
            List<BEShainInformation> shainInfoList,
            List<BEJPMasterSync> payMasterSyncList,
            BEMasterInformation masterInfo,
            List<Guid> outOfIntegrationFamilyUniqueIdList,
            List<BEShainReserve> reserveList,
            string validateSynbolFunctionCode = null)
        {
            // syncData is false here, so the pay modification check and the preparation step both
            // run.
            return this.CheckConstraintsStaffForModifyCore(masterTypeList, sourceShainInfoList, shainInfoList, payMasterSyncList, masterInfo, outOfIntegrationFamilyUniqueIdList, reserveList, false, validateSynbolFunctionCode);
        }

        /// <summary>
        /// Shared path of the list-based overloads; syncData skips the pay modification check and
        /// the preparation step but still builds the reference.
        /// </summary>
        private BusinessResult CheckConstraintsStaffForModifyCore(
            List<JPIntegrationMasterType> masterTypeList,
            List<BEShainInformation> sourceShainInfoList,
            List<BEShainInformation> shainInfoList,
            List<BEJPMasterSync> payMasterSyncList,
            BEMasterInformation masterInfo,
            List<Guid> outOfIntegrationFamilyUniqueIdList,
            List<BEShainReserve> reserveList,
            bool syncData,
            string validateSynbolFunctionCode = null)
        {
            // masterInfo is only dereferenced here when StaffPay is requested, so a null
            // masterInfo is not touched at this point for other master types.
            if (masterTypeList.Contains(JPIntegrationMasterType.StaffPay) && masterInfo.Kaisha == null)
            {
                throw new TormetoArgumentException("給与データを編集する場合は、会社基本情報を指定してください。");
            }
            // The same copyInfo, built with useCreate false, is used for both validation and
            // creation, so both steps see the same cross dictionaries.
            BECopyToStaffInformation copyInfo = this.CreateCopyToSaffInformation(masterTypeList, payMasterSyncList, masterInfo, false);
            // Only sync entries whose master type counts as a staff master are kept; Where is
            // lazy, so the filter runs when the validator enumerates the sequence.
            IEnumerable<BEJPMasterSync> payShainMasterSyncs = payMasterSyncList.Where(masterSync => JkAutoIntegrationTool.IsStaffMasterType(masterSync.MasterType));
            // The calendar mode comes from the company record when one exists and falls back to
            // Wareki otherwise.
            KoyomiMode koyomiMode = masterInfo == null || masterInfo.Kaisha == null ? KoyomiMode.Wareki : masterInfo.Kaisha.Koyomi;
            BusinessResult result = this.ValidateReferenceToStaff(masterTypeList, sourceShainInfoList, shainInfoList, payShainMasterSyncs, copyInfo, outOfIntegrationFamilyUniqueIdList, reserveList, koyomiMode, syncData, validateSynbolFunctionCode);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // エラーがなければ、更新用給与参照形人事マスタを作成
            if (!syncData)
            {
                result = this.PrepareCreateReferenceToStaffForModify(masterTypeList, sourceShainInfoList, shainInfoList);
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }

            // Reached even when syncData is true, in which case no preparation step runs before
            // creation.
            return this.CreateReferenceToStaff(masterTypeList, shainInfoList, copyInfo);
        }

        /// <summary>
        /// 人事マスタコード変更時のエラーチェックに必要な状態が保持されたBECopyToStaffInformationの作成
        /// </summary>
        /// <param name="masterTypeList">人事側のマスタ種類</param>
        /// <param name="payMasterSyncList">データのチェック/変更を行う人事側のコピー形情報</param>
        /// <param name="masterInfo">人事共通情報</param>
        /// <param name="useCreate">作成処理で使用する場合は、true</param>
        /// <returns>コピー形情報</returns>
        public BECopyToStaffInformation CreateCopyToSaffInformation(List<JPIntegrationMasterType> masterTypeList, List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo, bool useCreate)
        {
            // The controller's DataCache is handed to the copy information, so the cross
            // dictionaries used in validation reflect the cached masters.
            return new BECopyToStaffInformation(masterTypeList, payMasterSyncList, masterInfo, this.DataCache, useCreate);
        }

        /// <summary>
        /// Checks each new employee record against the payroll-side masters for the requested
        /// master types and returns at most one error, from the first employee and check that fail.
        /// </summary>
        private BusinessResult ValidateReferenceToStaff(
            List<JPIntegrationMasterType> masterTypeList,
            IEnumerable<BEShainInformation> sourceShainInfos,
            IEnumerable<BEShainInformation> shainInfos,
            IEnumerable<BEJPMasterSync> payShainMasterSyncs,
            BECopyToStaffInformation copyInfo,
            List<Guid> outOfIntegrationFamilyUniqueIdList,
            List<BEShainReserve> reserveList,
            KoyomiMode koyomiMode,
            bool syncData,
            string synbolFunctionCode = null)
        {
            // An absent or empty source list means new registration; the affiliation check only
            // runs in that case, and the pay and family comparisons need source records.
            bool forCreate = (sourceShainInfos == null || sourceShainInfos.Count() == 0);
            bool checkStaffBelong = false;
            bool checkStaffPay = false;
            bool checkStaffFamily = false;
            bool checkStaffAddress = false;
            // Each flag is only set when its master type is listed; StaffBelong stays false during
            // modification even if listed.
            masterTypeList.ForEach(masterType =>
            {
                if (masterType == JPIntegrationMasterType.StaffBelong)
                {
                    checkStaffBelong = forCreate;
                }
                else if (masterType == JPIntegrationMasterType.StaffPay)
                {
                    checkStaffPay = true;
                }
                else if (masterType == JPIntegrationMasterType.StaffFamily)
                {
                    checkStaffFamily = true;
                    if (outOfIntegrationFamilyUniqueIdList == null)
                    {
                        // The HashSet built in the family check cannot take a null collection, so
                        // a null exclusion list becomes an empty one.
                        outOfIntegrationFamilyUniqueIdList = new List<Guid>();
                    }
                }
                else if (masterType == JPIntegrationMasterType.StaffAddress)
                {
                    checkStaffAddress = true;
                }
            });

            Dictionary<int, BEShainInformation> sourceShainInfoDict = null;
            Dictionary<int, BEJPStaff> sourceStaffDict = null;
            ILookup<int, BEShainReserve> reserveDict = null;
            // Lookups by employee id are built only for a modification that checks pay or family,
            // the only checks that compare old and new data.
            if ((!forCreate) && (checkStaffPay || checkStaffFamily))
            {
                // ToDictionary throws on a repeated source Id, so each employee may appear only
                // once among the source records.
                sourceShainInfoDict = sourceShainInfos.ToDictionary(source => source.Id);
                Dictionary<int, BEJPStaff> staffDict = this.DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
                // Distinct collapses repeated identical (MasterId, PairMasterId) pairs. One
                // MasterId paired with two different staff ids throws, and a PairMasterId missing
                // from the cached staff list throws KeyNotFoundException.
                sourceStaffDict = payShainMasterSyncs.Select(masterSync => Tuple.Create(masterSync.MasterId, masterSync.PairMasterId)).Distinct().ToDictionary(
                    pair => pair.Item1,
                    pair => staffDict[pair.Item2]);
                if (checkStaffPay)
                {
                    if (reserveList == null)
                    {
                        reserveList = new List<BEShainReserve>();
                    }
                    // A lookup returns an empty sequence for an employee with no reserves, so
                    // later per-employee access does not fail on missing keys.
                    reserveDict = reserveList.ToLookup(reserve => reserve.ShainId);
                }
            }
            string errorCode = string.Empty;
            string errorMessage = string.Empty;
            // Every check below records a code and message and breaks out, so employees after the
            // first failing one are not examined.
            foreach (BEShainInformation shainInfo in shainInfos) // 行数分チェック
            {
                // 1. 社員所属
                if (checkStaffBelong) // 新規登録のみ
                {
                    //    1. 結合キー項目の所属と役職
                    //       結合キー項目に入っている所属を指定して、給与側に所属が存在しなければNG
                    if (!copyInfo.CrossOrgDict.ContainsKey(shainInfo.Shain.BumonId))
                    {
                        // The affiliation's BumonId must be a key in the organization cross
                        // dictionary.
                        errorCode = "640";
                        errorMessage = string.Format(@"{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。", "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.StaffBelong), JkAutoIntegrationDefine.JkAppName);
                        break;
                    }
                    //       結合キー項目に入っている役職を指定して、給与側に役職が存在しなければNG
                    if (!copyInfo.CrossPostDict.ContainsKey(shainInfo.Shain.YakushokuId))
                    {
                        errorCode = "640";
                        // Same code as the organization failure; only the master name in the
                        // message differs.
                        errorMessage = string.Format(@"{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。", "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.Post), JkAutoIntegrationDefine.JkAppName);
                        break;
                    }
                }
                // 2. 受給者
                if (checkStaffPay)
                {
                    //    1. 結合キー項目の人事側「給与情報」項目に未設定の時はスルー。
                    if (shainInfo.Shain.KyuyoTaikeiId != 0)
                    {
                        //    2. 結合キー項目に入っている給与情報を指定して、給与側に存在しなければNG
                        if (!copyInfo.CrossPayItemNameDict.ContainsKey(shainInfo.Shain.KyuyoTaikeiId))
                        {
                            // A nonzero pay system id missing from the pay item cross dictionary
                            // fails here; zero means unset and skips this check.
                            errorCode = "640";
                            errorMessage = string.Format(@"{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。", "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.PayItemName), JkAutoIntegrationDefine.JkAppName);
                            break;
                        }
                    }
                    // Skipped for new registration because no source record exists, and for sync
                    // runs.
                    if (!forCreate && !syncData)
                    {
                        // Both lookups assume the employee's Id appears among the source records
                        // and as a MasterId in the staff sync entries; otherwise they throw
                        // KeyNotFoundException.
                        BEShainInformation sourceShainInfo = sourceShainInfoDict[shainInfo.Id];
                        BEJPStaff staff = sourceStaffDict[shainInfo.Id];
                        // The pay comparison's code and message are copied as they are, so they
                        // also get the prefix applied at the end.
                        BusinessResult result = ValidateStaffPayForModify(sourceShainInfo, shainInfo, reserveDict, staff, copyInfo, koyomiMode);
                        if (result.Status == BusinessStatus.Error)
                        {
                            errorCode = result.ErrorCode;
                            errorMessage = result.ErrorMessage;
                            break;
                        }
                    }
                }
                // 3. 家族
                if (checkStaffFamily && (!forCreate)) // 給与側で連動対象外の家族と氏名・生年月日が同じ家族がある場合はエラー
                {
                    // Only dependents added in this edit are checked; dependents whose UniqueId
                    // already existed in the source record are not compared.
                    BEShainInformation sourceShainInfo = sourceShainInfoDict[shainInfo.Id];
                    HashSet<Guid> newFuyouUniqueIdHash = new HashSet<Guid>(
                        shainInfo.ShainFuyou.Select(fuyou => fuyou.UniqueId)
                        .Except(sourceShainInfo.ShainFuyou.Select(fuyou => fuyou.UniqueId)));
                    HashSet<Guid> outOfIntegrationFamilyUniqueIdHash = new HashSet<Guid>(outOfIntegrationFamilyUniqueIdList);
                    // Payroll-side family members flagged with PayNotIntegrationFlag 1 are
                    // collected as (last name, first name, birth date) tuples.
                    List<Tuple<string, string, IntDate>> outOfIntegrationFamilyList = sourceStaffDict[shainInfo.Id].FamilyList
                        .Where(staffFamily => staffFamily.PayNotIntegrationFlag == 1)
                        .Select(staffFamily => Tuple.Create(staffFamily.NameLast, staffFamily.NameFirst, staffFamily.BirthDate))
                        .ToList();
                    // Source dependents whose UniqueId is in the exclusion list are added, with
                    // the name split by GetStartSubString(20) and GetSubString(20, 20) and
                    // trailing spaces trimmed.
                    IEnumerable<Tuple<string, string, IntDate>> nfuyouList = sourceShainInfo.ShainFuyou
                        .Where(fuyou => outOfIntegrationFamilyUniqueIdHash.Contains(fuyou.UniqueId))
                        .Select(fuyou => Tuple.Create(fuyou.Name.GetStartSubString(20).TrimEnd(), fuyou.Name.GetSubString(20, 20).TrimEnd(), fuyou.Birthday));
                    outOfIntegrationFamilyList.AddRange(nfuyouList);

                    // New dependents are split the same way so both sides compare alike; Intersect
                    // uses Tuple equality, which compares each of the three components, and
                    // returns each matching tuple once.
                    IEnumerable<Tuple<string, string, IntDate>> candidateList = shainInfo.ShainFuyou
                        .Where(fuyou => newFuyouUniqueIdHash.Contains(fuyou.UniqueId))
                        .Select(fuyou => Tuple.Create(fuyou.Name.GetStartSubString(20).TrimEnd(), fuyou.Name.GetSubString(20, 20).TrimEnd(), fuyou.Birthday))
                        .Intersect(outOfIntegrationFamilyList);

                    int count = 0;
                    if (candidateList != null)
                    {
                        // Count enumerates the deferred Intersect, which is enumerated again when
                        // the names are listed below.
                        count = candidateList.Count();
                    }

                    if (count > 0)
                    {
                        // Code 639 is used only for this family conflict; the message lists every
                        // matching new dependent, not just the first.
                        errorCode = "639";
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(@"人事自動連動が有効ですが、以下の家族について" + JkAutoIntegrationDefine.JkAppName + @"に氏名と生年月日が同一の家族が存在するため登録できません。");
                        sb.AppendLine();
                        foreach (Tuple<string, string, IntDate> candidate in candidateList)
                        {
                            // Each conflicting dependent is written on its own line, indented by a
                            // full-width space, as first part then second part of the split name.
                            sb.AppendLine("　" + candidate.Item1 + " " + candidate.Item2);
                        }

                        errorMessage = sb.ToString();
                        break;
                    }
                }
                // 4. 連絡先
                if (checkStaffAddress && shainInfo.ShainName != null && shainInfo.ShainName.Mail.ConstainsHarfKana()) // 半角カナはメールアドレスに使用できないのでチェック
                {
                    // Checked only when contact data is requested and a name record exists; Mail
                    // itself is not null-checked here.
                    errorCode = "031";
                    errorMessage = "メールアドレスに半角カナを使用することはできません。";
                    break;
                }
            }

            // An error is reported whenever a message was recorded; for example a prefix "ABC"
            // with code "640" gives "ABC640", while a null or empty prefix leaves ErrorCode empty.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new BusinessResult
                {
                    ErrorCode = string.IsNullOrEmpty(synbolFunctionCode) ? string.Empty : synbolFunctionCode + errorCode,
                    ErrorMessage = errorMessage,
                    ErrorLevel = BusinessErrorLevel.Error
                };
            }
            else
            {
                // With no failure this returns a default BusinessResult, whose Status the callers
                // check against Error.
                return new BusinessResult();
            }
        }
    }
}
