/*
 * Creates and reconciles employee records between the pay side (BEShainInformation) and the JK
 * side (BEJPStaff) during data sync. CreateShainCore builds a pay employee from a template, fills
 * it from JK staff, derives leave hours and dependant values, saves it and registers pay-side sync
 * records. CreateStaffCore goes the other way through the integration controller, and
 * UpdateCreatedStaffJPMasterSync then writes paired sync records for both sides.
 * BatchChangeCodeStaffs splits code changes by direction and applies each group as one batch.
 * These methods share controller state: m_ShainInfoList, m_PayJPMasterSyncDict and
 * m_ShainReserveDict.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.CalcTools;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
	public partial class JPDataSyncController
	{
		/// <summary>
		/// Returns the saved pay employee, or an error result when the constraint check or the save
		/// fails. Only on success does it touch shared state, adding the employee to
		/// m_ShainInfoList and one pay-side sync record per staff master type.
		/// </summary>
		private BusinessEntityResult<BEShainInformation> CreateShainCore(BEJPStaff jkEntity, List<JPIntegrationMasterType> targetMasterTypeList, BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// The template is also kept unchanged as the "before" state for SetShainNenchoValues,
			// which compares spouse presence between template and result.
			BEShainInformation initialShainInfo = this.GetInitialShainInfo(this.m_MasterInfo);
			List<BEJPMasterSync> list = FindRelatedToStaffPayMasterSync(this.m_PayJPMasterSyncDict.Values);
			BusinessResult businessResult = this.m_JkIntegrationController.CheckConstraintsShain(targetMasterTypeList, jkEntity, list);
			BusinessEntityResult<BEShainInformation> result;
			// A constraint failure is turned into a fresh error result carrying the same code and
			// message, so nothing is created or cached.
			if (businessResult.Status != BusinessStatus.Success)
			{
				BusinessEntityResult<BEShainInformation> businessEntityResult = new BusinessEntityResult<BEShainInformation>();
				businessEntityResult.SetErrorInfo(businessResult.ErrorCode, businessResult.ErrorMessage);
				result = businessEntityResult;
				return result;
			}
			// The work is done on a clone so the template itself stays unmodified.
			BEShainInformation bEShainInformation = initialShainInfo.CloneWithoutMasterEntity(false);
			// The steps after this run in order: values from JK staff first, then leave hours
			// derived from the resulting pay system, then dependant values, then new sync ids, and
			// finally the save.
			this.CopyToShain(targetMasterTypeList, bEShainInformation, jkEntity, entity);
			this.SetYukyuShoteiRodoJikan(bEShainInformation);
			this.SetShainNenchoValues(targetMasterTypeList, bEShainInformation, initialShainInfo);
			bEShainInformation.SetNewSyncId(BEShainInformation.StaffJPIntegrationMasterTypes.ToList<JPIntegrationMasterType>());
			BusinessEntityResult<BEShainInformation> businessEntityResult2 = CPShainInformationFactory.Create().Create(this.m_ClientInfo.CallerId, bEShainInformation);
			if (businessEntityResult2.Status != BusinessStatus.Success)
			{
				result = businessEntityResult2;
			}
			else
			{
				// The saved Target is cached rather than the local copy, so later lookups by
				// Shain.Id see the id assigned on save.
				this.m_ShainInfoList.Add(businessEntityResult2.Target);
				using (IEnumerator<JPIntegrationMasterType> enumerator = BEShainInformation.StaffJPIntegrationMasterTypes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						JPIntegrationMasterType current = enumerator.Current;
						int id = businessEntityResult2.Target.Shain.Id;
						// Each record is keyed by (master type, new Shain.Id), has JK id 0 and
						// takes the sync id now in ShainSyncIdDictionary, overwriting any earlier
						// entry with the same key.
						this.m_PayJPMasterSyncDict[Tuple.Create<JPIntegrationMasterType, int>(current, id)] = this.CreateJPMasterSyncPay(current, id, 0, bEShainInformation.ShainSyncIdDictionary[current]);
					}
				}
				result = businessEntityResult2;
			}
			return result;
		}
		/// <summary>
		/// Starts from the tool's default employee and assigns the department with the lowest
		/// OrderId; First throws if BumonList is empty. Refund settings come from
		/// m_DefaultKanpuChoshuSettei.
		/// </summary>
		private BEShainInformation GetInitialShainInfo(BEMasterInformation masterInfo)
		{
			BEShainInformation bEShainInformation = PayShainCreateTool.CreateInitialShainInformation(masterInfo);
			BEBumon bumon = masterInfo.BumonList.OrderBy((BEBumon target) => target.OrderId).First<BEBumon>();
			bEShainInformation.Shain.Bumon = bumon;
			bEShainInformation.Shain.BumonId = bumon.Id;
			bEShainInformation.ShainNenchoMeisai.KanpuFlg = this.m_DefaultKanpuChoshuSettei.KanpuFlg;
			bEShainInformation.ShainNenchoMeisai.KanpuSaki = this.m_DefaultKanpuChoshuSettei.KanpuSaki;
			return bEShainInformation;
		}
		/// <summary>
		/// Copies JK staff values into payEntity. For reserve master types whose contents differ,
		/// it puts back the sync id held before copying, so those types are not given the ids that
		/// mark them as matching.
		/// </summary>
		private void CopyToShain(List<JPIntegrationMasterType> targetMasterTypeList, BEShainInformation payEntity, BEJPStaff jkEntity, BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// Snapshot taken before any copying; every reserve type in targetMasterTypeList must
			// be a key here, since the indexer used below throws on a missing key.
			Dictionary<JPIntegrationMasterType, Guid> dictionary = new Dictionary<JPIntegrationMasterType, Guid>(payEntity.ShainSyncIdDictionary);
			List<BEJPMasterSync> related = FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values);
			BECopyToStaffInformation bECopyToStaffInformation = this.m_JkIntegrationController.CreateCopyToSaffInformation(targetMasterTypeList, related, this.m_MasterInfo, false);
			JkIntegrationValueCopier_ToPay.CopyToStaff(targetMasterTypeList, payEntity, jkEntity, this.m_MasterInfo.Kaisha);
			BESyncContent bESyncContent;
			// Pay-system fields are copied only when StaffPayTaikei is targeted, still has
			// unsynced content and that content shows a pay-system difference.
			if (targetMasterTypeList.Contains(JPIntegrationMasterType.StaffPayTaikei) && entity.UnsyncContentDict.TryGetValue(JPIntegrationMasterType.StaffPayTaikei, out bESyncContent) && JPDataSyncTool.ContainsStaffPayTaikeiDifference(bESyncContent))
			{
				JkIntegrationValueCopier_ToPay.CopyToStaffPayKyuyoTaikeiForSync(payEntity, jkEntity, bECopyToStaffInformation);
			}
			StaffSyncInfoCreator staffSyncInfoCreator = this.m_JkIntegrationController.CreateSyncInfoCreatorStaff(targetMasterTypeList, related, null, new List<BEShainInformation>(), new List<BEShainReserve>(), this.m_MasterInfo);
			List<BEShainReserve> list;
			// An employee with no entry in m_ShainReserveDict is compared against an empty reserve
			// list.
			if (!this.m_ShainReserveDict.TryGetValue(payEntity.Shain.Id, out list))
			{
				list = new List<BEShainReserve>();
			}
			foreach (JPIntegrationMasterType current in from target in targetMasterTypeList
			where JPDataSyncTool.IsStaffReserveMasterType(target)
			select target)
			{
				// Equals here is the creator's comparison of one master type between payEntity,
				// jkEntity and the reserves, not object equality.
				if (!staffSyncInfoCreator.Equals(current, payEntity, jkEntity, list, JPUpdateState.None))
				{
					payEntity.ShainSyncIdDictionary[current] = dictionary[current];
				}
			}
		}
		/// <summary>
		/// Uses the employee's own pay system when its id is above 0, otherwise the department's;
		/// for example KyuyoTaikeiId 0 with Bumon.TaikeiId 3 uses system 3. A matching entry must
		/// exist in KyuyoTaikeiList, because the result of Find is dereferenced straight away.
		/// </summary>
		private void SetYukyuShoteiRodoJikan(BEShainInformation shainInfo)
		{
			int taikeiID = (shainInfo.Shain.KyuyoTaikeiId > 0) ? shainInfo.Shain.KyuyoTaikeiId : shainInfo.Shain.Bumon.TaikeiId;
			int kihonSikyubiId = this.m_MasterInfo.KyuyoTaikeiList.Find((BEKyuyoTaikei target) => target.TaikeiKihon.Id == taikeiID).TaikeiKihon.KihonSikyubiId;
			BESikyubi sikyubi = this.m_MasterInfo.SikyubiList.Find((BESikyubi target) => target.Id == kihonSikyubiId);
			PayShainCreateTool.SetYukyuShoteiRodoJikan(shainInfo, sikyubi, this.m_MasterInfo.Kaisha.JikanShinsu);
		}
		/// <summary>
		/// Dependant and spouse values are recomputed only when StaffFamily is among the synced
		/// types; otherwise the template values stay as they are.
		/// </summary>
		private void SetShainNenchoValues(List<JPIntegrationMasterType> masterTypeList, BEShainInformation targetPayEntity, BEShainInformation sourcePayEntity)
		{
			bool flag = masterTypeList.Exists((JPIntegrationMasterType target) => target == JPIntegrationMasterType.StaffFamily);
			if (flag)
			{
				this.SetFuyouValues(targetPayEntity, sourcePayEntity);
			}
		}
		/// <summary>
		/// The calculation engines are chosen by the company's fiscal year (Nendo), so each step
		/// follows that year's rules.
		/// </summary>
		private void SetFuyouValues(BEShainInformation targetShainInfo, BEShainInformation sourceShainInfo)
		{
			short nendo = this.m_MasterInfo.Kaisha.Nendo;
			GetsujiFuyouCalcEngine getsujiFuyouCalcEngine = GetsujiFuyouCalcEngineFactory.Instance.Create(nendo);
			// Dependant counts are recalculated only when the employee is flagged for automatic
			// calculation; the spouse adjustment below runs every time.
			if (targetShainInfo.ShainNencho.FuyouCalc)
			{
				getsujiFuyouCalcEngine.CalcFuyoNinzu(ref targetShainInfo);
			}
			getsujiFuyouCalcEngine.SetAdjustHaigusha(ref targetShainInfo);
			// The spouse special deduction is calculated here only for years in which the
			// withholding-target spouse setting is not enabled.
			if (!MDHanyoKoumoku.Fuyou.GensenKojoTaishoHaigushaEnabled(nendo))
			{
				targetShainInfo.ShainNencho.HaiguTokubetsuKojo = HaigushaTokubetsuKojoCalcEngineFactory.Instance.Create(nendo).Calculate(targetShainInfo.ShainNencho.HaigushaKubun, targetShainInfo.ShainNencho.HaiguGokeishotoku);
			}
			if (targetShainInfo.ShainNencho.GetsujiFuyouCalc)
			{
				targetShainInfo.Shain.GetsujiFuyou = getsujiFuyouCalcEngine.Calculate(targetShainInfo);
			}
			// Compares whether the template and the filled employee have a spouse and passes both
			// results, with the current value, to decide the new declaration spouse setting.
			targetShainInfo.ShainNencho.HaigushaForFuyouShinkoku = BEShainInformation.GetNewHaigushaForFuyouShinkoku(BEShainFuyou.HasHaigusha(sourceShainInfo.ShainFuyou), BEShainFuyou.HasHaigusha(targetShainInfo.ShainFuyou), targetShainInfo.ShainNencho.HaigushaForFuyouShinkoku);
		}
		/// <summary>
		/// Checks JK-side creation constraints for this single employee and, if they pass, creates
		/// the JK staff from the pay employee and its reserves; a failed check returns a new error
		/// result with the same code and message.
		/// </summary>
		private BusinessEntityResult<BEJPStaff> CreateStaffCore(BEShainInformation payEntity)
		{
			List<BEJPMasterSync> related = FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values);
			BusinessResult businessResult = this.m_JkIntegrationController.CheckConstraintsStaffForCreate_SyncData(new List<BEShainInformation>
			{
				payEntity
			}, related, this.m_MasterInfo);
			BusinessEntityResult<BEJPStaff> result;
			if (businessResult.Status != BusinessStatus.Success)
			{
				BusinessEntityResult<BEJPStaff> businessEntityResult = new BusinessEntityResult<BEJPStaff>();
				businessEntityResult.SetErrorInfo(businessResult.ErrorCode, businessResult.ErrorMessage);
				result = businessEntityResult;
			}
			else
			{
				List<BEShainReserve> reserveInfoList;
				if (!this.m_ShainReserveDict.TryGetValue(payEntity.Shain.Id, out reserveInfoList))
				{
					reserveInfoList = new List<BEShainReserve>();
				}
				result = this.m_JkIntegrationController.CreateStaff(payEntity, reserveInfoList, related, this.m_MasterInfo);
			}
			return result;
		}
		/// <summary>
		/// Run after a JK staff has been created for payEntity. Writes paired pay and JK sync
		/// records for every staff master type and returns false, with the failure stored in
		/// state.Result, if saving fails.
		/// </summary>
		private bool UpdateCreatedStaffJPMasterSync(JPDataSyncController.CurrentWorkerState state, BEShainInformation payEntity, BEJPStaff jkEntity)
		{
			List<JPIntegrationMasterType> syncMasterTypeList = this.m_JkIntegrationController.ActiveMasterTypeList.FindAll((JPIntegrationMasterType target) => JkAutoIntegrationTool.IsStaffMasterType(target));
			StaffSyncInfoCreator syncInfoCreator = this.m_JkIntegrationController.CreateSyncInfoCreatorStaff(syncMasterTypeList, FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values), null, new List<BEShainInformation>(), new List<BEShainReserve>(), this.m_MasterInfo);
			List<JPIntegrationMasterType> staffJPIntegrationMasterTypes = BEShainInformation.StaffJPIntegrationMasterTypes.ToList<JPIntegrationMasterType>();
			List<BEJPMasterSync> cache = this.m_JkIntegrationController.FindJPMasterSyncCache(staffJPIntegrationMasterTypes, new List<int>
			{
				jkEntity.Id
			});
			// ToDictionary throws on duplicate keys, so the cache must hold at most one record per
			// master type for this JK id.
			Dictionary<JPIntegrationMasterType, BEJPMasterSync> dictionary = cache.ToDictionary((BEJPMasterSync target) => target.MasterType);
			List<BEShainReserve> list;
			if (!this.m_ShainReserveDict.TryGetValue(payEntity.Shain.Id, out list))
			{
				list = new List<BEShainReserve>();
			}
			List<BEJPMasterSync> list2 = new List<BEJPMasterSync>();
			List<BEJPMasterSync> jkJPMasterSyncEntityList = new List<BEJPMasterSync>();
			foreach (JPIntegrationMasterType current in staffJPIntegrationMasterTypes)
			{
				Guid syncId;
				Guid syncId2;
				// Types that are active and either not reserve types or whose reserve contents
				// match get one new Guid shared by both sides. Every other type keeps its existing
				// pay-side and JK-side sync ids.
				if (syncMasterTypeList.Contains(current) && (!JPDataSyncTool.IsStaffReserveMasterType(current) || syncInfoCreator.Equals(current, payEntity, jkEntity, list, JPUpdateState.None)))
				{
					syncId = (syncId2 = Guid.NewGuid());
				}
				else
				{
					// The existing pay record and the cached JK record must both exist for the
					// type, since both lookups are indexers that throw on a missing key.
					syncId = this.m_PayJPMasterSyncDict[Tuple.Create<JPIntegrationMasterType, int>(current, payEntity.Id)].SyncId;
					syncId2 = dictionary[current].SyncId;
				}
				// Both records carry the pay employee id and the JK id, so the two sides are now
				// linked for every staff master type.
				list2.Add(this.CreateJPMasterSyncPay(current, payEntity.Shain.Id, jkEntity.Id, syncId));
				jkJPMasterSyncEntityList.Add(this.CreateJPMasterSyncJk(current, payEntity.Shain.Id, jkEntity.Id, syncId2));
			}
			BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> businessResult = this.UpdateJPMasterSync(list2, jkJPMasterSyncEntityList);
			bool result;
			if (businessResult.Status != BusinessStatus.Success)
			{
				state.Result = businessResult;
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Changes employee codes in two batches split by the direction of each entry's Staff
		/// content: ToPay entries change the pay side, all others the JK side. Every entry must
		/// have Staff content. On success, Target holds rebuilt sync pairs; an empty input gives an
		/// empty Target.
		/// </summary>
		private BusinessEntityResult<List<BESyncInfo<BEShainInformation, BEJPStaff>>> BatchChangeCodeStaffs(JPDataSyncController.CurrentWorkerState state, List<BESyncInfo<BEShainInformation, BEJPStaff>> targetEntityList)
		{
			BusinessEntityResult<List<BESyncInfo<BEShainInformation, BEJPStaff>>> businessEntityResult = new BusinessEntityResult<List<BESyncInfo<BEShainInformation, BEJPStaff>>>
			{
				Target = new List<BESyncInfo<BEShainInformation, BEJPStaff>>()
			};
			List<BESyncInfo<BEShainInformation, BEJPStaff>> list = (from target in targetEntityList
			where target.UnsyncContentDict[JPIntegrationMasterType.Staff].DirectionType == AutoIntegrationDirectionType.ToPay
			select target).ToList<BESyncInfo<BEShainInformation, BEJPStaff>>();
			if (list.Count > 0)
			{
				// Keyed by Shain.Id so each returned employee can be matched back to its entry;
				// duplicate ids would make ToDictionary throw.
				Dictionary<int, BESyncInfo<BEShainInformation, BEJPStaff>> toPayEntityDict = list.ToDictionary((BESyncInfo<BEShainInformation, BEJPStaff> target) => target.PayEntity.Shain.Id);
				BusinessEntityResult<List<BEShainInformation>> businessEntityResult2 = this.BatchChangeCodeShain(list);
				if (businessEntityResult2.Status != BusinessStatus.Success)
				{
					// A pay-side failure is stored as the pay half of the worker result and stops
					// the method before any JK-side change is attempted.
					state.SetResult(businessEntityResult2, new BusinessResult());
					businessEntityResult.SetErrorInfo(businessEntityResult2.ErrorCode, businessEntityResult2.ErrorMessage);
					return businessEntityResult;
				}
				businessEntityResult2.Target.ForEach(delegate(BEShainInformation resultTarget)
				{
					BESyncInfo<BEShainInformation, BEJPStaff> bESyncInfo = toPayEntityDict[resultTarget.Shain.Id];
					BESyncInfo<BEShainInformation, BEJPStaff> item = new BESyncInfo<BEShainInformation, BEJPStaff>(resultTarget, bESyncInfo.JkEntity);
					// Only the Staff content is carried into the rebuilt pair; other unsynced
					// content from the old entry is not copied.
					item.UnsyncContentDict[JPIntegrationMasterType.Staff] = bESyncInfo.UnsyncContentDict[JPIntegrationMasterType.Staff];
					businessEntityResult.Target.Add(item);
				});
			}
			List<BESyncInfo<BEShainInformation, BEJPStaff>> list2 = targetEntityList.Except(list).ToList<BESyncInfo<BEShainInformation, BEJPStaff>>();
			if (list2.Count > 0)
			{
				// Keyed by JK id for the same match-back; here the failure below is stored as the
				// JK half of the result.
				Dictionary<int, BESyncInfo<BEShainInformation, BEJPStaff>> toJkEntityDict = list2.ToDictionary((BESyncInfo<BEShainInformation, BEJPStaff> target) => target.JkEntity.Id);
				BusinessEntityResult<List<BEJPStaff>> businessEntityResult3 = this.BatchChangeCodeStaff(list2);
				if (businessEntityResult3.Status != BusinessStatus.Success)
				{
					state.SetResult(new BusinessResult(), businessEntityResult3);
					businessEntityResult.SetErrorInfo(businessEntityResult3.ErrorCode, businessEntityResult3.ErrorMessage);
					return businessEntityResult;
				}
				businessEntityResult3.Target.ForEach(delegate(BEJPStaff resultTarget)
				{
					BESyncInfo<BEShainInformation, BEJPStaff> bESyncInfo = toJkEntityDict[resultTarget.Id];
					BESyncInfo<BEShainInformation, BEJPStaff> item = new BESyncInfo<BEShainInformation, BEJPStaff>(bESyncInfo.PayEntity, resultTarget);
					item.UnsyncContentDict[JPIntegrationMasterType.Staff] = bESyncInfo.UnsyncContentDict[JPIntegrationMasterType.Staff];
					businessEntityResult.Target.Add(item);
				});
			}
			return businessEntityResult;
		}
		/// <summary>
		/// Applies JK codes to pay employees in one batch call and, on success, refreshes the
		/// cached employees and their Staff sync records.
		/// </summary>
		private BusinessEntityResult<List<BEShainInformation>> BatchChangeCodeShain(List<BESyncInfo<BEShainInformation, BEJPStaff>> toPayEntityList)
		{
			// The projection is lazy; ToList in the batch call runs it exactly once, cloning each
			// employee so the cached instances are unchanged.
			IEnumerable<BEShainInformation> shainInfoList = toPayEntityList.Select(delegate(BESyncInfo<BEShainInformation, BEJPStaff> entity)
			{
				BEShainInformation payEntity = entity.PayEntity.CloneWithoutMasterEntity(false);
				payEntity.Shain.Code = entity.JkEntity.Code;
				JPDataSyncController.DifferenceFlags differenceFlags = GetModifyDifferenceFlags(new List<BESyncContent>
				{
					entity.UnsyncContentDict[JPIntegrationMasterType.Staff]
				});
				// When the code difference is not flagged as AnotherCode, the pay Staff sync id is
				// set to the JK one; Guid.Parse throws if the JK sync id string is not a valid
				// Guid.
				if (!differenceFlags.HasFlag(JPDataSyncController.DifferenceFlags.AnotherCode))
				{
					payEntity.ShainSyncIdDictionary[JPIntegrationMasterType.Staff] = Guid.Parse(entity.JkEntity.JPMasterSyncId.GetSyncId(JPIntegrationMasterType.Staff));
				}
				payEntity.ExceptValidateByErase = true;
				return payEntity;
			});
			BusinessEntityResult<List<BEShainInformation>> businessEntityResult = CPShainInformationFactory.Create().BatchChangeCode(this.m_ClientInfo.CallerId, shainInfoList.ToList<BEShainInformation>());
			if (businessEntityResult.Status != BusinessStatus.Success)
			{
				return businessEntityResult;
			}
			businessEntityResult.Target.ForEach(delegate(BEShainInformation resultTarget)
			{
				// Each returned employee must already be in m_ShainInfoList: FindIndex gives -1
				// when absent, which RemoveAt rejects. Replacing at the same index keeps list
				// order.
				int index = this.m_ShainInfoList.FindIndex((BEShainInformation target) => target.Shain.Id == resultTarget.Shain.Id);
				this.m_ShainInfoList.RemoveAt(index);
				this.m_ShainInfoList.Insert(index, resultTarget);
				// Updates the existing Staff sync record in place, so that record must already
				// exist for this employee.
				this.m_PayJPMasterSyncDict[Tuple.Create<JPIntegrationMasterType, int>(JPIntegrationMasterType.Staff, resultTarget.Shain.Id)].SyncId = resultTarget.ShainSyncIdDictionary[JPIntegrationMasterType.Staff];
			});
			return businessEntityResult;
		}
	}
}
