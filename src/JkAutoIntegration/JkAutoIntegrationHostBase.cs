/*
 * Shared host logic for integration: version checks, program locks stored through the integrated
 * application, and factories that hand out data proxies. Subclasses set JkAutoApplication and
 * PayProcessInfo. Every lock call and every proxy uses the JkAutoApplication current at call time,
 * and each lock call goes through a new JkProgramLockAccessor. Lock ids taken by LockProgram,
 * LockProgramWithAllowingRepeated and LockProgramSetting collect in m_ProcessLockIdHash, and both
 * UnlockProgram overloads release ids through ProcessEndCore.
 */
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Tool;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連携ツール（任意バージョンのPayに対応）
    /// 人給ホスト抽象（本製品の個別クライアントで必要な実装は別クラスで行う）
    /// </summary>
    public abstract class JkAutoIntegrationHostBase : IDisposable
    {
        /// <summary>
        /// 人事・給与連携用にJKに作成される組み込みユーザー
        /// </summary>
        protected const string BuiltinUserId = "@JkPayIntegration";

        /// <summary>
        /// システム連携データ保存領域（人事側データエリア内）の作成者ID
        /// </summary>
        protected const string SystemAreaIdentityKey = "SystemAreaIdentity.Internal";

        /// <summary>
        /// 連携対象インスタンスを、ログオンする（組み込みユーザー指定）
        /// </summary>
        /// <returns>ログオンを行った後のインスタンスで使用可能なデータ保存領域一覧</returns>
        public abstract BusinessEntityResult<List<BECommonDataArea>> LogOnSystemBuiltinUser();

        /// <summary>
        /// 連携対象インスタンスを、ログオフする
        /// </summary>
        /// <returns>ログオフ処理の結果</returns>
        public abstract BusinessResult LogOffSystem();

        /// <summary>
        /// システム連携データ保存領域（人事側データエリア内）の作成者IDを取得する
        /// </summary>
        /// <returns>システム連携データ保存領域（人事側データエリア内）の作成者ID</returns>
        public abstract BusinessStringResult GetSystemAreaIdentity();

        /// <summary>
        /// 人事側のデータ保存領域を選択する。
        /// </summary>
        /// <param name="dataAreaName">人事側のデータ保存領域名</param>
        /// <returns>指定したデータエリアの選択結果</returns>
        public abstract BusinessResult SelectDataArea(string dataAreaName);

        /// <summary>
        /// 連携対象のアプリケーション
        /// </summary>
        protected IJkAutoIntegratedApplication JkAutoApplication { get; set; }

        /// <summary>
        /// 人給側のクライアント環境情報
        /// </summary>
        protected IJkAutoIntegrationPayProcessInfo PayProcessInfo { get; set; }

        /// <summary>
        /// 人給連携を行う際に必要なバージョンチェック
        /// </summary>
        /// <returns>連携を行う上でのバージョン確認結果</returns>
        public bool ValidateJkVersion()
        {
            // With no application there is nothing to query, so the check reports failure.
            if (JkAutoApplication == null)
            {
                return false;
            }

            // データベースバージョン取得
            var publicVersion = JkAutoApplication.GetVersion("PublicVersion");
            // Version and revision are compared as strings under the given collation, and the
            // revision matters only when the versions compare equal. Example: a version equal to
            // AutoTargetMinVersion with a revision below AutoTargetMinRevision fails, while a
            // version that compares higher passes whatever its revision is.
            var publicRevision = JkAutoApplication.GetVersion("PublicRevision");

            // 人給(自動連携ツールの対象となる最低バージョン以上が必要)
            if (StringTool.Compare(publicVersion, BEJinjiRendo.AutoTargetMinVersion, DatabaseCollationType.BI_JapaneseCiAs) < 0 ||
                StringTool.Compare(publicVersion, BEJinjiRendo.AutoTargetMinVersion, DatabaseCollationType.BI_JapaneseCiAs) == 0 &&
                StringTool.Compare(publicRevision, BEJinjiRendo.AutoTargetMinRevision, DatabaseCollationType.BI_JapaneseCiAs) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 人給のバージョンチェック
        /// </summary>
        /// <param name="application">対象インスタンス</param>
        /// <returns>連携を行う上でのバージョン確認結果</returns>
        protected bool ValidateRequiredVersionLater(IJkAutoIntegratedApplication application)
        {
            // 給与単体でのみ有効
            if (ApplicationInfo.AppId != "Pay20")
            {
                // For any app id other than this literal, the check is skipped and reported as
                // passed.
                return true;
            }

            // データベースバージョン取得
            var publicVersion = application.GetVersion("PublicVersion");
            var publicRevision = application.GetVersion("PublicRevision");

            // 人給(1.0 2.00以降が必要)
            if (StringTool.Compare(publicVersion, "1.0", DatabaseCollationType.BI_JapaneseCiAs) < 0 ||
                StringTool.Compare(publicVersion, "1.0", DatabaseCollationType.BI_JapaneseCiAs) == 0 &&
                StringTool.Compare(publicRevision, "2.00", DatabaseCollationType.BI_JapaneseCiAs) < 0)
            {
                // Example: version 1.0 with revision 1.50 fails, 1.0 with 2.00 passes, and any
                // version comparing above 1.0 passes.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 自動連携ツール（任意バージョンのPayに対応）用人給バージョンチェック
        /// </summary>
        /// <param name="payIntegrationSetting">給与連携設定</param>
        /// <returns>指定バージョン以上か否か</returns>
        public bool ValidatePayVersion(BEPayIntegrationSetting payIntegrationSetting)
        {
            var publicVersion = string.Empty;
            var publicRevision = string.Empty;
            // The local version is read from the version settings file. When the file is absent,
            // both values stay empty and are compared as they are.
            if (VersionSettings.Exists())
            {
                var versionSetting = VersionSettings.FromFile();
                publicVersion = versionSetting.PublicVersion;
                publicRevision = versionSetting.PublicRevision;
            }

            // 人給(自動連携ツールの対象となる最低バージョン以上であることを確認)
            if (StringTool.Compare(publicVersion, payIntegrationSetting.AutoTargetMinVersion, DatabaseCollationType.BI_JapaneseCiAs) < 0 ||
                StringTool.Compare(publicVersion, payIntegrationSetting.AutoTargetMinVersion, DatabaseCollationType.BI_JapaneseCiAs) == 0 &&
                StringTool.Compare(publicRevision, payIntegrationSetting.AutoTargetMinRevision, DatabaseCollationType.BI_JapaneseCiAs) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 自動連携中は、人事給与の給与業務系機能と同時操作できないようにする。
        /// </summary>
        /// <param name="masterTypeList">JP連携マスタ区分タイプ</param>
        /// <returns>マスター排他取得結果</returns>
        public BIExclusiveProcessResult LockProgram(List<JPIntegrationMasterType> masterTypeList)
        {
            // An empty list returns an empty result and locks nothing. The list itself must not be
            // null.
            if (masterTypeList.Count == 0)
            {
                return new BIExclusiveProcessResult();
            }

            // Holds the ids locked in this call. They join m_ProcessLockIdHash only after every
            // program has locked, so a failure part-way through leaves the held set untouched.
            var lockIdSet = new HashSet<int>();
            var result = new BIExclusiveProcessResult();

            var programInfoDict = new Dictionary<string, string>();
            // Several master types share one program id (all the staff-related types map to one).
            // The dictionary therefore keeps one entry per program, named from the first type
            // seen.
            masterTypeList.ForEach(masterType =>
            {
                var programId = GetProgramId(masterType);
                if (!programInfoDict.ContainsKey(programId))
                {
                    programInfoDict.Add(programId, ProgramLockTool.ConcatMasterName(PayProcessInfo.Caption, masterType)
                    + "（" + JkAutoIntegrationDefine.PayAppName + "で実行中）");
                }

            });

            if (programInfoDict.Keys.Count == 1)
            {
                // With a single program, the name is just the caption, without the master name
                // that ConcatMasterName adds.
                programInfoDict[programInfoDict.Keys.First()] = PayProcessInfo.Caption + "（" + JkAutoIntegrationDefine.PayAppName + "で実行中）";
            }

            // Only the last program's Start gets true as its third argument, which is the
            // parameter named outputOpLog in LockProgramSetting, so only that call asks for an
            // operation log.
            var lastProgramId = programInfoDict.Keys.Last();

            foreach (var pair in programInfoDict)
            {
                var targetProgram = pair.Key;
                var targetProgramName = pair.Value;
                var isTargetBackupLast = targetProgram == lastProgramId;
                // A new accessor is built for each program on the current JkAutoApplication.
                var ret = new JkProgramLockAccessor(JkAutoApplication).Start(targetProgram, targetProgramName, isTargetBackupLast);
                if (ret.Status == BusinessStatus.Success)
                {
                    // The first entry returned by a successful Start carries the id later used to
                    // release that lock.
                    lockIdSet.Add(ret.Target.First().Id);
                    continue;
                }

                if (ret.Target != null)
                {
                    // Conflicts reported by the failing Start are copied into the common
                    // exclusive-process type for the caller.
                    result.ConflictedPrograms = ret.Target.ConvertAll(beJkProgramLock => ConvertToBEExclusiveProcess(beJkProgramLock));
                }

                result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);

                // 取得済みのロックは全て解除
                ProcessEndCore(lockIdSet, outputOpLog: false);

                // Locks already taken in this call are released without operation logs before the
                // failure is returned.
                return result;
            }

            foreach (var lockId in lockIdSet)
            {
                m_ProcessLockIdHash.Add(lockId);
            }
            return result;
        }

        /// <summary>
        /// 自動連携中は、人事給与の給与業務系機能と同時操作できないようにする。
        /// </summary>
        /// <param name="masterType">JP連携マスタ区分タイプ</param>
        /// <param name="payProcessInfo">人給側のクライアント環境情報</param>
        /// <param name="caption">ロック情報に登録する表題</param>
        /// <param name="outputOpLog">排他情報登録時に操作ログを出力するか否か（外部排他など、排他情報のみ記録できれば良い時は false を指定）</param>
        /// <returns>マスター排他取得結果</returns>
        public BIExclusiveProcessResult LockProgramWithAllowingRepeated(
            JPIntegrationMasterType masterType,
            IJkAutoIntegrationPayProcessInfo payProcessInfo,
            string caption,
            bool outputOpLog)
        {
            var result = new BIExclusiveProcessResult();

            // An unmapped master type gives a null program id, which is passed to Start unchanged.
            var programId = GetProgramId(masterType);

            var programName = caption + "（" + JkAutoIntegrationDefine.PayAppName + "で実行中）";
            // Here the third argument is the caller's outputOpLog flag.
            var ret = new JkProgramLockAccessor(JkAutoApplication).Start(programId, programName, outputOpLog);
            if (ret.Status == BusinessStatus.Success)
            {
                // The id is remembered for UnlockProgram, and the started lock is returned in
                // StartedProcess.
                m_ProcessLockIdHash.Add(ret.Target.First().Id);
                result.StartedProcess = ConvertToBEExclusiveProcess(ret.Target.First());
            }
            else
            {
                if (ret.Target != null)
                {
                    // Conflicts are dropped when they are held by the built-in integration user on
                    // this computer under a program name containing the caller's caption, that is,
                    // locks matching this tool's own user, computer and caption.
                    result.ConflictedPrograms = ret.Target.Select(beJkProgramLock => ConvertToBEExclusiveProcess(beJkProgramLock))
                            .Where(beExclusiveProcess =>
                                !(beExclusiveProcess.UserId == JkAutoIntegrationHostBase.BuiltinUserId &&
                                  beExclusiveProcess.ComputerName == Tool.GetComputerName() &&
                                  beExclusiveProcess.ProgramName.Contains(payProcessInfo.Caption)))
                            .ToList();
                }

                // A lock conflict whose holders were all filtered out counts as success: the
                // result has no error and no StartedProcess, and no id is added. Any other
                // failure, or any conflict that remains, is reported as an error.
                if (JkAutoIntegrationTool.GetJkFailureType(ret) == JkResultFailureType.ExclusiveProcess && result.ConflictedPrograms.Count == 0)
                {
                    return result;
                }

                result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);

                return result;
            }

            return result;
        }

        /// <summary>
        /// 自動連携ツールは人事給与の設定系機能と同時操作できないようにする。
        /// </summary>
        /// <returns>マスター排他取得結果</returns>
        public BIExclusiveProcessResult LockProgramSetting()
        {
            var result = new BIExclusiveProcessResult();

            // One fixed program id is locked, named from the client caption, and its operation log
            // is always requested.
            var programId = "PA_PIS";

            var programName = PayProcessInfo.Caption + "（" + JkAutoIntegrationDefine.PayAppName + "で実行中）";
            var ret = new JkProgramLockAccessor(JkAutoApplication).Start(programId, programName, outputOpLog: true);
            if (ret.Status == BusinessStatus.Success)
            {
                m_ProcessLockIdHash.Add(ret.Target.First().Id);
            }
            else
            {
                if (ret.Target != null)
                {
                    result.ConflictedPrograms = ret.Target.ConvertAll(beJkProgramLock => ConvertToBEExclusiveProcess(beJkProgramLock));
                }

                result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);

                return result;
            }

            return result;
        }


        /// <summary>
        /// JPIntegrationMasterType から 排他用処理ID(PA_CMP 等)に変換
        /// </summary>
        /// <param name="masterType">JP連携マスタ区分タイプ</param>
        /// <returns>処理ID</returns>
        private string GetProgramId(JPIntegrationMasterType masterType)
        {
            // Maps master types to the program ids used as lock keys. Types not listed return
            // null.
            switch (masterType)
            {
                // 会社マスター
                case JPIntegrationMasterType.Comp:
                    return "PA_CMP";
                // 標準支給（控除）科目名称マスター
                case JPIntegrationMasterType.PayItemName:
                    return "PA_SEC";
                // 部署マスター
                case JPIntegrationMasterType.Org:
                    return "PA_MST";
                // 所属マスター
                case JPIntegrationMasterType.Post:
                    return "PA_PAN";
                // 給与項目情報
                // 金額区分コード
                // 支払区分コード
                // 従事区分コード
                // 事業所所在地コード
                // チーム
                // 資格
                // 職名
                // 所属課
                case JPIntegrationMasterType.Staff:
                case JPIntegrationMasterType.StaffWork:
                case JPIntegrationMasterType.FaceImage:
                case JPIntegrationMasterType.StaffBelong:
                case JPIntegrationMasterType.StaffAddress:
                case JPIntegrationMasterType.MapImage:
                case JPIntegrationMasterType.StaffPay:
                case JPIntegrationMasterType.StaffShaho:
                case JPIntegrationMasterType.StaffFamily:
                    return "PA_STF";
                default:
                    return null;
            }
        }

        /// <summary>
        /// BEJkProgramLockのプロパティ内容をBEExclusiveProcessにコピー
        /// </summary>
        /// <param name="beJkProgramLock">BE排他制御用(自動連携)</param>
        /// <returns>排他制御用BE(共通)</returns>
        private BEExclusiveProcess ConvertToBEExclusiveProcess(BEJkProgramLock beJkProgramLock)
        {
            // Copies the fields one by one, and no other properties are set.
            return new BEExclusiveProcess()
            {
                Id = beJkProgramLock.Id,
                ProgramId = beJkProgramLock.ProgramId,
                ProgramName = beJkProgramLock.ProgramName,
                UserId = beJkProgramLock.UserId,
                UserName = beJkProgramLock.UserName,
                ComputerName = beJkProgramLock.ComputerName,
                DataArea = beJkProgramLock.DataArea,
                UpdateTime = beJkProgramLock.UpdateTime,
            };
        }

        /// <summary>
        /// 引数なしのUnlockProgram()から呼ばれた場合は、
        /// 自身で持っているlockIdHash(m_ProcessLockIdHash)に格納されている
        /// ロック済みの要素を除去し、ProcessEndCore() を呼ぶ
        /// </summary>
        /// <returns>マスター排他解除結果</returns>
        public BusinessResult UnlockProgram()
        {
            // With no application there is nothing to release, and the held ids are kept.
            if (JkAutoApplication == null)
            {
                return new BusinessResult();
            }

            // Every held id is released with operation logging allowed, and then the set is
            // cleared whatever the outcome.
            var result = ProcessEndCore(m_ProcessLockIdHash, /*outputOpLog*/ true);

            m_ProcessLockIdHash.Clear();

            return result;
        }

        /// <summary>
        /// 外部(アプリ開発者)から 指定された lockId で UnlockProgram が呼ばれた時
        /// 　自身で持っているlockIdHash(m_ProcessLockIdHash) の中から 指定された lockId を除去し、
        /// 　ProcessEndCore() を呼ぶ
        /// </summary>
        /// <param name="lockIdHash">排他情報としてロックされたIDのHash</param>
        /// <param name="outputOpLog">操作ログ出力フラグ</param>
        /// <returns>マスター排他解除結果</returns>
        public BusinessResult UnlockProgram(HashSet<int> lockIdHash, bool outputOpLog)
        {
            if (JkAutoApplication == null)
            {
                return new BusinessResult();
            }

            // The given ids are released even if this host never held them. Afterwards only the
            // matching ids are removed from the held set.
            var result = ProcessEndCore(lockIdHash, outputOpLog);

            m_ProcessLockIdHash.RemoveWhere(id => lockIdHash.Contains(id));

            return result;
        }

        /// <summary>
        /// 排他情報解除時の処理本体
        /// </summary>
        /// <param name="lockIdHash">自身が保有する lockId で Hash化されたコレクション</param>
        /// <param name="outputOpLog">操作ログ出力フラグ</param>
        /// <returns>マスター排他解除結果</returns>
        private BusinessResult ProcessEndCore(HashSet<int> lockIdHash, bool outputOpLog)
        {
            // An empty set gives a success result without creating an accessor.
            if (lockIdHash.Count == 0)
            {
                return new BusinessResult();
            }

            // The last id in enumeration order, which is also the last one the loop below visits.
            var lockIdLast = lockIdHash.Last();

            BusinessResult brst = null;

            var accessor = new JkProgramLockAccessor(JkAutoApplication);

            foreach (var lockId in lockIdHash)
            {
                var isLast = lockId == lockIdLast;
                // Stays true while every End so far has succeeded. After the first failure, brst
                // stays fixed on that failed result.
                var isBrstNotSet = brst == null || brst.Status == BusinessStatus.Success;
                // The operation log is asked for at most once: on the last id, and only if every
                // earlier release succeeded. Example: with ids 1, 2 and 3 and End(2) failing, id 3
                // is still ended without a log, and the failure for id 2 is returned.
                var opLog = outputOpLog && isLast && isBrstNotSet;

                var ret = accessor.End(lockId, opLog);

                if (isBrstNotSet)
                {
                    brst = ret;
                }
            }

            // Returns the first failed result, or the last result when all releases succeed.
            return brst;
        }

        /// <summary>
        /// RealDispose
        /// </summary>
        public virtual void Dispose()
        {
            // Releases the wrapper. The subclass disposes its own instances before it calls this.
            if (JkAutoApplication != null)
            {
                JkAutoApplication.Dispose();
                JkAutoApplication = null;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 会社ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public CompProxy CreateCompProxy()
        {
            // Each factory passes the shared client info and the JkAutoApplication current at call
            // time. A proxy created before logon receives whatever wrapper exists then, possibly
            // null.
            return new CompProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 所属ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public PostProxy CreatePostProxy()
        {
            return new PostProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 部署ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public OrgProxy CreateOrgProxy()
        {
            return new OrgProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 支給控除科目名称ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public PayItemNameProxy CreatePayItemNameProxy()
        {
            return new PayItemNameProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 職員情報ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public StaffProxy CreateStaffProxy()
        {
            return new StaffProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 人事マスター同期情報ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public JPMasterSyncProxy CreateJPMasterSyncProxy()
        {
            return new JPMasterSyncProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 給与連携設定ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public PayIntegrationSettingProxy CreatePayIntegrationSettingProxy()
        {
            return new PayIntegrationSettingProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 複数マスタファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public MasterProxy CreateMasterProxy()
        {
            return new MasterProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// 職員同期情報ファクトリ
        /// </summary>
        /// <returns>プロキシインスタンス</returns>
        public StaffSyncInfoProxy CreateStaffSyncInfoProxy()
        {
            return new StaffSyncInfoProxy(PayProcessInfo, JkAutoApplication);
        }

        /// <summary>
        /// マスター排他用処理IDを格納するハッシュ
        /// HashSet<int>
        /// </summary>
        private readonly HashSet<int> m_ProcessLockIdHash = new HashSet<int>();
    }
}
