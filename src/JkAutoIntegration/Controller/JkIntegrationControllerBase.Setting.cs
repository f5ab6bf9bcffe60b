/*
 * Defines the shared base of the controllers that link payroll data with the personnel side, and
 * covers the integration setting, the lock lifecycle and master data caching. Each call goes
 * through IntegrationHost, which builds a new proxy for the request. Results that succeed are
 * copied into DataCache, and each cache update runs inside that entry's LockScope call. The
 * controller is built either from a client process info or from an API process info, and the
 * choice decides which host type is used. Shutdown releases the master locks, then the program
 * lock, then logs off, and then disposes the host, which makes later Shutdown calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JKResources = TORMETO.Pay.ClCommon;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using KG = TORMETO.BaseFramework;
using ST = TORMETO.ClientTemplates;
using TORMETO.Pay.ClTools.JkAutoIntegration.API;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
	/// <summary>
	/// 人事連動（Controller）の共通ロジックを定義した抽象クラス
	/// </summary>
	public abstract partial class JkIntegrationControllerBase : IDisposable
	{
		#region 変数宣言

		/// <summary>
		/// Disposeメソッドの呼び出しを検知するためのフラグ
		/// </summary>
		private bool m_Disposed = false;

		/// <summary>
		/// 障害時調査用の給与プロセス情報
		/// </summary>
		private readonly IJkAutoIntegrationPayProcessInfo m_PayProcessInfo = null;

		/// <summary>
		/// 人事連動のキャッシュ管理クラス
		/// </summary>
		private readonly JkIntegrationDataCache m_DataCache = null;

		#endregion

		#region アクセサ

		/// <summary>
		/// 障害時調査用の給与プロセス情報を取得します。
		/// </summary>
		protected IJkAutoIntegrationPayProcessInfo PayProcessInfo
		{
			get { return this.m_PayProcessInfo; }
		}

		/// <summary>
		/// 給与人事連動ホストクラスを取得します。
		/// </summary>
		protected JkAutoIntegrationHostBase IntegrationHost { get; private set; }

		/// <summary>
		/// メモリキャッシュ管理クラスを取得します。
		/// </summary>
		protected JkIntegrationDataCache DataCache
		{
			get { return this.m_DataCache; }
		}

		/// <summary>
		/// 更新可能なマスタ区分一覧（人事側から通知された更新可否情報が反映済みのマスタ区分一覧）
		/// </summary>
		public virtual List<JPIntegrationMasterType> ActiveMasterTypeList
		{
			get
			{
				// The base class returns a new empty list on every call, so only an override
				// reports updatable master types. With this base list, CheckSyncCodeLength finds
				// no active type and always returns an empty string.
				return new List<JPIntegrationMasterType>();
			}
		}

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="clientInfo">クライアントプロセス情報</param>
		protected JkIntegrationControllerBase(KG.ClientProcessInfo clientInfo)
		{
			//変数初期化
			this.m_Disposed = false;
			// Client mode wraps the client info in a new pay process info, and the host is a
			// JkAutoIntegrationHost built from the same client info.
			this.m_PayProcessInfo = new JkAutoIntegrationPayClientProcessInfo(clientInfo);
			this.m_DataCache = new JkIntegrationDataCache();
			this.IntegrationHost = new JkAutoIntegrationHost(clientInfo);
		}

		/// <summary>
		/// コンストラクタ（給与人事連動APIのバックエンド連動用）
		/// </summary>
		/// <param name="apiInfo">人事連動APIプロセス情報</param>
		protected JkIntegrationControllerBase(JkAutoIntegrationPayAPIProcessInfo apiInfo)
		{
			//変数初期化
			this.m_Disposed = false;
			// API mode stores the API info object itself as the process info and hands the same
			// instance to the API host, so both see the same object.
			this.m_PayProcessInfo = apiInfo;
			this.m_DataCache = new JkIntegrationDataCache();
			this.IntegrationHost = new JkAutoIntegrationHostForAPI(apiInfo);
		}

		#endregion

		#region 抽象メンバ

		/// <summary>
		/// マスタ区分の種類に対応する連動方向を取得します。
		/// </summary>
		/// <param name="masterType">人事マスタ区分</param>
		/// <returns>連動方向</returns>
		public abstract AutoIntegrationDirectionType GetDirectionType(JPIntegrationMasterType masterType);

		#endregion

		#region メソッド

		#region マイナンバー

		/// <summary>
		/// 社員情報同期情報を検索します。
		/// </summary>
		/// <param name="condition">検索条件</param>
		/// <returns>検索結果</returns>
		public KG.BusinessEntityResult<ST.MyNumberLinkage.BEApiStaffSyncInfo> GetStaffSyncInfo(ST.MyNumberLinkage.BEApiStaffSyncInfoCondition condition)
		{
			// A new staff sync proxy is created for each call, and the proxy's result is returned
			// unchanged with no caching.
			return this.IntegrationHost.CreateStaffSyncInfoProxy().GetStaffSyncInfo(condition);
		}

		/// <summary>
		/// 社員情報同期情報の反映を行います。
		/// </summary>
		/// <param name="staffSyncResult">社員情報同期情報</param>
		/// <returns>反映結果</returns>
		public KG.BusinessResult SyncStaffSyncInfo(ST.MyNumberLinkage.BIApiStaffSyncResult staffSyncResult)
		{
			return this.IntegrationHost.CreateStaffSyncInfoProxy().Sync(staffSyncResult);
		}

		#endregion

		#region 連動設定マスタ

		/// <summary>
		/// 人事連動設定を取得します。
		/// </summary>
		/// <returns>検索結果</returns>
		public KG.BusinessEntityResult<BEPayIntegrationSetting> GetSetting()
		{
			//Get実行
			PayIntegrationSettingProxy setting = this.IntegrationHost.CreatePayIntegrationSettingProxy();
			// Only an Error status skips the cache. Any other status, a warning included, still
			// stores the fetched setting in the cache, which is looser than ModifySetting.
			KG.BusinessEntityResult<BEPayIntegrationSetting> getResult = setting.Get();
			if (getResult.Status == KG.BusinessStatus.Error)
			{
				return getResult;
			}

			//キャッシュ設定
			this.DataCache.PayIntegrationSetting.LockScope(() => this.DataCache.PayIntegrationSetting.Target = getResult.Target);
			return getResult;
		}

		/// <summary>
		/// 人事連動設定をロックします。
		/// </summary>
		/// <returns>ロック結果</returns>
		public KG.BusinessResult LockSetting()
		{
			//Lock実行
			PayIntegrationSettingProxy setting = this.IntegrationHost.CreatePayIntegrationSettingProxy();
			// A successful lock returns both the lock entity and the current setting. Both are
			// needed here because UnlockSetting later reads LockEntity to release this lock.
			KG.BusinessEntityResult<BILockPayIntegrationSettingResult> lockResult = setting.Lock();
			if (lockResult.Status == KG.BusinessStatus.Error)
			{
				return lockResult;
			}

			//キャッシュ設定
			this.DataCache.PayIntegrationSetting.LockScope(() =>
				{
					// The lock entity and the setting are written in a single LockScope call, so
					// they are replaced together.
					this.DataCache.PayIntegrationSetting.LockEntity = lockResult.Target.BELock;
					this.DataCache.PayIntegrationSetting.Target = lockResult.Target.BEPayIntegrationSetting;
				});
			return lockResult;
		}

		/// <summary>
		/// 人事連動設定のロックを解除します。
		/// </summary>
		/// <returns>ロック解除結果</returns>
		public KG.BusinessResult UnlockSetting()
		{
			//ロックしていない場合は何もしない
			if (this.DataCache.PayIntegrationSetting.LockEntity == null)
			{
				// With no cached lock entity this returns an empty result and never creates a
				// proxy. Calling this twice, or calling it before LockSetting, is therefore
				// harmless.
				return new KG.BusinessResult();
			}

			//Unlock実行
			KG.BusinessResult unlockResult = this.IntegrationHost.CreatePayIntegrationSettingProxy().Unlock(this.DataCache.PayIntegrationSetting.LockEntity);

			//キャッシュクリア
			this.DataCache.PayIntegrationSetting.LockScope(() => this.DataCache.PayIntegrationSetting.LockEntity = null);
			// The cached lock entity is cleared whatever the unlock result is, so a later call
			// returns at once and does not retry the unlock.
			return unlockResult;
		}

		/// <summary>
		/// 人事連動設定を更新します。
		/// </summary>
		/// <param name="jkEntity">人事連動設定</param>
		/// <param name="outputOpLog">操作ログを出力するか否か</param>
		/// <returns>更新結果</returns>
		public KG.BusinessResult ModifySetting(BEPayIntegrationSetting jkEntity, bool outputOpLog)
		{
			//Modify実行
			PayIntegrationSettingProxy setting = this.IntegrationHost.CreatePayIntegrationSettingProxy();
			KG.BusinessEntityResult<BEPayIntegrationSetting> result = setting.Modify(jkEntity, outputOpLog);
			// Any status other than Success, a warning included, returns without touching the
			// cache, so the cached setting changes only after a fully successful modify.
			if (result.Status != KG.BusinessStatus.Success)
			{
				return result;
			}

			//キャッシュ更新
			this.DataCache.PayIntegrationSetting.LockScope(() => this.DataCache.PayIntegrationSetting.Target = result.Target);
			return result;
		}

		#endregion

		#region 起動時・終了時

		/// <summary>
		/// アプリケーションのシャットダウン時に呼び出す処理です。
		/// </summary>
		public void Shutdown()
		{
			// Dispose sets IntegrationHost to null, so this check turns a second Shutdown, or one
			// after Dispose, into a no-op.
			if (this.IntegrationHost == null)
			{
				return;
			}

			// The order matters. Master locks are released first, then the program lock, then the
			// system logoff, and only after these is the host disposed, because each of these
			// steps needs the host.
			this.AllUnlock();
			this.IntegrationHost.UnlockProgram();
			this.IntegrationHost.LogOffSystem();
			this.Dispose();
		}

		/// <summary>
		/// 全てのマスタのロックを解除します。
		/// </summary>
		private void AllUnlock()
		{
			// Releases the company, post, item name, organization and staff locks in that order.
			// The results of these calls are not collected here.
			this.UnlockComp();
			this.UnlockPost();
			this.UnlockPayItemName();
			this.UnlockOrg();
			this.UnlockStaff();
		}

		/// <summary>
		/// プログラムのロックを行います。既存のロックプロセスは終了しません。
		/// </summary>
		/// <param name="masterType">対象になる人事マスタの種類</param>
		/// <param name="payProcessInfo">給与プロセス情報</param>
		/// <param name="caption">メッセージ内で利用する呼称</param>
		/// <param name="outputOpLog">オペレーションログにプロセスIDを出力するか否か</param>
		/// <returns>排他制御の取得結果</returns>
		public KG.BIExclusiveProcessResult LockProgramWithAllowingRepeated(JPIntegrationMasterType masterType, IJkAutoIntegrationPayProcessInfo payProcessInfo, string caption, bool outputOpLog)
		{
			return this.IntegrationHost.LockProgramWithAllowingRepeated(masterType, payProcessInfo, caption, outputOpLog);
		}

		/// <summary>
		/// プログラムのロック解除を行います。
		/// </summary>
		/// <returns>排他制御の解除結果</returns>
		public KG.BusinessResult UnlockProgram()
		{
			return this.IntegrationHost.UnlockProgram();
		}

		/// <summary>
		/// プログラムのロック解除を行います。
		/// </summary>
		/// <param name="processIdHash">プロセスIDハッシュセット</param>
		/// <param name="outputOpLog">オペレーションログにプロセスIDを出力するか否か</param>
		/// <returns>排他制御の解除結果</returns>
		public KG.BusinessResult UnlockProgram(HashSet<int> processIdHash, bool outputOpLog)
		{
			return this.IntegrationHost.UnlockProgram(processIdHash, outputOpLog);
		}

		#endregion

		#region チェック

		/// <summary>
		/// 対象が見つからないことを通知する結果を生成します。
		/// </summary>
		/// <returns>対象が見つからないことを通知する結果</returns>
		protected static KG.BusinessResult CreateNotExistResult()
		{
			KG.BusinessResult result = new KG.BusinessResult();
			// The error code is left empty, so callers can tell this case apart only by its
			// message and its Error status.
			result.SetErrorInfo(string.Empty, "対象が見つかりません。");
			return result;
		}

		/// <summary>
		/// データエリア、サブシステムが同じであるか検証します。
		/// </summary>
		/// <returns>検証結果</returns>
		protected KG.BusinessBoolResult CheckSystemArea()
		{
			// The value starts as false, so either error path returns false along with the error
			// code and message copied from the failing call. Only when both lookups succeed does
			// the value hold whether the personnel-side and payroll-side area identities are
			// equal.
			KG.BusinessBoolResult checkResult = new KG.BusinessBoolResult();
			checkResult.BusinessValue = false;

			//人事側で設定されているデータベースエリアIDを取得
			KG.BusinessStringResult jkSystemAreaResult = this.IntegrationHost.GetSystemAreaIdentity();
			if (jkSystemAreaResult.Status == KG.BusinessStatus.Error)
			{
				checkResult.SetErrorInfo(jkSystemAreaResult.ErrorCode, jkSystemAreaResult.ErrorMessage);
				return checkResult;
			}

			//給与側で設定されているデータベースエリアIDを取得
			KG.BusinessStringResult systemAreaResult = KG.ClientProxy.CPCommonSystemFactory.Create().GetSystemAreaIdentity();
			if (systemAreaResult.Status == KG.BusinessStatus.Error)
			{
				checkResult.SetErrorInfo(systemAreaResult.ErrorCode, systemAreaResult.ErrorMessage);
				return checkResult;
			}

			//判定
			checkResult.BusinessValue = systemAreaResult.BusinessValue == jkSystemAreaResult.BusinessValue;

			//結果返却
			return checkResult;
		}

		/// <summary>
		/// 人事連動設定の状態をチェックします。
		/// *** バックエンドのみで使用 ***
		/// </summary>
		/// <param name="beJinjiRendo">人事側の連動状態</param>
		/// <param name="payIntegrationSetting">給与側の連動状態</param>
		/// <param name="checkAutoIntegrationId">自動連動IDのチェック処理の有無</param>
		/// <returns>チェック結果</returns>
		protected CheckAutoFlagsResult CheckIntegrationSettings(BEJinjiRendo beJinjiRendo, BEPayIntegrationSetting payIntegrationSetting, bool checkAutoIntegrationId)
		{
			//初期化
			CheckAutoFlagsResult result = new CheckAutoFlagsResult();

			// The setting's data area must equal the logged-on data area. A mismatch, a null on
			// only one side included, stops the check at Information level, because object.Equals
			// treats null and non-null as different.
			if (!object.Equals(payIntegrationSetting.DataAreaName, this.PayProcessInfo.LogOnDataArea))
			{
				result.SetErrorInfo(string.Empty, string.Format(JKResources.PayExclamationMessage.AutoIntegrationNotCrossDataArea, "人事"));
				result.ErrorLevel = KG.BusinessErrorLevel.Information;
				return result;
			}

			//自動連動IDのチェック
			if (checkAutoIntegrationId && beJinjiRendo.AutoIntegrationId != Guid.Parse(payIntegrationSetting.AutoIntegrationId))
			{
				// This is reached only when checkAutoIntegrationId is true and the GUIDs differ.
				// Guid.Parse throws instead of returning a result if the stored AutoIntegrationId
				// is null or not in GUID format.
				result.SetErrorInfo(string.Empty, string.Format(JKResources.PayExclamationMessage.AutoIntegrationNotEqualAutoIntegrationId, "人事", "「随時」-「人事連動」-「人事連動設定」"));
				result.ErrorLevel = KG.BusinessErrorLevel.Information;
				return result;
			}

			//人事連動モードを変換
			AutoIntegrationFlag jkFlag = (payIntegrationSetting.AutoFlag == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload);
			// The payroll overall flag maps 1 to Valid and any other number to CanNotDownload
			// before it is compared. For example, an AutoFlag of 0 against a personnel side flag
			// of Valid is reported as a mismatch.
			if (beJinjiRendo.AutoFlag != jkFlag)
			{
				result.SetErrorInfo(string.Empty, string.Format(JKResources.PayExclamationMessage.AutoIntegrationNotEqualSetting, "人事", JkAutoIntegrationDefine.JkAppName));
				result.ErrorLevel = KG.BusinessErrorLevel.Information;
				return result;
			}

			//マスタ毎のモードを判定
			foreach (JPIntegrationMasterType masterType in Enum.GetValues(typeof(JPIntegrationMasterType)))
			{
				// Every value of JPIntegrationMasterType is checked in enum order, and the first
				// mismatch returns. AutoFlagDict is filled as the loop runs, so an error result
				// holds entries only for the types before the mismatch.
				AutoIntegrationFlag targetFlag = this.GetAutoMode(beJinjiRendo, masterType);
				AutoIntegrationFlag currentFlag = this.GetAutoMode(payIntegrationSetting, masterType);
				if (targetFlag != currentFlag)
				{
					result.SetErrorInfo(string.Empty, string.Format(JKResources.PayExclamationMessage.AutoIntegrationNotEqualSetting, "人事", JkAutoIntegrationDefine.JkAppName));
					result.ErrorLevel = KG.BusinessErrorLevel.Information;
					return result;
				}
				result.AutoFlagDict[masterType] = currentFlag;

				// Only Org has a direction to compare. For every other type, both GetDirectionType
				// overloads return ToPay, so they always agree.
				if (masterType == JPIntegrationMasterType.Org)
				{
					//部署のみ連動方向あり
					AutoIntegrationDirectionType targetType = this.GetDirectionType(beJinjiRendo, masterType);
					AutoIntegrationDirectionType currentType = this.GetDirectionType(payIntegrationSetting, masterType);
					if (targetType != currentType)
					{
						result.SetErrorInfo(string.Empty, string.Format(JKResources.PayExclamationMessage.AutoIntegrationNotEqualSetting, "人事", JkAutoIntegrationDefine.JkAppName));
						result.ErrorLevel = KG.BusinessErrorLevel.Information;
						return result;
					}
					// This value from the personnel side equals the payroll value at this point,
					// because any mismatch returned above.
					result.DirectionDict[masterType] = beJinjiRendo.AutoDirectionType_Org;
				}
			}

			//適用時刻
			if (beJinjiRendo.AutoApplicationTime_StaffWork != JkIntegrationValueCopier_ToPay.ConvertToAutoApplicationTimeType(payIntegrationSetting.AutoApplicationTime_StaffWork)
				|| beJinjiRendo.AutoApplicationTime_Retired != JkIntegrationValueCopier_ToPay.ConvertToAutoApplicationTimeType(payIntegrationSetting.AutoApplicationTime_Retired)
				|| beJinjiRendo.AutoApplicationTime_OrgPost != JkIntegrationValueCopier_ToPay.ConvertToAutoApplicationTimeType(payIntegrationSetting.AutoApplicationTime_OrgPost)
				|| beJinjiRendo.AutoApplicationTime_PayItemName != JkIntegrationValueCopier_ToPay.ConvertToAutoApplicationTimeType(payIntegrationSetting.AutoApplicationTime_PayItemName)
				|| beJinjiRendo.AutoApplicationTime_CutoffDay != payIntegrationSetting.AutoApplicationTime_CutoffDay
				|| beJinjiRendo.AutoApplicationTime_Day != payIntegrationSetting.AutoApplicationTime_Day
				|| beJinjiRendo.AutoApplicationTime_NextMonth != payIntegrationSetting.AutoApplicationTime_NextMonth)
			{
				// The four time types of the payroll setting are converted before they are
				// compared. The cutoff day, the day and the next-month values are compared as
				// stored. A difference in any one of them gives the same Information-level
				// mismatch message.
				result.SetErrorInfo(string.Empty, string.Format(JKResources.PayExclamationMessage.AutoIntegrationNotEqualSetting, "人事", JkAutoIntegrationDefine.JkAppName));
				result.ErrorLevel = KG.BusinessErrorLevel.Information;
				return result;
			}

			// On success the result carries no error, AutoFlagDict has an entry for every master
			// type, and DirectionDict has only Org.
			return result;
		}

		/// <summary>
		/// 連動状態を取得します。（人事側）
		/// *** バックエンドのみで使用 ***
		/// </summary>
		/// <param name="jinjiRendo">人事側の連動状態</param>
		/// <param name="masterType">人事マスタ区分</param>
		/// <returns>連動状態</returns>
		protected AutoIntegrationFlag GetAutoMode(BEJinjiRendo jinjiRendo, JPIntegrationMasterType masterType)
		{
			// The personnel side flag is returned as stored, so values other than Valid or
			// CanNotDownload pass through. The pay-side overload yields only those two, so such a
			// value always shows up as a mismatch. Unlisted types give CanNotDownload.
			switch (masterType)
			{
				case JPIntegrationMasterType.Comp:
					return jinjiRendo.AutoFlag_Comp;
				case JPIntegrationMasterType.Org:
					return jinjiRendo.AutoFlag_Org;
				case JPIntegrationMasterType.Post:
					return jinjiRendo.AutoFlag_Post;
				case JPIntegrationMasterType.PayItemName:
					return jinjiRendo.AutoFlag_PayItemName;
				case JPIntegrationMasterType.Staff:
					return jinjiRendo.AutoFlag_StaffBasic;
				case JPIntegrationMasterType.FaceImage:
					return jinjiRendo.AutoFlag_StaffFaceImage;
				case JPIntegrationMasterType.StaffWork:
					return jinjiRendo.AutoFlag_StaffWork;
				case JPIntegrationMasterType.StaffBelong:
					return jinjiRendo.AutoFlag_StaffBelong;
				case JPIntegrationMasterType.StaffAddress:
					return jinjiRendo.AutoFlag_StaffAddress;
				case JPIntegrationMasterType.MapImage:
					return jinjiRendo.AutoFlag_StaffMapImage;
				case JPIntegrationMasterType.StaffPay:
					return jinjiRendo.AutoFlag_StaffPay;
				case JPIntegrationMasterType.StaffShaho:
					return jinjiRendo.AutoFlag_StaffShaho;
				case JPIntegrationMasterType.StaffFamily:
					return jinjiRendo.AutoFlag_StaffFamily;
				default:
					return AutoIntegrationFlag.CanNotDownload;
			}
		}

		/// <summary>
		/// 連動状態を取得します。（給与側）
		/// *** バックエンドのみで使用 ***
		/// </summary>
		/// <param name="paySetting">給与側の連動状態</param>
		/// <param name="masterType">人事マスタ区分</param>
		/// <returns>連動状態</returns>
		protected AutoIntegrationFlag GetAutoMode(BEPayIntegrationSetting paySetting, JPIntegrationMasterType masterType)
		{
			// Each pay-side flag is a number where exactly 1 means Valid, and anything else, 0 or
			// 2 for example, gives CanNotDownload. Types not listed also give CanNotDownload.
			switch (masterType)
			{
				case JPIntegrationMasterType.Comp:
					return paySetting.AutoFlag_Comp == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.Org:
					return paySetting.AutoFlag_Org == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.Post:
					return paySetting.AutoFlag_Post == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.PayItemName:
					return paySetting.AutoFlag_PayItemName == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.Staff:
					return paySetting.AutoFlag_StaffBasic == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.FaceImage:
					return paySetting.AutoFlag_StaffFaceImage == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.StaffWork:
					return paySetting.AutoFlag_StaffWork == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.StaffBelong:
					return paySetting.AutoFlag_StaffBelong == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.StaffAddress:
					return paySetting.AutoFlag_StaffAddress == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.MapImage:
					return paySetting.AutoFlag_StaffMapImage == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.StaffPay:
					return paySetting.AutoFlag_StaffPay == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.StaffShaho:
					return paySetting.AutoFlag_StaffShaho == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				case JPIntegrationMasterType.StaffFamily:
					return paySetting.AutoFlag_StaffFamily == 1 ? AutoIntegrationFlag.Valid : AutoIntegrationFlag.CanNotDownload;
				default:
					return AutoIntegrationFlag.CanNotDownload;
			}
		}

		/// <summary>
		/// 連動方向を取得します。（人事側）
		/// *** バックエンドのみで使用 ***
		/// </summary>
		/// <param name="jinjiRendo">人事側の連動状態</param>
		/// <param name="masterType">人事マスタ区分</param>
		/// <returns>連動方向</returns>
		protected AutoIntegrationDirectionType GetDirectionType(BEJinjiRendo jinjiRendo, JPIntegrationMasterType masterType)
		{
			// Only Org reads a stored direction. Every other type is fixed to ToPay, which matches
			// the pay-side overload.
			return (masterType == JPIntegrationMasterType.Org
					? jinjiRendo.AutoDirectionType_Org
					: AutoIntegrationDirectionType.ToPay);
		}

		/// <summary>
		/// 連動方向を取得します。（給与側）
		/// *** バックエンドのみで使用 ***
		/// </summary>
		/// <param name="paySetting">給与側の連動状態</param>
		/// <param name="masterType">人事マスタ区分</param>
		/// <returns>連動方向</returns>
		protected AutoIntegrationDirectionType GetDirectionType(BEPayIntegrationSetting paySetting, JPIntegrationMasterType masterType)
		{
			if (masterType == JPIntegrationMasterType.Org)
			{
				// The stored Org number is mapped 1 to ToPay, 3 to ToIntegration and 2 to
				// ToJinkyu. Any other number, and any type other than Org, falls back to ToPay.
				switch (paySetting.AutoDirectionType_Org)
				{
					case 1:
						return AutoIntegrationDirectionType.ToPay;
					case 3:
						return AutoIntegrationDirectionType.ToIntegration;
					case 2:
						return AutoIntegrationDirectionType.ToJinkyu;
				}
			}
			return AutoIntegrationDirectionType.ToPay;
		}

		/// <summary>
		/// 人事インポート区分、部署コード桁数に差異があるか検証します。
		/// </summary>
		/// <param name="beJinjiRendo">人事側の連動状態</param>
		/// <param name="payIntegrationSetting">給与側の連動状態</param>
		/// <returns>チェック結果</returns>
		protected string CheckSyncCodeLength(BEJinjiRendo beJinjiRendo, BEPayIntegrationSetting payIntegrationSetting)
		{
			//更新可能なマスタ区分一覧を取得
			List<JPIntegrationMasterType> activeMasterTypeList = this.ActiveMasterTypeList;

			//人事取込区分の判定
			bool wasOrgSame = true;
			// Comp in the active list enables both the organization check and the staff check. Org
			// enables only the first and Staff only the second. A check that is not enabled counts
			// as the same.
			if (activeMasterTypeList.Contains(JPIntegrationMasterType.Org) || activeMasterTypeList.Contains(JPIntegrationMasterType.Comp))
			{
				wasOrgSame = (beJinjiRendo.BumonCodeKeta == payIntegrationSetting.LatestOrgHistoryCodeLength);
			}

			//給与インポート区分の判定
			bool wasStaffSame = true;
			if (activeMasterTypeList.Contains(JPIntegrationMasterType.Staff) || activeMasterTypeList.Contains(JPIntegrationMasterType.Comp))
			{
				wasStaffSame = (beJinjiRendo.ShainCodeKeta == payIntegrationSetting.StaffCodeLength);
			}

			//判定
			if (!wasOrgSame && !wasStaffSame)
			{
				//両方異なる
				return "部門コード桁数、社員コード桁数";
			}
			// For example, with only Org active, BumonCodeKeta 6 and LatestOrgHistoryCodeLength 5,
			// the result is "部門コード桁数". If both differ, the combined label is returned above. An
			// empty string means no difference was found.
			if (!wasOrgSame)
			{
				//部門不一致
				return "部門コード桁数";
			}
			if (!wasStaffSame)
			{
				//社員不一致
				return "社員コード桁数";
			}

			//結果
			return string.Empty;
		}

		#endregion

		#region 経由するマスタを加える

		/// <summary>
		/// 指定したマスタに関連する他のマスタ情報（ex所属情報 - 部署）も更新するように追加します。
		/// </summary>
		/// <param name="masterTypeList">人事マスタ区分</param>
		/// <returns>処理結果</returns>
		public KG.BusinessResult FindRelatedMasters(List<JPIntegrationMasterType> masterTypeList)
		{
			//関連マスタを判定
			List<JPIntegrationMasterType> relatedTypeList = new List<JPIntegrationMasterType>();
			// Only the related types are fetched, not the types passed in. For example,
			// [StaffBelong] fetches [Org, Post], and [Org, StaffBelong] fetches [PayItemName, Org,
			// Post]. Duplicates are not possible, because each type is added at most once.
			if (masterTypeList.Exists(masterType => masterType == JPIntegrationMasterType.Org
													|| masterType == JPIntegrationMasterType.StaffPay))
			{
				//部署・支給控除情報が入っていれば、給与科目も取得する
				relatedTypeList.Add(JPIntegrationMasterType.PayItemName);
			}
			if (masterTypeList.Exists(masterType => masterType == JPIntegrationMasterType.StaffBelong))
			{
				//所属情報が入っていれば、部署と職種も取得する
				relatedTypeList.Add(JPIntegrationMasterType.Org);
				relatedTypeList.Add(JPIntegrationMasterType.Post);
			}

			//取得
			if (relatedTypeList.Count == 0)
			{
				// No related type was found, so an empty success result is returned without
				// calling FindJPMasterSync.
				return new KG.BusinessResult();
			}
			else
			{
				return this.FindJPMasterSync(relatedTypeList);
			}
		}

		#endregion

		#region その他

		/// <summary>
		/// 指定したマスタ区分の情報を取得します。
		/// </summary>
		/// <param name="masterKindDefinitionNumberList">マスタ区分定義番号一覧</param>
		/// <returns>処理結果</returns>
		public KG.BusinessResult FindMasterData(List<MasterKindDefinitionNumber> masterKindDefinitionNumberList)
		{
			//取得
			MasterProxy master = this.IntegrationHost.CreateMasterProxy();
			// The enum values are cast to their numbers for the proxy call. Target holds the
			// master kinds, and Target2 holds the master data rows for all of those kinds.
			KG.BusinessEntitiesResult<List<BEMasterKind>, List<BEMasterData>> result
				= master.Find(masterKindDefinitionNumberList.ConvertAll(target => (int)target));
			if (result.Status != KG.BusinessStatus.Success)
			{
				return result;
			}

			//変換
			result.Target.ForEach(masterKind =>
				{
					// Rows are matched to their kind by MasterKindId against the kind's Id. A kind
					// with no rows gets an empty list, which still clears its cache below.
					List<BEMasterData> masterDataList = result.Target2.FindAll(masterData => masterData.MasterKindId == masterKind.Id);

					// Only three system definition numbers update a cache, and for each of them
					// the kind and its data list are replaced as a whole. Other kinds stay in the
					// returned result but are not cached.
					if (masterKind.SystemDefinitionNumber == (int)MasterKindDefinitionNumber.職種)
					{
						//キャッシュ更新
						this.DataCache.Post.LockScope(() =>
						{
							this.DataCache.Post.Target = masterKind;
							this.DataCache.Post.MasterDataList.Clear();
							this.DataCache.Post.MasterDataList.AddRange(masterDataList);
						});
					}
					else if (masterKind.SystemDefinitionNumber == (int)MasterKindDefinitionNumber.Relation)
					{
						//キャッシュ更新
						this.DataCache.Relation.LockScope(() =>
						{
							this.DataCache.Relation.Target = masterKind;
							this.DataCache.Relation.MasterDataList.Clear();
							this.DataCache.Relation.MasterDataList.AddRange(masterDataList);
						});
					}
					else if (masterKind.SystemDefinitionNumber == (int)MasterKindDefinitionNumber.Job)
					{
						//キャッシュ更新
						this.DataCache.Job.LockScope(() =>
						{
							this.DataCache.Job.Target = masterKind;
							this.DataCache.Job.MasterDataList.Clear();
							this.DataCache.Job.MasterDataList.AddRange(masterDataList);
						});
					}
				});
			return result;
		}

		/// <summary>
		/// データキャッシュをクリアします。
		/// </summary>
		/// <returns>処理結果</returns>
		public bool ClearDataCash()
		{
			//実行結果を返す
			return this.DataCache.Clear();
		}

		#endregion

		#region 給与人事連動API用 – 連動所命令
	
		/// <summary>
		/// SelectDataAreaメソッドの結果を人事向けの表現に置き換えたBusinessResultを返します。<para/>
		/// 例）給与のHTTPステータスコードエラーはメッセージを人事向け文言に置き換えます。また、InnerResultに元のSelectDataAreaのBusinessResultを設定します。
		/// </summary>
		/// <param name="dataAreaName">データ領域名</param>
		/// <param name="selectDataAreaResult">SelectDataAreaの結果</param>
		/// <returns>人事向けに置き換えた結果</returns>
		protected KG.BusinessResult ConvertSelectDataAreaResult(string dataAreaName, KG.BusinessResult selectDataAreaResult)
		{
			// A new result is built instead of changing the one passed in. The original is kept as
			// InnerResult only on the failure path.
			KG.BusinessResult apiResult = new KG.BusinessResult();

			if (selectDataAreaResult.Status == KG.BusinessStatus.Success)
			{
				//正常終了の場合、何もせずEmptyInstanceを返却。
				return apiResult;
			}
			// The last three characters of the error code are read as a status code, so a code
			// that is null, empty or shorter than three characters throws instead of returning an
			// error result.
			if (string.IsNullOrEmpty(selectDataAreaResult.ErrorCode) || selectDataAreaResult.ErrorCode.Length < 3)
			{
				throw new KG.TormetoArgumentException("不正なエラーコードが設定されています。");
			}

			string errorMessage = selectDataAreaResult.ErrorMessage;
			// For example, an error code ending in "401" or "404" gets the matching
			// personnel-facing message with dataAreaName filled in. Any other suffix keeps the
			// original message, while the original code is kept in every case.
			switch (selectDataAreaResult.ErrorCode.Substring(selectDataAreaResult.ErrorCode.Length - 3))
			{
				case "401": //認証エラー
					errorMessage = string.Format(TORMETO.Pay.ClCommon.PayExclamationMessage.JkIntegrationSelectDataAreaFailure401, dataAreaName, "「随時」-「人事連動」-「人事連動設定」");
					break;
				case "404": //存在しないDataArea
					errorMessage = string.Format(TORMETO.Pay.ClCommon.PayExclamationMessage.JkIntegrationSelectDataAreaFailure404, dataAreaName, JkAutoIntegrationDefine.JkAppName);
					break;
			}
			apiResult.SetErrorInfo(selectDataAreaResult.ErrorCode, errorMessage);
			apiResult.InnerResult = selectDataAreaResult;
			return apiResult;
		}

		#endregion 給与人事連動API用 – 連動所命令

		#endregion

		#region Dispose

		/// <summary>
		/// Dispose時に実行
		/// </summary>
		public void Dispose()
		{
			//Dispose(bool disposing)を呼び出し
			this.Dispose(true);

			//デストラクタ呼び出しの抑止
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposeメソッド
		/// </summary>
		/// <param name="disposing">trueの場合IDisposableの実装クラスで明示的な破棄が行われたと判定</param>
		protected virtual void Dispose(bool disposing)
		{
			//Dispose済みの場合処理を抜ける
			if (this.m_Disposed)
			{
				// The flag makes repeated Dispose calls do nothing, which also covers the Dispose
				// that Shutdown makes after the host has been released.
				return;
			}

			// The host is disposed only when disposing is true, and it is then set to null, which
			// Shutdown checks.
			if (disposing)
			{
				//IntegrationHost
				if (this.IntegrationHost != null)
				{
					this.IntegrationHost.Dispose();
					this.IntegrationHost = null;
				}
			}

			//Dispose処理呼び出し済みフラグ
			this.m_Disposed = true;
		}

		#endregion

		#region 社員関連

		/// <summary>
		/// 全ての社員情報を取得します。
		/// </summary>
		/// <param name="masterTypeList">人事マスタ区分一覧</param>
		/// <returns>処理結果</returns>
		public KG.BusinessResult FindStaff(List<JPIntegrationMasterType> masterTypeList)
		{
			//条件を作成
			BEJPStaffCondition condition = new BEJPStaffCondition();
			// Which data parts are fetched is set only by the master type list. No IdList is set,
			// so the full staff set is requested.
			condition.JPStaffDataCondition = CreateCondition(masterTypeList);

			//取得
			StaffProxy staff = this.IntegrationHost.CreateStaffProxy();
			KG.BusinessEntityResult<List<BEJPStaff>> result = staff.Find(condition);
			if (result.Status != KG.BusinessStatus.Success)
			{
				return result;
			}

			//キャッシュ更新
			this.DataCache.Staff.LockScope(() =>
				{
					// A successful fetch replaces the whole staff cache, so staff no longer
					// returned are dropped from it.
					this.DataCache.Staff.TargetList.Clear();
					this.DataCache.Staff.TargetList.AddRange(result.Target);
				});
			return result;
		}

		/// <summary>
		/// 指定した社員情報を取得します。
		/// </summary>
		/// <param name="staffIdList">社員ID一覧</param>
		/// <param name="masterTypeList">人事マスタ区分一覧</param>
		/// <returns>処理結果</returns>
		public KG.BusinessResult FindStaff(List<int> staffIdList, List<JPIntegrationMasterType> masterTypeList)
		{
			//条件を作成
			BEJPStaffCondition condition = new BEJPStaffCondition();
			condition.JPStaffDataCondition = CreateCondition(masterTypeList);
			// Only the given staff IDs are requested. On a non-success status the cache is left as
			// it was.
			condition.IdList = staffIdList;

			//取得
			StaffProxy staff = this.IntegrationHost.CreateStaffProxy();
			KG.BusinessEntityResult<List<BEJPStaff>> result = staff.Find(condition);
			if (result.Status != KG.BusinessStatus.Success)
			{
				return result;
			}
			// The IDs come from the returned staff, not from staffIdList. A requested ID that is
			// missing from the result therefore keeps its old cached entry, and each returned
			// staff replaces its cached copy while the others stay.
			IEnumerable<int> idList = result.Target.Select(target => target.Id);

			//キャッシュ更新
			this.DataCache.Staff.LockScope(() =>
				{
					//更新対象を削除
					this.DataCache.Staff.TargetList.RemoveAll(cachedStaff => idList.Contains(cachedStaff.Id));

					//取得結果を再キャッシュ
					this.DataCache.Staff.TargetList.AddRange(result.Target);
				});
			return result;
		}
		
		#endregion
	}
}
