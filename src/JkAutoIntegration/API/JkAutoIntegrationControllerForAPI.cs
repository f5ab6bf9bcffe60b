/*
 * Mirrors pay-side changes into the JK side and keeps the local DataCache lists consistent with
 * what the remote side returns. Organization create, modify, code-change and erase calls, staff
 * batch updates and staff-image calls all follow one path: find or build a JK entity, send it
 * through a proxy from IntegrationHost, and on success patch DataCache.Org, DataCache.Staff or
 * DataCache.JPMasterSync inside LockScope. Initialize must run before StartUp or
 * StartUpWithoutCodeLengthAndComp. Initialize reads the jinji rendo master and sets
 * m_HaveToManual, JkInstalled and the flag and direction dictionaries. StartUpCore then runs an
 * ordered chain of checks and sets IsStartedUp on success. Errors come back as BusinessResult
 * error info, built from ErrorCode plus a numeric suffix, and are not thrown; the exceptions are
 * the explicit throws and the collection lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
using System.Collections.ObjectModel;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.API {
	/// <summary>
	///  自動連携の制御を行います。
	/// </summary>
	public class JkAutoIntegrationControllerForAPI : JkIntegrationControllerBase {

		#region メンバー

		/// <summary>人事連携マスター。</summary>
		private BEJinjiRendo m_JinjiRendo;

		/// <summary>手動限定フラグ。</summary>
		private bool m_HaveToManual;

		/// <summary>人給プログラムの排他処理を行うか。</summary>
		private bool m_NeedsExclusiveProcessJk;

		#endregion

		#region 人給マスター作成

		/// <summary>
		/// 人給(組織)を作成します。
		/// </summary>
		/// <param name="payBumon">給与側の部門情報。</param>
		/// <param name="jkPayItemNameId">親に対応した人給の支払項目名ID。</param>
		/// <param name="jkParentId">人給親組織ID。</param>
		/// <returns>結果。</returns>
		public BusinessEntityResult<BEJPOrg> CreateOrg(BEBumon payBumon, int jkPayItemNameId, int jkParentId) {
			// The result carries no error unless the proxy reports one, and Target is set only
			// after the remote create succeeds.
			BusinessEntityResult<BEJPOrg> resultEntity = new BusinessEntityResult<BEJPOrg>();

			// The new organization takes code, name, kana, level and sync id from the pay
			// department. NameForReport is filled from Name, because CopyToJPOrg has no separate
			// report name to use.
			BEJPOrg jkBumon = new BEJPOrg();
			CopyToJPOrg(payBumon, jkBumon);

			// The history id comes from the currently cached org history, so
			// DataCache.OrgHistory.Target must be loaded before this call.
			jkBumon.OrgHistoryId = DataCache.OrgHistory.Target.Id;
			jkBumon.PayItemNameId = jkPayItemNameId;
			jkBumon.ParentOldId = jkParentId;

			// A fresh proxy is created for each call; no proxy is kept in a field.
			OrgProxy proxy = this.IntegrationHost.CreateOrgProxy();
			BusinessEntityResult<BEJPOrg> createResult = proxy.Create(jkBumon);

			// On failure the proxy's own code and message are passed through, and neither
			// DataCache.Org nor the sync list is touched.
			if (createResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
				return resultEntity;
			}

			resultEntity.Target = createResult.Target;

			// The entity returned by the server, not the local jkBumon, goes into the org cache,
			// so any values the server assigns are cached.
			DataCache.Org.LockScope(delegate {
				DataCache.Org.TargetList.Add(createResult.Target);
			});

			// The sync entry is keyed by the server-assigned OldId, and InsertLocalJPMasterSync
			// skips any OldId below 1, so the id must be copied back before that call.
			jkBumon.OldId = createResult.Target.OldId;

			// Adds a JPMasterSync row whose SyncId is parsed from jkBumon.JPMasterSyncId, which
			// CopyToJPOrg filled from the pay department.
			this.InsertLocalJPMasterSync(JPIntegrationMasterType.Org, jkBumon);

			return resultEntity;
		}

		#endregion

		#region 人給マスター更新

		/// <summary>
		/// 人給(組織)を変更します。
		/// </summary>
		/// <param name="payBumon">給与側の部門情報。</param>
		/// <param name="jkOrgId">対応する人給組織ID。</param>
		/// <param name="jkPayItemNameId">親に対応した人給の支払項目名ID。</param>
		/// <param name="jkParentId">人給親組織ID。</param>
		/// <returns>結果。</returns>
		public BusinessResult ModifyOrg(BEBumon payBumon, int jkOrgId, int jkPayItemNameId, int jkParentId) {
			// Modifying follows the same steps as creating, but it starts from the cached entity,
			// so the fields CopyToJPOrg does not set, such as OldId and OrgHistoryId, keep their
			// cached values.
			BusinessResult resultEntity = new BusinessResult();

			// The lookup matches jkOrgId against OldId, not Id. A missing organization returns an
			// error before any remote call.
			BusinessEntityResult<BEJPOrg> findResult = this.FindOrgByCache(jkOrgId);
			if (findResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
				return resultEntity;
			}

			// Changes go into the object returned by Clone, and the cached entry is replaced only
			// after the proxy succeeds.
			BEJPOrg jkBumon = (BEJPOrg)findResult.Target.Clone();
			// CopyToJPOrg overwrites code, name, kana, report name, level and sync id; parent and
			// pay item name are set just below from the arguments.
			CopyToJPOrg(payBumon, jkBumon);

			jkBumon.PayItemNameId = jkPayItemNameId;
			jkBumon.ParentOldId = jkParentId;

			// The modified entity is sent through a new org proxy.
			OrgProxy proxy = this.IntegrationHost.CreateOrgProxy();
			BusinessEntityResult<BEJPOrg> modifyResult = proxy.Modify(jkBumon);

			// When the modify fails, the cached organization and its sync row are left unchanged.
			if (modifyResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
				return resultEntity;
			}

			// Every cached entry with the returned OldId is removed before the server result is
			// added, so after this step the cache holds exactly one entry for that OldId, even if
			// there were duplicates before.
			DataCache.Org.LockScope(delegate {
				DataCache.Org.TargetList.RemoveAll(delegate(BEJPOrg target) {
					return target.OldId == modifyResult.Target.OldId;
				});
				DataCache.Org.TargetList.Add(modifyResult.Target);
			});

			// The sync row is updated from jkBumon, so its SyncId comes from
			// payBumon.JPMasterSyncId rather than from the server result.
			this.UpdateLocalJPMasterSync(JPIntegrationMasterType.Org, jkBumon);

			return resultEntity;
		}

		#endregion

		#region 人給マスター削除

		/// <summary>
		/// 人給(組織)を削除します。
		/// </summary>
		/// <param name="jkOrgId">人給組織ID。</param>
		/// <returns>結果。</returns>
		public BusinessResult EraseOrg(int jkOrgId) {
			// Erasing takes an organization id only; the pay department is not needed because no
			// fields are copied.
			BusinessResult resultEntity = new BusinessResult();

			// A missing organization is reported as an error before any remote call.
			BusinessEntityResult<BEJPOrg> findResult = this.FindOrgByCache(jkOrgId);
			if (findResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
				return resultEntity;
			}

			BEJPOrg jkOrg = findResult.Target;
			// The cached instance itself is passed to Erase, because nothing on it is changed
			// here.
			BusinessResult result = this.IntegrationHost.CreateOrgProxy().Erase(jkOrg);

			// When the erase fails, the organization stays in the cache and its sync row is kept.
			if (result.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
				return resultEntity;
			}

			// The organization is removed from the cache by the OldId of the entity that was
			// erased, which is the id that was looked up.
			DataCache.Org.LockScope(delegate {
				DataCache.Org.TargetList.RemoveAll(delegate(BEJPOrg target) {
					return target.OldId == jkOrg.OldId;
				});
			});

			// The sync row is removed by OldId, matching how InsertLocalJPMasterSync keyed it.
			this.DeleteLocalJPMasterSync(JPIntegrationMasterType.Org, jkOrg.OldId);

			return resultEntity;
		}

		#endregion

		#region 人給マスターコード変更

		/// <summary>
		/// 人給(組織)のコードを変更します。
		/// </summary>
		/// <param name="payBumon">給与側の部門情報。</param>
		/// <param name="jkOrgId">人給組織ID。</param>
		/// <returns>結果。</returns>
		public BusinessResult ChangeCodeOrg(BEBumon payBumon, int jkOrgId) {
			// Unlike ModifyOrg, only Code and the sync id change here; name, level, parent and pay
			// item name keep their cached values.
			BusinessResult resultEntity = new BusinessResult();

			// A missing organization returns an error before any remote call.
			BusinessEntityResult<BEJPOrg> findResult = this.FindOrgByCache(jkOrgId);
			if (findResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
				return resultEntity;
			}

			// The new code goes into the object returned by Clone, so the cache changes only when
			// ChangeCode succeeds.
			BEJPOrg jkBumon = (BEJPOrg)findResult.Target.Clone();
			jkBumon.Code = payBumon.Code;
			jkBumon.JPMasterSyncId = payBumon.JPMasterSyncId.ToString();

			OrgProxy proxy = this.IntegrationHost.CreateOrgProxy();
			// Code changes go through the separate ChangeCode operation, not through Modify.
			BusinessEntityResult<BEJPOrg> changeCodeResult = proxy.ChangeCode(jkBumon);

			// When the code change fails, the cached entity and its sync row stay as they were.
			if (changeCodeResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(changeCodeResult.ErrorCode, changeCodeResult.ErrorMessage);
				return resultEntity;
			}

			// As in ModifyOrg, every entry with the returned OldId is replaced by the single
			// entity the server returned.
			DataCache.Org.LockScope(delegate {
				DataCache.Org.TargetList.RemoveAll(delegate(BEJPOrg target) {
					return target.OldId == changeCodeResult.Target.OldId;
				});
				DataCache.Org.TargetList.Add(changeCodeResult.Target);
			});

			// The sync row takes the pay department's sync id, which was copied onto jkBumon
			// above.
			this.UpdateLocalJPMasterSync(JPIntegrationMasterType.Org, jkBumon);

			return resultEntity;
		}

		#endregion

		#region 部門作ヘルパー

		/// <summary>
		/// 指定IDの部門を人給キャッシュ内から検索します。
		/// </summary>
		/// <param name="orgId">対象組織ID。</param>
		/// <returns>対象組織Entity。</returns>
		private BusinessEntityResult<BEJPOrg> FindOrgByCache(int orgId) {
			// Used by the modify, code-change and erase paths to turn an OldId into the cached
			// entity, or into an error result with an empty code.
			BusinessEntityResult<BEJPOrg> resultEntity = new BusinessEntityResult<BEJPOrg>();

			// List.Find returns the first organization whose OldId matches.
			BEJPOrg jOrg = DataCache.Org.TargetList.Find(delegate(BEJPOrg item) {
				return item.OldId == orgId;
			});

			// The message is fixed and the code is an empty string, so callers that pass both
			// through return an error with no code.
			if (jOrg == null) {
				resultEntity.SetErrorInfo(string.Empty, "対象が見つかりません。");
				return resultEntity;
			}

			resultEntity.Target = jOrg;
			return resultEntity;
		}

		/// <summary>
		/// 給与部門情報を人給組織情報にコピーします。
		/// </summary>
		/// <param name="payBumon">複写元となる給与部門情報。</param>
		/// <param name="jkBumon">複写先となる人給組織情報。</param>
		private void CopyToJPOrg(BEBumon payBumon, BEJPOrg jkBumon) {
			// Only identity and display fields are copied here; hierarchy fields such as
			// ParentOldId and PayItemNameId are set by the callers.
			jkBumon.Code = payBumon.Code;
			jkBumon.Name = payBumon.Name;
			jkBumon.Kana = payBumon.Kana;
			jkBumon.NameForReport = payBumon.Name;
			jkBumon.Level = payBumon.Level;
			// The sync id is stored as text on the JK entity; ConvertToGuid parses it back when a
			// JPMasterSync row is written.
			jkBumon.JPMasterSyncId = payBumon.JPMasterSyncId.ToString();
		}

		/// <summary>
		/// 人給マスター同期のローカルシート最新化
		/// </summary>
		/// <param name="masterType">マスター種類。</param>
		/// <param name="jpOrg">追加する情報。</param>
		private void InsertLocalJPMasterSync(JPIntegrationMasterType masterType, BEJPOrg jpOrg) {
			// An OldId below 1 means the server assigned no id (for example 0), and in that case
			// no sync row is added.
			if (jpOrg.OldId < 1) {
				return;
			}

			// The new row is built and added inside the JPMasterSync lock, so the list is changed
			// only while that scope is held.
			DataCache.JPMasterSync.LockScope(delegate {
				var jpMasterSync = new BEJPMasterSync() {
					MasterType = masterType,
					MasterId = jpOrg.OldId,
					SyncId = ConvertToGuid(jpOrg.JPMasterSyncId),
				};

				// Nothing is de-duplicated, so calling this twice for the same OldId and master
				// type adds two rows.
				DataCache.JPMasterSync.TargetList.Add(jpMasterSync);
			});
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// データベース名が指定されているか。
		/// </summary>
		public bool IsDBNameNullOrEmpty {
			get {
				// Returns true both when Initialize has not yet stored m_JinjiRendo (null) and
				// when its DatabaseName is null or empty.
				return string.IsNullOrEmpty(m_JinjiRendo?.DatabaseName);
			}
		}

		/// <summary>
		/// 人給が存在するか。
		/// </summary>
		public bool JkInstalled { get; private set; }

		/// <summary>
		/// エラーコード。起動時に決定。
		/// </summary>
		public string ErrorCode { get; set; }

		/// <summary>
		/// マスター種類に対する有効な設定値。
		/// </summary>
		public ReadOnlyDictionary<JPIntegrationMasterType, AutoIntegrationFlag> AutoFlagDict { get; private set; }

		/// <summary>
		/// マスター種類に対する連携の方向。
		/// </summary>
		public ReadOnlyDictionary<JPIntegrationMasterType, AutoIntegrationDirectionType> DirectionTypeDict { get; private set; }

		/// <summary>
		/// 自動連携マスター種類のリスト。
		/// </summary>
		public override List<JPIntegrationMasterType> ActiveMasterTypeList {
			get {
				// Recomputed on every read from AutoFlagDict: the keys whose flag is Valid, as a
				// new list. It therefore reflects the dictionary that InitializeIntegrationMode
				// stored most recently.
				return AutoFlagDict
					.Where((pair) => pair.Value == AutoIntegrationFlag.Valid)
					.Select((pair) => pair.Key)
					.ToList();
			}
		}

		/// <summary>
		/// Narrows the base host to the API host type; the cast throws if the base was built with a
		/// different host type.
		/// </summary>
		private JkAutoIntegrationHostForAPI IntegrationHost {
			get {
				return (JkAutoIntegrationHostForAPI)base.IntegrationHost;
			}
		}

		/// <summary>
		/// 人事連携の対象になる種類のリスト。
		/// </summary>
		public List<JPIntegrationMasterType> IntegrationMasterTypeList { get; }

		/// <summary>
		/// 起動しているか。
		/// </summary>
		public bool IsStartedUp { get; private set; }

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 自動連携の制御クラスを初期化します。
		/// </summary>
		/// <param name="apiInfo">API用処理情報</param>
		/// <param name="integrationMasterTypeList">調査対象の人給マスター種類リスト。</param>
		/// <param name="needsExclusiveProcessJk">人給プログラムに対し排他処理を行うか。</param>
		public JkAutoIntegrationControllerForAPI(JkAutoIntegrationPayAPIProcessInfo apiInfo, List<JPIntegrationMasterType> integrationMasterTypeList, bool needsExclusiveProcessJk) : base(apiInfo) {
			// The lock flag is read only in StartUpCore, which locks JK programs only when it is
			// true.
			this.m_NeedsExclusiveProcessJk = needsExclusiveProcessJk;
			// Puts dictionaries in place from a new CheckAutoFlagsResult, so AutoFlagDict and
			// DirectionTypeDict are not null before Initialize replaces them.
			this.InitializeIntegrationMode(new CheckAutoFlagsResult());
			// StartUp without arguments and IsJkAutoIntegration without arguments use this list.
			this.IntegrationMasterTypeList = integrationMasterTypeList;
		}

		#endregion

		#region Initialize(人事連携マスター確認から人事連携で必要な人給定義プログラム確認まで実施)

		/// <summary>
		/// 人事連携に必要な人給定義プログラムの確認を行います。
		/// </summary>
		/// <returns>結果。</returns>
		public BusinessResult Initialize() {
			// The result stays a success on the manual-only path too; only a failed master read
			// makes it an error.
			BusinessResult resultEntity = new BusinessResult();
			// Reset on each call, so a second Initialize can switch back from manual-only once the
			// master is fixed.
			m_HaveToManual = false;

			//人事連携マスターの確認
			var jinjiRendoResult = CPJinjiRendoFactory.Create().Get(this.PayProcessInfo.CallerId, false);
			// On failure m_JinjiRendo, JkInstalled and both dictionaries keep their earlier
			// values.
			if (jinjiRendoResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(jinjiRendoResult.ErrorCode, jinjiRendoResult.ErrorMessage);
				return resultEntity;
			}
			m_JinjiRendo = jinjiRendoResult.Target;
			// With no database name, or with the CanNotDownload flag, the integration is
			// manual-only. The method returns success without probing the install or filling the
			// dictionaries, and StartUpCore then returns at once.
			if (String.IsNullOrEmpty(m_JinjiRendo.DatabaseName) || m_JinjiRendo.AutoFlag == AutoIntegrationFlag.CanNotDownload) {
				m_HaveToManual = true;
				return resultEntity;
			}

			// This is the only place JkInstalled is set. Because it is reached only after
			// m_JinjiRendo is assigned and the manual check has passed, a true JkInstalled means
			// m_JinjiRendo is not null.
			this.JkInstalled = this.IntegrationHost.IsAppInstalled();

			// A new result object is filled, so flags from the constructor's empty
			// CheckAutoFlagsResult do not carry over.
			var checkAutoFlagsResult = new CheckAutoFlagsResult();
			// Every value of the master type enum gets a flag from the jinji rendo master, so any
			// type can later be used as a key in AutoFlagDict.
			foreach (JPIntegrationMasterType masterType in Enum.GetValues(typeof(JPIntegrationMasterType))) {
				//人事連携マスターからフラグを取得
				checkAutoFlagsResult.AutoFlagDict[masterType] = GetAutoMode(m_JinjiRendo, masterType);
				// Only Org receives a direction, so DirectionTypeDict holds an Org key after this
				// step; FindAllIsRendo reads only that key.
				if (masterType == JPIntegrationMasterType.Org) {
					//人事連携マスターから部門の方向を取得
					checkAutoFlagsResult.DirectionDict[masterType] = GetDirectionType(m_JinjiRendo, masterType);
				}
			}
			// Both dictionaries are replaced together; StartUpCore replaces them again from
			// CheckIntegrationSettings.
			this.InitializeIntegrationMode(checkAutoFlagsResult);

			return resultEntity;
		}

		#endregion

		#region StartUp(人事連携に必要な人給定義プログラムの確認)

		/// <summary>
		/// 人事連携に必要な人給定義プログラムの確認を行います。
		/// </summary>
		/// <returns>結果。</returns>
		public BusinessResult StartUp() {
			// Checks the master type list given to the constructor, with the code length and
			// company sync checks turned on.
			return StartUp(this.IntegrationMasterTypeList);
		}

		/// <summary>
		/// 人事連携に必要な人給定義プログラムの確認を行います。
		/// </summary>
		/// <param name="integrationMasterTypeList">人事連携的にOKのマスター種類リスト</param>
		/// <returns>結果。</returns>
		public BusinessResult StartUp(IEnumerable<JPIntegrationMasterType> integrationMasterTypeList) {
			// Same chain of checks, but for a caller-supplied list, with the code length and
			// company sync checks turned on.
			return StartUpCore(integrationMasterTypeList, true);
		}

		/// <summary>
		/// 人事連携に必要な人給定義プログラムの確認を行います。
		/// </summary>
		/// <param name="integrationMasterTypeList">人事連携的にOKのマスター種類リスト</param>
		/// <returns>結果。</returns>
		public BusinessResult StartUpWithoutCodeLengthAndComp(IEnumerable<JPIntegrationMasterType> integrationMasterTypeList) {
			// Same chain of checks without the final code length and company sync block; the
			// program lock can still run.
			return StartUpCore(integrationMasterTypeList, false);
		}

		/// <summary>
		/// 人事連携に必要な人給定義プログラムの確認を行います。
		/// </summary>
		/// <param name="integrationMasterTypeList">人事連携的にOKのマスター種類リスト</param>
		/// <param name="checksCodeLengthAndComp">コード桁数と法人コードの比較をするか</param>
		/// <returns>結果。</returns>
		private BusinessResult StartUpCore(IEnumerable<JPIntegrationMasterType> integrationMasterTypeList, bool checksCodeLengthAndComp) {
			// Each check returns at the first failure, and IsStartedUp is set only on the success
			// paths, so after an error it keeps its earlier value.
			BusinessResult resultEntity = new BusinessResult();

			//人事連携マスターのの連携の設定等で手動確定されている場合
			if (m_HaveToManual) {
				// Manual-only, as decided in Initialize: this counts as started, and nothing on
				// the JK side is checked or locked.
				this.IsStartedUp = true;
				return resultEntity;
			}

			//人給がインストールされていない場合
			if (!this.JkInstalled) {
				// With JK not installed, the result is treated as started successfully, and no
				// version, lock or code checks run.
				this.IsStartedUp = true;
				return resultEntity;
			}

			//人給定義プログラムのライセンス・オプション整合性確認
			if (this.IntegrationHost.Intialize().Status == BusinessStatus.Error) {
				// Codes are ErrorCode plus a suffix: with ErrorCode "E", this result carries
				// "E945". Several unrelated setup failures below share this same 945 code and
				// message.
				resultEntity.SetErrorInfo(this.ErrorCode + "945", ErrorMessageConstraint.GetJkAutoIntegrationIncompleteMessage());
				return resultEntity;
			}

			//セットアップや再構築直後の場合
			BusinessBoolResult setupVerificationResult = this.CheckSystemArea();
			// An error from CheckSystemArea passes its own code through; a plain false, meaning
			// setup is not complete, becomes the generic 945.
			if (setupVerificationResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(setupVerificationResult.ErrorCode, setupVerificationResult.ErrorMessage);
				return resultEntity;
			}
			if (!setupVerificationResult.BusinessValue) {
				resultEntity.SetErrorInfo(this.ErrorCode + "945", ErrorMessageConstraint.GetJkAutoIntegrationIncompleteMessage());
				return resultEntity;
			}

			//自動ログオン
			BusinessEntityResult<List<BECommonDataArea>> logOnResult = this.IntegrationHost.LogOnSystemBuiltinUser();
			// Remote failures from here on keep their own code, and the message is prefixed with
			// the JK application name and a line break.
			if (logOnResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(logOnResult.ErrorCode, JkAutoIntegrationDefine.JkAppName + "でエラーが発生しました。" + Environment.NewLine + logOnResult.ErrorMessage);
				return resultEntity;
			}

			//人事連携マスターにあるデータエリアを指定
			BusinessResult selectDataAreaResult = this.IntegrationHost.SelectDataArea(m_JinjiRendo.DatabaseName);
			// Selects the data area named in the jinji rendo master. m_JinjiRendo is not null
			// here, because JkInstalled is true only after Initialize stored it.
			if (selectDataAreaResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(selectDataAreaResult.ErrorCode, JkAutoIntegrationDefine.JkAppName + "でエラーが発生しました。" + Environment.NewLine + selectDataAreaResult.ErrorMessage);
				return resultEntity;
			}

			//本登録状態の確認
			BusinessResult sessionlessResult = this.IntegrationHost.CheckSessionlessConstraint();
			// Checks the registration state on the JK side; a failure is reported with the same
			// app-name prefix as the logon.
			if (sessionlessResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(sessionlessResult.ErrorCode, JkAutoIntegrationDefine.JkAppName + "でエラーが発生しました。" + Environment.NewLine + sessionlessResult.ErrorMessage);
				return resultEntity;
			}

			//給与側の人事連携に関する設定を人事連携マスター（人給）から取得
			BusinessEntityResult<BEPayIntegrationSetting> getSettingResult = this.GetSetting();
			// The pay-side integration settings read here feed both the flag check and the version
			// and code length checks below.
			if (getSettingResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(getSettingResult.ErrorCode, getSettingResult.ErrorMessage);
				return resultEntity;
			}
			BEPayIntegrationSetting payIntegrationSetting = getSettingResult.Target;

			//各連携フラグの確認
			CheckAutoFlagsResult checkAutoFlagsResult = this.CheckIntegrationSettings(m_JinjiRendo, payIntegrationSetting, true);
			// Flags are recomputed against the pay settings and replace the dictionaries from
			// Initialize. Any error here collapses to 945 and does not pass on its own message.
			if (checkAutoFlagsResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(this.ErrorCode + "945", ErrorMessageConstraint.GetJkAutoIntegrationIncompleteMessage());
				return resultEntity;
			}
			this.InitializeIntegrationMode(checkAutoFlagsResult);

			// Keeps the requested types that are Valid, and drops Org when its direction is ToPay,
			// so only pay-to-JK work counts.
			List<JPIntegrationMasterType> jpImportIntegrationIsRendoList = this.FindAllIsRendo(integrationMasterTypeList);

			//全部が連携手動(※人事連携で自動連携でないものの人給に対しては何もしない)
			if (jpImportIntegrationIsRendoList.Count <= 0) {
				// When no requested type needs pay-to-JK sync, startup succeeds without the
				// version checks, the program lock or the code checks.
				this.IsStartedUp = true;
				return resultEntity;
			}

			//旧人給ver.1以下の場合
			if (!IntegrationHost.ValidateJkVersion()) {
				// Rejects a JK version too old for automatic integration.
				resultEntity.SetErrorInfo(this.ErrorCode + "945", ErrorMessageConstraint.GetJkAutoIntegrationIncompleteMessage());
				return resultEntity;
			}

			//人給と制度変更ハッシュ値の不一致(必要ならば)
			if (!IntegrationHost.ValidatePayVersion(payIntegrationSetting)) {
				// Compares the pay version information from the settings against JK, and fails
				// with 945 if they do not match.
				resultEntity.SetErrorInfo(this.ErrorCode + "945", ErrorMessageConstraint.GetJkAutoIntegrationIncompleteMessage());
				return resultEntity;
			}

			// Only types that passed FindAllIsRendo are locked.
			if (this.m_NeedsExclusiveProcessJk) {
				//人給プログラムの排他処理
				BIExclusiveProcessResult lockResult = this.LockProgram(jpImportIntegrationIsRendoList);
				if (lockResult.Status == BusinessStatus.Error) {
					// Conflicts come back as 970, with each blocking program shown as
					// "ProgramName（UserName）" in the message.
					resultEntity.SetErrorInfo(this.ErrorCode + "970", ErrorMessageConstraint.GetJkAutoIntegrationExclusiveProcessJkMessage(lockResult.ConflictedPrograms.ConvertAll((be) => be.ProgramName + "（" + be.UserName + "）")));
					return resultEntity;
				}
			}

			// StartUpWithoutCodeLengthAndComp passes false, which skips both the digit-count check
			// and the company sync check.
			if (checksCodeLengthAndComp) {
				//給与側のコード桁数・法人コードと人給にあるものとの整合性
				if (!String.IsNullOrEmpty(this.CheckSyncCodeLength(m_JinjiRendo, payIntegrationSetting))) {
					// The base overload returns text describing a mismatch, and any non-empty text
					// counts as failure with code 955.
					resultEntity.SetErrorInfo(this.ErrorCode + "955", ErrorMessageConstraint.GetJkAutoIntegrationSyncFailCodeDigitMessage());
					return resultEntity;
				}

				//法人だけはマスター同期チェック
				if (this.AutoFlagDict[JPIntegrationMasterType.Comp] == AutoIntegrationFlag.Valid) {
					// Runs only when the company master is set to Valid. Any pay company data not
					// yet synced blocks startup.
					var hasNotSyncResult = this.CheckCompSync();
					if (hasNotSyncResult.Status == BusinessStatus.Error) {
						resultEntity.SetErrorInfo(hasNotSyncResult.ErrorCode, hasNotSyncResult.ErrorMessage);
						return resultEntity;
					}
					// False means unsynced company data exists, reported as 960.
					if (!hasNotSyncResult.BusinessValue) {
						resultEntity.SetErrorInfo(this.ErrorCode + "960", ErrorMessageConstraint.GetJkAutoIntegrationSyncFailCompMessage());
						return resultEntity;
					}
				}
			}

			// Reached only after every check that applies has passed.
			this.IsStartedUp = true;
			return resultEntity;
		}

		private BIExclusiveProcessResult LockProgram(List<JPIntegrationMasterType> integrationMasterTypeList) {
			// Thin pass-through to the host, so StartUpCore does not touch the host type directly.
			return this.IntegrationHost.LockProgram(integrationMasterTypeList);
		}

		private BusinessBoolResult CheckCompSync() {
			// Starts as true (in sync); it becomes false only when the comparison finds unsynced
			// data.
			BusinessBoolResult resultEntity = new BusinessBoolResult { BusinessValue = true };

			//給与で未登録のデータがあるか
			BusinessEntityResult<CompareSyncResult> payHasNotSyncResult = this.CompareMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Comp });
			// A comparison error keeps its own code and message, and BusinessValue stays true.
			if (payHasNotSyncResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(payHasNotSyncResult.ErrorCode, payHasNotSyncResult.ErrorMessage);
				return resultEntity;
			}
			// Only the company master type is compared, so unsynced data of other types does not
			// affect this result.
			if (payHasNotSyncResult.Target.ExistsNotSyncData()) {
				resultEntity.BusinessValue = false;
				return resultEntity;
			}

			return resultEntity;
		}


		#endregion

		#region CheckSync(給与側の対象種類リストに対し人給側に同期していない種類がないか確認)

		/// <summary>
		/// 給与側と連携するコードの桁数が人給の法人情報にある桁数と一致しているか確認。
		/// </summary>
		/// <param name="kaisha">給与側の法人情報。</param>
		/// <returns>結果。</returns>
		public BusinessResult CheckSyncCodeLength(BEKaisha kaisha) {
			// The public overload checks digit counts against the cached JK company record and the
			// current active types, not against the pay integration settings.
			BusinessResult resultEntity = new BusinessResult();

			// A missing company cache throws InvalidOperationException rather than returning an
			// error result.
			BEJPComp jpComp = DataCache.Comp.Target;
			if (jpComp == null) {
				//人給と連携していることが確実な状態なので発生しないはず
				throw new InvalidOperationException("人事の会社基本情報が取得されていません。");
			}

			//法人か部門
			if (this.ActiveMasterTypeList.Contains(JPIntegrationMasterType.Comp)
				|| this.ActiveMasterTypeList.Contains(JPIntegrationMasterType.Org)) {

				// Department digits are compared when Comp or Org is active. With only Staff
				// active, this check is skipped.
				if (kaisha.BumonCodeKeta != jpComp.OrgCodeLength) {
					resultEntity.SetErrorInfo(this.ErrorCode + "955", ErrorMessageConstraint.GetJkAutoIntegrationSyncFailCodeDigitMessage());
					return resultEntity;
				}
			}

			if (this.ActiveMasterTypeList.Contains(JPIntegrationMasterType.Comp)
				|| this.ActiveMasterTypeList.Contains(JPIntegrationMasterType.Staff)) {

				// Staff digits are compared when Comp or Staff is active, so with Comp active both
				// counts are checked, and the first mismatch returns 955.
				if (kaisha.ShainCodeKeta != jpComp.StaffCodeLength) {
					resultEntity.SetErrorInfo(this.ErrorCode + "955", ErrorMessageConstraint.GetJkAutoIntegrationSyncFailCodeDigitMessage());
					return resultEntity;
				}
			}

			return resultEntity;
		}

		#endregion

		#region 連携初期化のヘルパー

		/// <summary>
		/// 連携対象の混合モードを初期化。
		/// </summary>
		/// <param name="checkAutoFlagsResult"></param>
		private void InitializeIntegrationMode(CheckAutoFlagsResult checkAutoFlagsResult) {
			// ReadOnlyDictionary wraps the given dictionaries without copying them, so later
			// changes to checkAutoFlagsResult's dictionaries would show through these properties.
			this.AutoFlagDict = new ReadOnlyDictionary<JPIntegrationMasterType, AutoIntegrationFlag>(checkAutoFlagsResult.AutoFlagDict);
			this.DirectionTypeDict = new ReadOnlyDictionary<JPIntegrationMasterType, AutoIntegrationDirectionType>(checkAutoFlagsResult.DirectionDict);
		}

		/// <summary>
		/// 自動になっていて、給与側から人給側へ連携したい自動の対象を抽出。
		/// </summary>
		/// <param name="masterTypeList">マスター種類リスト。</param>
		/// <returns>[引数にある]、[設定が自動]、[組織連携が給与から人事ではないもの]のみが含まれるリスト。</returns>
		private List<JPIntegrationMasterType> FindAllIsRendo(IEnumerable<JPIntegrationMasterType> masterTypeList) {
			// Each requested type is looked up with the indexer, so a type missing from
			// AutoFlagDict throws. The Org direction is read only when the type is Org. Example:
			// {Org, Staff}, both Valid, Org direction ToPay gives {Staff}.
			return masterTypeList
				.Where((masterType) => this.AutoFlagDict[masterType] == AutoIntegrationFlag.Valid
				&& !(masterType == JPIntegrationMasterType.Org && this.DirectionTypeDict[JPIntegrationMasterType.Org] == AutoIntegrationDirectionType.ToPay)
				).ToList();
		}

		public override AutoIntegrationDirectionType GetDirectionType(JPIntegrationMasterType masterType) {
			// Uses the indexer, so a master type with no stored direction throws
			// KeyNotFoundException.
			return this.DirectionTypeDict[masterType];
		}

		/// <summary>
		/// 人事連携に必要な人給定義プログラムがある自動連携の種類が自動連携の対象種類にあるか。
		/// </summary>
		/// <returns>対象種類があるか。</returns>
		public bool IsJkAutoIntegration() {
			// True when at least one active type is also in the constructor list. Example: active
			// {Org}, list {Org, Staff} gives true; active {Comp}, list {Staff} gives false.
			return this.ActiveMasterTypeList.Intersect(this.IntegrationMasterTypeList).Any();
		}

		/// <summary>
		/// 指定した人事連携マスター種類が自動連携の対象種類にあるか。
		/// </summary>
		/// <param name="jpIntegrationMasterTypes">指定の対象となる種類リスト。</param>
		/// <returns>対象種類があるか。</returns>
		public bool IsJkAutoIntegration(List<JPIntegrationMasterType> jpIntegrationMasterTypes) {
			// Same overlap test, against a list from the caller.
			return this.ActiveMasterTypeList.Intersect(jpIntegrationMasterTypes).Any();
		}

		/// <summary>
		/// 人給ロック状態をAPI結果に変える。
		/// </summary>
		/// <param name="jkResult">人給ロック結果。</param>
		/// <returns></returns>
		public BusinessResult CreateAPIResultFromLockJk(BusinessResult jkResult) {
			// Any lock error becomes 965 with a fixed message, and the original code and message
			// are dropped. A successful lock yields an empty success result.
			BusinessResult resultEntity = new BusinessResult();

			if (jkResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(this.ErrorCode + "965", ErrorMessageConstraint.GetJkAutoIntegrationLockJkMessage());
			}

			return resultEntity;
		}

		/// <summary>
		/// 人事連携マスター同期を比較して同期が取れているかどうかを確認します。
		/// </summary>
		/// <param name="payMasterSync">給与固有IDとその種類から対象を絞り込むための情報。</param>
		/// <param name="jkMasterSync">給与固有IDとその種類から対象を絞り込むための情報。</param>
		/// <returns>結果。</returns>
		public BusinessResult CheckSyncMatch(BEJPMasterSync payMasterSync, BEJPMasterSync jkMasterSync) {
			// A null pay record leaves the pay list empty, which makes the list overload throw; a
			// null JK record just means an empty JK side.
			List<BEJPMasterSync> payMasterSyncs = new List<BEJPMasterSync>();
			if (payMasterSync != null) {
				payMasterSyncs.Add(payMasterSync);
			}
			List<BEJPMasterSync> jkMasterSyncs = new List<BEJPMasterSync>();
			if (jkMasterSync != null) {
				jkMasterSyncs.Add(jkMasterSync);
			}
			// The single-record overload forwards to the list overload, so both run the same
			// comparison.
			return this.CheckSyncMatch(payMasterSyncs, jkMasterSyncs);
		}

		/// <summary>
		/// 人事連携マスター同期を比較して同期が取れているかどうかを確認します。
		/// </summary>
		/// <param name="payMasterSyncs">給与固有IDとその種類から対象を絞り込むための情報。</param>
		/// <param name="jkMasterSyncs">給与固有IDとその種類から対象を絞り込むための情報。</param>
		/// <returns>結果。</returns>
		public BusinessResult CheckSyncMatch(List<BEJPMasterSync> payMasterSyncs, List<BEJPMasterSync> jkMasterSyncs) {
			// An empty pay side is refused with an exception, while an empty JK list is accepted.
			if (payMasterSyncs == null || payMasterSyncs.Count == 0) {
				throw new TormetoArgumentException("給与側の人給マスター同期にnullや要素0のリストは指定できません。");
			}

			BusinessResult resultEntity = new BusinessResult();

			// 同期情報の比較
			var comparator = new CompareSyncResult(payMasterSyncs, jkMasterSyncs);
			// Both sides come from one comparator built over the two lists.
			var payResult = comparator.PayData;
			var jkResult = comparator.JkData;

			//同期失敗(本来不要だが保険的に残す)
			if (payResult.ConnectErrorList.Count > 0 || jkResult.ConnectErrorList.Count > 0) {
				// Connection errors and content differences both return the same 950 code and
				// message, so callers cannot tell them apart by code.
				resultEntity.SetErrorInfo(this.ErrorCode + "950", ErrorMessageConstraint.GetJkAutoIntegrationSyncFailMessage());
				return resultEntity;
			}

			//同期失敗
			if (payResult.DifferenceSyncList.Count > 0 || jkResult.DifferenceSyncList.Count > 0) {
				// Any difference on either side counts as out of sync.
				resultEntity.SetErrorInfo(this.ErrorCode + "950", ErrorMessageConstraint.GetJkAutoIntegrationSyncFailMessage());
				return resultEntity;
			}

			return resultEntity;
		}

		#endregion

		#region 参照登録チェック

		/// <summary>
		/// 自動連携で消せないはずのものが給与側か人給側にないか確認。
		/// </summary>
		/// <param name="payRefferdInfo">給与側の人事連携マスター種類で参照されている場合のリスト。</param>
		/// <param name="jkReferredInfo">人給側の人事連携マスター種類で参照されている場合のリスト。</param>
		/// <returns>結果。</returns>
		public BusinessResult CheckReferred(TORMETO.Pay.BusinessEntity.Master.BEReferredInfo payRefferdInfo, BEReferredInfo jkReferredInfo) {
			// Checks the pay side first and the JK side second, returning the first error; an
			// empty success means neither side has an undeletable reference.
			BusinessResult resultEntity = new BusinessResult();

			//給与側に削除できない参照があるか。
			var payReferList = new List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo> { payRefferdInfo };
			// The single pay record is wrapped in a one-item list so the shared list checker can
			// be used.
			BusinessResult payResult = this.CheckPayReferred(payReferList);
			if (payResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(payResult.ErrorCode, payResult.ErrorMessage);
				return resultEntity;
			}

			//人給側に削除できない参照があるか。
			var jkReferList = new List<BEReferredInfo> { jkReferredInfo };
			// The JK side is checked only after the pay side passes.
			BusinessResult jkResult = this.CheckJkReferred(jkReferList);
			if (jkResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(jkResult.ErrorCode, jkResult.ErrorMessage);
				return resultEntity;
			}

			return resultEntity;
		}

		/// <summary>
		/// 自動連携(社員)で消せないはずのものが給与側か人給側にないか確認。
		/// </summary>
		/// <param name="payRefferdInfos">給与側の人事連携マスター種類で参照されている場合のリスト。</param>
		/// <param name="jkReferredInfos">人給側の人事連携マスター種類で参照されている場合のリスト。</param>
		/// <returns>結果。</returns>
		public BusinessResult CheckReferredForStaff(List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo> payRefferdInfos, List<BEReferredInfo> jkReferredInfos) {
			// List form of CheckReferred for staff, with the same order: the pay side first, then
			// the JK side.
			BusinessResult resultEntity = new BusinessResult();

			//給与側に削除できない参照があるか。
			BusinessResult payResult = this.CheckPayReferred(payRefferdInfos);
			if (payResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(payResult.ErrorCode, payResult.ErrorMessage);
				return resultEntity;
			}

			//人給側に削除できない参照があるか。
			BusinessResult jkResult = this.CheckJkReferred(jkReferredInfos);
			if (jkResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(jkResult.ErrorCode, jkResult.ErrorMessage);
				return resultEntity;
			}

			return resultEntity;
		}

		/// <summary>
		/// 給与側に削除できない参照があるか。
		/// </summary>
		/// <param name="payRefferdInfos">給与側の人事連携マスター種類で参照されている場合のリスト。</param>
		/// <returns>結果。</returns>
		private BusinessResult CheckPayReferred(List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo> payRefferdInfos) {
			// Stops at the first record that has undeletable references, so the message names only
			// that record's references.
			BusinessResult resultEntity = new BusinessResult();

			foreach (TORMETO.Pay.BusinessEntity.Master.BEReferredInfo payRefferdInfo in payRefferdInfos) {
				// A null or empty UndeletableReferEntityType list means the record can be deleted.
				if (payRefferdInfo.UndeletableReferEntityType != null && payRefferdInfo.UndeletableReferEntityType.Count > 0) {
					resultEntity.SetErrorInfo(this.ErrorCode + "633", ErrorMessageConstraint.GetJkAutoIntegrationReferredPayMessage(
						TORMETO.BaseFramework.Tool.GetEnumFieldText(payRefferdInfo.ReferredEntityType),
						payRefferdInfo.UndeletableReferEntityType.ConvertAll((v) => TORMETO.BaseFramework.Tool.GetEnumFieldText(v))));
					return resultEntity;
				}
			}

			return resultEntity;
		}

		/// <summary>
		/// 人給側に削除できない参照があるか。
		/// </summary>
		/// <param name="jkReferredInfos">人給側の人事連携マスター種類で参照されている場合のリスト。</param>
		/// <returns>結果。</returns>
		private BusinessResult CheckJkReferred(List<BEReferredInfo> jkReferredInfos) {
			// The JK side holds entity type names as strings, which are parsed into
			// ReferEntityType for display text.
			BusinessResult resultEntity = new BusinessResult();

			foreach (BEReferredInfo jkReferredInfo in jkReferredInfos) {
				// Enum.Parse throws ArgumentException on a name that is not a ReferEntityType
				// member; a match returns error code 634.
				if (jkReferredInfo.UndeletableReferEntityTypeList != null && jkReferredInfo.UndeletableReferEntityTypeList.Count > 0) {
					resultEntity.SetErrorInfo(this.ErrorCode + "634", ErrorMessageConstraint.GetJkAutoIntegrationReferredJkMessage(
						TORMETO.BaseFramework.Tool.GetEnumFieldText((ReferEntityType)Enum.Parse(typeof(ReferEntityType), jkReferredInfo.ReferredEntityType)),
						jkReferredInfo.UndeletableReferEntityTypeList.ConvertAll((v) => TORMETO.BaseFramework.Tool.GetEnumFieldText((ReferEntityType)Enum.Parse(typeof(ReferEntityType), v)))));
					return resultEntity;
				}
			}

			return resultEntity;
		}

		#endregion

		#region 社員更新サポート(一部)

		/// <summary>
		/// 複数社員更新(社保等級・社保都道府県)
		/// </summary>
		/// <param name="shainInfoList">更新する情報の入った給与側の社員情報リスト。</param>
		/// <param name="payMasterSyncList">給与側の社員不変IDチェック用リスト。</param>
		/// <param name="masterInfo">同じ種類として比較が必要なマスター情報。</param>
		/// <returns>結果。</returns>
		public BusinessResult BatchModifyStaffShahoTokyu(List<BEShainInformation> shainInfoList, List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo) {
			// The batch is sent as a StaffShaho update, and the same one-item list drives
			// CreateCopyToSaffInformation and BatchModifyStaff.
			List<JPIntegrationMasterType> targetMasterType = new List<JPIntegrationMasterType>() { JPIntegrationMasterType.StaffShaho };
			// The copy settings are built once and used for every staff member in the loop.
			BECopyToStaffInformation copyTo = this.CreateCopyToSaffInformation(targetMasterType, payMasterSyncList, masterInfo, false);

			// Collects one modified JK staff entity per pay employee; the list is sent to the JK
			// side only after every employee has been matched.
			List<BEJPStaff> jkStaffList = new List<BEJPStaff>();

			//全部
			Dictionary<int, BEJPStaff> cachedJkStaffs = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
			// Keeps the staff-type sync rows and uses only the first master-type group, in order
			// of first appearance. First throws when there is no staff row, and a duplicate
			// MasterId within that group makes ToDictionary throw.
			Dictionary<int, BEJPMasterSync> payMasterMapper = payMasterSyncList
					.Where(masterSync => JkAutoIntegrationTool.IsStaffMasterType(masterSync.MasterType))
					.ToLookup(masterSync => masterSync.MasterType)
					.First()
					.ToDictionary(masterSync => masterSync.MasterId, masterSync => masterSync);

			// An employee whose id has no sync row makes the indexer throw KeyNotFoundException.
			foreach (BEShainInformation shainInfo in shainInfoList) {
				// 1. 社員のマスター同期から不変IDを取得
				int staffNoChangeId = payMasterMapper[shainInfo.Id].PairMasterId;

				// 2. 不変IDで人給の情報取得
				BEJPStaff jkStaff = null;
				// The JK staff is looked up by the sync row's PairMasterId against cached Id. One
				// miss ends the whole batch before anything is sent.
				if (!cachedJkStaffs.TryGetValue(staffNoChangeId, out jkStaff)) {
					BusinessResult notExistResult = JkIntegrationControllerBase.CreateNotExistResult();
					// The not-found error is copied into an entity result that holds no list; this
					// is returned as the method's BusinessResult.
					return new BusinessEntityResult<List<BEJPStaff>> { ErrorCode = notExistResult.ErrorCode, ErrorMessage = notExistResult.ErrorMessage };
				}

				// 3. ２.のEntityをコピー
				BEJPStaff newJkStaff = jkStaff.Clone() as BEJPStaff;

				// 4. 変更値を集めたEntityで上書き
				JkIntegrationValueCopier_ToJk.CopyToStaffShahoTokyu(shainInfo, newJkStaff, copyTo);

				// 5. 加えたい情報を追加
				jkStaffList.Add(newJkStaff);
			}

			// 6. 複数登録実行
			return this.BatchModifyStaff(targetMasterType, jkStaffList);
		}

		/// <summary>
		/// 複数社員更新(社保資格喪失等級)
		/// </summary>
		/// <param name="shainInfoList">更新する情報の入った給与側の社員情報リスト。</param>
		/// <param name="payMasterSyncList">給与側の社員不変IDチェック用リスト。</param>
		/// <returns>結果。</returns>
		public BusinessResult BatchModifyStaffShahoShikakuSoshitsu(List<BEShainInformation> shainInfoList, List<BEJPMasterSync> payMasterSyncList) {

			// Same steps as BatchModifyStaffShahoTokyu, but the copier needs no copy settings.
			List<JPIntegrationMasterType> targetMasterType = new List<JPIntegrationMasterType>() { JPIntegrationMasterType.StaffShaho };
			// Collects one modified entity per employee, sent only after every employee has been
			// matched.
			List<BEJPStaff> jkStaffList = new List<BEJPStaff>();

			//全部
			Dictionary<int, BEJPStaff> cachedJkStaffs = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
			// Same mapping as above: the first staff master-type group only, keyed by pay
			// MasterId. No staff row, or a duplicate MasterId, throws.
			Dictionary<int, BEJPMasterSync> payMasterMapper = payMasterSyncList
					.Where(masterSync => JkAutoIntegrationTool.IsStaffMasterType(masterSync.MasterType))
					.ToLookup(masterSync => masterSync.MasterType)
					.First()
					.ToDictionary(masterSync => masterSync.MasterId, masterSync => masterSync);

			// Each employee needs a sync row, or the indexer throws.
			foreach (BEShainInformation shainInfo in shainInfoList) {
				// 1. 社員のマスター同期から不変IDを取得
				int staffNoChangeId = payMasterMapper[shainInfo.Id].PairMasterId;

				// 2. 不変IDで人給の情報取得
				BEJPStaff jkStaff = null;
				// A cached JK staff with the paired id is required; otherwise the batch ends with
				// a not-found error before any update.
				if (!cachedJkStaffs.TryGetValue(staffNoChangeId, out jkStaff)) {
					BusinessResult notExistResult = JkIntegrationControllerBase.CreateNotExistResult();
					// The error result carries only the code and message from
					// CreateNotExistResult.
					return new BusinessEntityResult<List<BEJPStaff>> { ErrorCode = notExistResult.ErrorCode, ErrorMessage = notExistResult.ErrorMessage };
				}

				// 3. ２.のEntityをコピー
				BEJPStaff newJkStaff = jkStaff.Clone() as BEJPStaff;

				// 4. 変更値を集めたEntityで上書き
				JkIntegrationValueCopier_ToJk.CopyToStaffShahoShikakuSoshitsu(shainInfo, newJkStaff);

				// 5. 加えたい情報を追加
				jkStaffList.Add(newJkStaff);
			}

			// 6. 複数登録実行
			return this.BatchModifyStaff(targetMasterType, jkStaffList);
		}

		#endregion

		#region 社員画像

		/// <summary>
		/// 社員画像情報を新規登録を行います。
		/// </summary>
		/// <param name="payImage">作成する社員画像の情報。</param>
		/// <param name="jkStaffId">人給IDから得た登録先の社員のキャッシュID。</param>
		/// <returns>登録結果。</returns>
		public BusinessResult CreateStaffImage(BEShainImage payImage, int jkStaffId) {
			// The JK staff is found by cache id, a new image record is created remotely, and the
			// returned image is then added to the cached staff's image and index lists.
			BusinessResult resultEntity = new BusinessResult();

			// 1. 社員のマスター同期から不変IDを取得して人給の情報取得
			BusinessEntityResult<BEJPStaff> jkStaffResult = FindJkStaffCache(jkStaffId);
			// A missing cached staff is reported with an empty error code, before any remote call.
			if (jkStaffResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(jkStaffResult.ErrorCode, jkStaffResult.ErrorMessage);
				return resultEntity;
			}

			// 2. １.のEntityをコピー
			BEJPStaff jkStaff = (BEJPStaff)jkStaffResult.Target.Clone();

			// 3. 画像情報 + 入力情報 で人給の情報携帯のみ可変性IDを抜いた画像情報を作る
			BEJPStaffImage jkStaffImage = this.CreateJPStaffImage(jkStaff, ConvertToBuiltinType(payImage.Type), OperationType.Create);

			// Adds the image bytes, hash and sync id to the skeleton that holds only type, staff
			// id and update time.
			CopyToStaffImage(payImage, jkStaffImage);

			// 4. APIでデータを登録
			BusinessEntityResult<BEJPStaffImage> createResult = IntegrationHost.CreateStaffImageProxy().Create(jkStaffImage);

			// A failed create leaves the staff cache and the sync rows unchanged.
			if (createResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
				return resultEntity;
			}

			// The server result supplies the image Id and UpdateTime, which go into the cache.
			BEJPStaffImage createdImage = createResult.Target;

			// The staff is matched by the returned StaffId; its full image list, its index list
			// and its UpdateTime are all updated.
			DataCache.Staff.LockScope(delegate {
				BEJPStaff targetStaff = DataCache.Staff.TargetList.Find(delegate (BEJPStaff staff) {
					return staff.Id == createdImage.StaffId;
				});

				// The index entry keeps only Id, BuiltinType and UpdateTime, via
				// ConvertToImageIndex.
				targetStaff.ImageList.Add(createdImage);
				targetStaff.ImageIndexList.Add(ConvertToImageIndex(createdImage));
				targetStaff.UpdateTime = createdImage.UpdateTime;
			});

			// Runs after the remote create and cache update. If no sync row matches the staff and
			// image type, the exception raised here does not undo those earlier steps.
			this.UpdateDataCacheJPMasterSync(jkStaffImage, jkStaffImage.JPMasterSyncId);

			return resultEntity;
		}

		/// <summary>
		/// 社員画像情報を変更を行います。
		/// </summary>
		/// <param name="payImage">変更する社員画像の情報。</param>
		/// <param name="jkStaffId">人給IDから得た登録先の社員のキャッシュID。</param>
		/// <returns>変更結果。</returns>
		public BusinessResult ModifyStaffImage(BEShainImage payImage, int jkStaffId) {
			// The steps match CreateStaffImage, except that the existing image is located by type
			// and then replaced in both cached lists.
			BusinessResult resultEntity = new BusinessResult();

			// 1. 社員のマスター同期から不変IDを取得して人給の情報取得
			BusinessEntityResult<BEJPStaff> jkStaffResult = FindJkStaffCache(jkStaffId);
			// A missing cached staff returns an error before the image lookup.
			if (jkStaffResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(jkStaffResult.ErrorCode, jkStaffResult.ErrorMessage);
				return resultEntity;
			}

			// 2. １.のEntityをコピー
			BEJPStaff jkStaff = (BEJPStaff)jkStaffResult.Target.Clone();

			// 3. 画像情報 + 入力情報 で人給の情報携帯のみ可変性IDも含む画像情報を作る
			BEJPStaffImage jkStaffImage = this.CreateJPStaffImage(jkStaff, ConvertToBuiltinType(payImage.Type), OperationType.Modify);

			// Overwrites the image bytes, hash and sync id on the image found by
			// CreateJPStaffImage.
			CopyToStaffImage(payImage, jkStaffImage);

			// 4. APIでデータを登録
			BusinessEntityResult<BEJPStaffImage> modifyResult = IntegrationHost.CreateStaffImageProxy().Modify(jkStaffImage);

			// A failed modify leaves both cached image lists unchanged.
			if (modifyResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
				return resultEntity;
			}

			// The server result replaces the cached image, keyed by its Id.
			BEJPStaffImage modifiedImage = modifyResult.Target;

			// Both image lists are updated by Id inside the staff lock.
			DataCache.Staff.LockScope(delegate {
				BEJPStaff targetStaff = DataCache.Staff.TargetList.Find(delegate (BEJPStaff staff) {
					return staff.Id == modifiedImage.StaffId;
				});

				// Removing by Id before adding keeps a single entry per image Id in ImageList.
				targetStaff.ImageList.RemoveAll(delegate (BEJPStaffImage image) {
					return image.Id == modifiedImage.Id;
				});
				targetStaff.ImageList.Add(modifiedImage);

				// The index list is rebuilt the same way, so the index agrees with the image list.
				targetStaff.ImageIndexList.RemoveAll(delegate (BEJPStaffImageIndex imageIndex) {
					return imageIndex.Id == modifiedImage.Id;
				});
				targetStaff.ImageIndexList.Add(ConvertToImageIndex(modifiedImage));

				// The staff's UpdateTime follows the modified image's UpdateTime.
				targetStaff.UpdateTime = modifiedImage.UpdateTime;
			});

			// The sync row for this staff and image type takes the pay image's sync id.
			this.UpdateDataCacheJPMasterSync(jkStaffImage, jkStaffImage.JPMasterSyncId);

			return resultEntity;
		}

		/// <summary>
		/// 社員画像を人給上から削除を行います。
		/// </summary>
		/// <param name="payImage">削除する社員画像の情報。</param>
		/// <param name="jkStaffId">人給IDから得た登録先の社員のキャッシュID。</param>
		/// <returns>削除結果。</returns>
		public BusinessResult EraseStaffImage(BEShainImage payImage, int jkStaffId) {
			// The existing image is located by type, erased remotely, and then removed from both
			// cached lists. The erase returns only a timestamp, which becomes the staff's
			// UpdateTime.
			BusinessResult resultEntity = new BusinessResult();

			// 1. 社員のマスター同期から不変IDを取得して人給の情報取得
			BusinessEntityResult<BEJPStaff> jkStaffResult = this.FindJkStaffCache(jkStaffId);
			// A missing cached staff returns an error before the image lookup.
			if (jkStaffResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(jkStaffResult.ErrorCode, jkStaffResult.ErrorMessage);
				return resultEntity;
			}

			// 2. １.のEntityをコピー
			BEJPStaff jkStaff = (BEJPStaff)jkStaffResult.Target.Clone();

			// 3. 画像情報 + 入力情報 で人給の情報携帯のみ可変性IDも含むを作る
			BEJPStaffImage jkStaffImage = this.CreateJPStaffImage(jkStaff, ConvertToBuiltinType(payImage.Type), OperationType.Erase);
			// CopyToStaffImage is not used here because no image bytes are sent, so the sync id is
			// set directly.
			jkStaffImage.JPMasterSyncId = payImage.JPMasterSyncId.ToString();

			// 4. APIでデータを削除
			BusinessDateTimeResult eraseResult = this.IntegrationHost.CreateStaffImageProxy().Erase(jkStaffImage);

			// A failed erase keeps the image in both cached lists.
			if (eraseResult.Status == BusinessStatus.Error) {
				resultEntity.SetErrorInfo(eraseResult.ErrorCode, eraseResult.ErrorMessage);
				return resultEntity;
			}

			// The erase call returns the new update time, which is stamped on the staff below.
			DateTime updateTime = eraseResult.BusinessValue;

			// The staff is matched by the image's StaffId, and the image is removed from both
			// lists by the Id found in CreateJPStaffImage.
			DataCache.Staff.LockScope(delegate {
				BEJPStaff targetStaff = DataCache.Staff.TargetList.Find(delegate (BEJPStaff staff) {
					return staff.Id == jkStaffImage.StaffId;
				});

				targetStaff.ImageList.RemoveAll(delegate (BEJPStaffImage image) {
					return image.Id == jkStaffImage.Id;
				});

				targetStaff.ImageIndexList.RemoveAll(delegate (BEJPStaffImageIndex imageIndex) {
					return imageIndex.Id == jkStaffImage.Id;
				});

				// Erase returns no image, so the returned DateTime becomes the staff's UpdateTime.
				targetStaff.UpdateTime = updateTime;
			});

			// The sync row still exists after the erase and takes the pay image's sync id.
			this.UpdateDataCacheJPMasterSync(jkStaffImage, jkStaffImage.JPMasterSyncId);

			return resultEntity;
		}

		/// <summary>
		/// 社員画像情報をローカルから変換します。
		/// </summary>
		/// <param name="image">社員画像の情報。</param>
		/// <returns>社員画像インデックス情報。</returns>
		private static BEJPStaffImageIndex ConvertToImageIndex(BEJPStaffImage image) {
			// Copies only the three fields the index holds; the image data itself is not part of
			// the index.
			return new BEJPStaffImageIndex {
				Id = image.Id,
				BuiltinType = image.BuiltinType,
				UpdateTime = image.UpdateTime
			};
		}

		/// <summary>
		/// 画像情報登録による影響の範囲内の人給マスター同期を最新化します。
		/// </summary>
		/// <param name="jkImage">人給側の画像情報。</param>
		/// <param name="syncId">変更する同期ID。</param>
		private void UpdateDataCacheJPMasterSync(BEJPStaffImage jkImage, string syncId) {
			// Finds the sync row whose MasterId is the staff id and whose MasterType matches the
			// image type: builtin 1 maps to FaceImage and 2 maps to MapImage.
			DataCache.JPMasterSync.LockScope(delegate {
				BEJPMasterSync jpMasterSync =
					DataCache.JPMasterSync.TargetList.FindAll(delegate (BEJPMasterSync masterSync) {
						return masterSync.MasterId == jkImage.StaffId;
					}).Find(delegate (BEJPMasterSync masterSync) {
						return masterSync.MasterType == ConvertToJPIntegrationMasterType(jkImage.BuiltinType);
					});
				// A missing row throws instead of adding one, so a matching sync row must exist
				// before any image create, modify or erase.
				if (jpMasterSync == null) {
					throw new TormetoException(String.Format("必要な人給マスター同期が{0}で存在しません。", JkAutoIntegrationDefine.JkAppName));
				}
				// Only the SyncId changes; an empty or null syncId stores Guid.Empty.
				jpMasterSync.SyncId = ConvertToGuid(syncId);
			});
		}

		/// <summary>
		/// builtinTypeで指定された値をJPIntegrationMasterTypeに変換します。
		/// </summary>
		/// <param name="builtinType">JkAPIに指定する値。</param>
		/// <returns>人給マスター種類。</returns>
		private static JPIntegrationMasterType ConvertToJPIntegrationMasterType(short builtinType) {
			// The reverse of ConvertToBuiltinType: 1 and 2 are the only accepted values, and
			// anything else throws.
			switch (builtinType) {
				//メガネ
				case 1: return JPIntegrationMasterType.FaceImage;
				//社員写真
				case 2: return JPIntegrationMasterType.MapImage;
				default: throw new TormetoArgumentException("想定外のbuiltinTypeが指定されました。");
			}
		}

		/// <summary>
		/// GUIDに変換
		/// </summary>
		/// <param name="syncId">人給マスター同期に保管されているSyncId。</param>
		/// <returns>syncIdに対応したguid。</returns>
		private static Guid ConvertToGuid(string syncId) {
			// Guid.Parse throws FormatException for non-empty text that is not a GUID.
			if (!String.IsNullOrEmpty(syncId)) {
				return Guid.Parse(syncId);
			} else {
				return Guid.Empty;
			}
		}

		/// <summary>
		/// 指定IDの社員を人給キャッシュ内から検索します。
		/// </summary>
		/// <param name="staffId">社員の情報から参照して得られたID。</param>
		/// <returns>対象社員Entity。</returns>
		private BusinessEntityResult<BEJPStaff> FindJkStaffCache(int staffId) {
			// Staff lookup for the image methods; it goes through DataCache.Staff.FindEntity, not
			// a list search.
			BusinessEntityResult<BEJPStaff> resultEntity = new BusinessEntityResult<BEJPStaff>();

			BEJPStaff beJkStaff = DataCache.Staff.FindEntity(staffId);

			// A missing staff gives an error result with an empty code and a fixed message.
			if (beJkStaff == null) {
				resultEntity.SetErrorInfo(string.Empty, "対象が見つかりません。");
				return resultEntity;
			}

			resultEntity.Target = beJkStaff;
			return resultEntity;
		}

		/// <summary>
		/// 実装の都合上、人給社員画像情報のうち利用する部分を作成して返します。
		/// </summary>
		/// <param name="jkStaff">作成された人給社員画像情報が数字を割り当てる対象。</param>
		/// <param name="builtinType">メガネか社員写真か。</param>
		/// <param name="operationType">人給側APIに対する操作種類。</param>
		/// <returns>対象社員に割り当てる人給社員画像情報。</returns>
		private BEJPStaffImage CreateJPStaffImage(BEJPStaff jkStaff, short builtinType, OperationType operationType) {
			// For Create, a new image holding only type, staff id and the staff's UpdateTime, with
			// no Id. For other operations, the image of the same type is found, first in ImageList
			// and then in ImageIndexList.
			BEJPStaffImage image;
			if (operationType == OperationType.Create) {
				image = new BEJPStaffImage() {
					BuiltinType = builtinType,
					StaffId = jkStaff.Id,
					UpdateTime = jkStaff.UpdateTime,
				};
			}
			else {
				// 種類で特定する
				image = jkStaff.ImageList.Find(delegate (BEJPStaffImage image1) {
					// Returns the first image of that type; a staff is expected to hold at most
					// one image per type.
					return image1.BuiltinType == builtinType;
				});

				// When the full image is cached, that object is returned as is, and
				// CopyToStaffImage then writes into it.
				if (image != null) {
					return image;
				}

				// 種類で特定する
				var beJPStaffImageIndex = jkStaff.ImageIndexList.Find(delegate (BEJPStaffImageIndex image1) {
					// Falls back to the index, which holds only the Id and type.
					return image1.BuiltinType == builtinType;
				});

				// Modify and erase need an existing image of the type, so a miss throws.
				if (beJPStaffImageIndex == null) {
					throw new TormetoException("人事側に、対象となる社員画像が存在しません。");
				}

				// Example: erasing type 2 when ImageList has only type 1, and the index has Id 7
				// with type 2, builds an image with Id 7 and type 2.
				image = new BEJPStaffImage() {
					Id = beJPStaffImageIndex.Id,
					BuiltinType = beJPStaffImageIndex.BuiltinType,
					StaffId = jkStaff.Id,
					UpdateTime = jkStaff.UpdateTime,
				};
			}
			// Reached for Create and for the index fallback.
			return image;
		}

		/// <summary>
		/// 実装の都合上、人給側の社員画像情報に給与側の同等な情報を設定していきます。
		/// </summary>
		/// <param name="payImage">給与側の社員画像情報。</param>
		/// <param name="jkImage">（値を上書きしたい）人給側の加工後の社員画像情報。</param>
		private static void CopyToStaffImage(BEShainImage payImage, BEJPStaffImage jkImage) {
			// The image bytes are converted to text with StringTool.ByteArrayToString before being
			// sent.
			jkImage.Image = StringTool.ByteArrayToString(payImage.Image);
			// A null hash stays null; otherwise it is converted like the image.
			jkImage.ImageHash = payImage.ImageHash == null ? null : StringTool.ByteArrayToString(payImage.ImageHash);
			// The sync id is sent as text, which UpdateDataCacheJPMasterSync later parses back
			// into a GUID.
			jkImage.JPMasterSyncId = payImage.JPMasterSyncId.ToString();
		}

		/// <summary>
		/// 給与側で使用される値を人給の値に変換します。直接数値で人給を使わないことで将来的に給与側に影響を出さず変更することが可能。
		/// </summary>
		/// <param name="type">給与側で利用しているメガネか社員写真か。</param>
		/// <returns>人給側で利用できるメガネか社員写真か。</returns>
		private static short ConvertToBuiltinType(ShainImageType type) {
			// Face maps to 1 and Map to 2. Any other value throws TormetoArgumentException before
			// a remote call is made.
			switch (type) {
				case ShainImageType.Face: return 1;
				case ShainImageType.Map: return 2;
				default: throw new TormetoArgumentException("想定外のtypeが指定されました。");
			}
		}

		#endregion
	}
}
