/*
 * Decides, for each kind of master record compared between the pay side and the Jk side, which
 * reflect operations a sync screen may offer and which one starts selected. Each operation pairs
 * an operation type with a direction. A helper object per master type is built once during static
 * initialization and kept in a dictionary, and most public methods look up that helper and
 * delegate to it. ToolHelperBase builds a candidate list from the exist state, narrows it by the
 * allowed directions and sorts it. Subclasses override the narrowing, the initial choice, and how
 * the exist state is derived; images use per-type counts, and pay history and family use per-row
 * contents. Other static methods classify sync contents, check spouse and start-date conflicts,
 * and write per-row family choices back onto a Jk staff entity.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
	/// <summary>
	/// 給与と人事の差分比較用のツールクラスです。
	/// </summary>
	static class JPDataSyncTool
	{
		/// <summary>放り込み方向表示文字列<para>PCA人事管理→PCA給与</para></summary>
		public static readonly string ToPayDirectionText = "PCA人事管理→PCA給与";
		/// <summary>放り込み方向表示文字列<para>PCA給与→PCA人事管理</para></summary>
		public static readonly string ToJkDirectionText = "PCA給与→PCA人事管理";

		public const string HelpId = "z_JinKyu/JinKyu_SOSA.htm#3";

		/// <summary>
		/// JPIntegrationMasterType から ToolHelperBase への対応表。
		/// </summary>
		private static readonly Dictionary<JPIntegrationMasterType, ToolHelperBase> s_DataSyncToolDict = CreateMasterDataSyncToolDictionary();

		/// <summary>
		/// 双方向を除いたすべての放り込み方向。
		/// </summary>
		public static ReadOnlyCollection<AutoIntegrationDirectionType> AllDirectionTypes = new ReadOnlyCollection<AutoIntegrationDirectionType>(
			Enum.GetValues(typeof(AutoIntegrationDirectionType)).Cast<AutoIntegrationDirectionType>()
				.Where((direction) => direction != AutoIntegrationDirectionType.ToIntegration).ToList());

		/// <summary>
		/// 社員系マスター種類の並び順。
		/// </summary>
		private static readonly JPIntegrationMasterType[] s_OrderedStaffMasterTypes = new JPIntegrationMasterType[]
		{
			JPIntegrationMasterType.Staff,
			JPIntegrationMasterType.FaceImage,
			JPIntegrationMasterType.StaffWork,
			JPIntegrationMasterType.StaffBelong,
			JPIntegrationMasterType.StaffAddress,
			JPIntegrationMasterType.MapImage,
			JPIntegrationMasterType.StaffPay,
			JPIntegrationMasterType.StaffShaho,
			JPIntegrationMasterType.StaffFamily,
		};

		/// <summary>
		/// JPIntegrationMasterType から ToolHelperBase への対応表を作成します。
		/// </summary>
		/// <returns>JPIntegrationMasterType から ToolHelperBase への対応表。</returns>
		private static Dictionary<JPIntegrationMasterType, ToolHelperBase> CreateMasterDataSyncToolDictionary()
		{
			// The dictionary is filled while the class's static fields are initialized, so every
			// public lookup below sees the finished table.
			Dictionary<JPIntegrationMasterType, ToolHelperBase> toolHelperDict = new Dictionary<JPIntegrationMasterType, ToolHelperBase>();
			// Every enum value passes through the switch. A value with no case reaches the default
			// and throws during static initialization, which surfaces as a
			// TypeInitializationException and leaves the whole class unusable. A new
			// JPIntegrationMasterType member therefore needs a case here.
			foreach (JPIntegrationMasterType masterType in Enum.GetValues(typeof(JPIntegrationMasterType)))
			{
				switch (masterType)
				{
					case JPIntegrationMasterType.Comp:
						toolHelperDict[masterType] = new CompSyncToolHelper();
						break;
					case JPIntegrationMasterType.Post:
						toolHelperDict[masterType] = new PostSyncToolHelper();
						break;
					case JPIntegrationMasterType.PayItemName:
						toolHelperDict[masterType] = new PayItemNameSyncToolHelper();
						break;
					case JPIntegrationMasterType.Org:
						toolHelperDict[masterType] = new OrgSyncToolHelper();
						break;
					case JPIntegrationMasterType.Staff:
						toolHelperDict[masterType] = new StaffBasicSyncToolHelper();
						break;
					case JPIntegrationMasterType.StaffWork:
						toolHelperDict[masterType] = new StaffWorkSyncToolHelper();
						break;
					case JPIntegrationMasterType.FaceImage:
						toolHelperDict[masterType] = new StaffFaceImageSyncToolHelper();
						break;
					case JPIntegrationMasterType.StaffBelong:
						toolHelperDict[masterType] = new StaffBelongSyncToolHelper();
						break;
					case JPIntegrationMasterType.StaffAddress:
						toolHelperDict[masterType] = new StaffAddressHelper();
						break;
					case JPIntegrationMasterType.MapImage:
						toolHelperDict[masterType] = new StaffMapSyncToolHelper();
						break;
					case JPIntegrationMasterType.StaffPay:
						toolHelperDict[masterType] = new StaffPaySyncToolHelper();
						break;
					case JPIntegrationMasterType.StaffShaho:
						toolHelperDict[masterType] = new StaffShahoHelper();
						break;
					case JPIntegrationMasterType.StaffFamily:
						toolHelperDict[masterType] = new StaffFamilySyncToolHelper();
						break;
					// These two types get no helper and no dictionary key, so any method below
					// that indexes s_DataSyncToolDict with them throws KeyNotFoundException.
					case JPIntegrationMasterType.StaffPayTaikei:
					case JPIntegrationMasterType.StaffReserve:
						break;
					default:
						throw new TormetoArgumentException(String.Format("想定されていない{0} {1} が指定されました。", "JPIntegrationMasterType", masterType));
				}
			}
			// Holds one helper per master type except StaffPayTaikei and StaffReserve, each keyed
			// by the helper's own MasterType value.
			return toolHelperDict;
		}

		/// <summary>
		/// 現在の差分に選択可能なリフレクトの組み合わせを取得します。
		/// </summary>
		/// <param name="masterType">マスター種類</param>
		/// <param name="state">現在の差分状態</param>
		/// <returns>現在の差分に選択可能なリフレクトの組み合わせ。</returns>
		public static ReflectOperation[] GetSelectableReflectOperation(JPIntegrationMasterType masterType, DifferenceState state)
		{
			// AllDirectionTypes holds every single direction, so the base narrowing in
			// ToolHelperBase keeps all candidates; only helpers that override NarrowByDirection
			// drop any.
			return GetSelectableReflectOperation(masterType, state, AllDirectionTypes);
		}

		/// <summary>
		/// 現在の差分に選択可能なリフレクトの組み合わせを取得します。
		/// </summary>
		/// <param name="masterType">マスター種類</param>
		/// <param name="state">現在の差分状態</param>
		/// <param name="directionTypes">他システムの放り込み方向</param>
		/// <returns>現在の差分に選択可能なリフレクトの組み合わせ。</returns>
		public static ReflectOperation[] GetSelectableReflectOperation(JPIntegrationMasterType masterType, DifferenceState state, IEnumerable<AutoIntegrationDirectionType> directionTypes)
		{
			// The helper returns a sorted list, which is copied into an array here. A master type
			// without a helper throws from the indexer.
			return s_DataSyncToolDict[masterType].GetSelectableReflectOperation(state, directionTypes).ToArray();
		}

		/// <summary>
		/// 同期管理画面表示時に初期選択されうるリフレクトの組み合わせを取得します。<para/>
		/// (双方向の場合に初期化系を初期選択することはできないため、指定された差分状態に応じて単一方向のみが選択される)
		/// </summary>
		/// <param name="masterType">マスター種類</param>
		/// <param name="state">現在の差分状態</param>
		/// <returns>初期状態のリフレクト情報</returns>
		public static ReflectOperation GetInitialReflectOperation(JPIntegrationMasterType masterType, DifferenceState state)
		{
			// Calls without a direction list, so the helper treats it as null and applies the
			// bidirectional rules.
			return s_DataSyncToolDict[masterType].GetInitialReflectOperation(state);
		}

		/// <summary>
		/// 同期管理画面表示時に初期選択されうるリフレクトの組み合わせを取得します。<para/>
		/// (双方向の場合に初期化系を初期選択することはできないため、指定された差分状態に応じて単一方向のみが選択される)
		/// </summary>
		/// <param name="masterType">マスター種類</param>
		/// <param name="state">現在の差分状態</param>
		/// <param name="directionTypes">他システムの放り込み方向。</param>
		/// <returns>初期状態のリフレクト情報</returns>
		public static ReflectOperation GetInitialReflectOperation(JPIntegrationMasterType masterType, DifferenceState state, AutoIntegrationDirectionType[] directionTypes)
		{
			// The helper accepts only null or an array holding exactly one direction; an empty or
			// longer array makes Single throw inside GetInitialReflectOperation.
			return s_DataSyncToolDict[masterType].GetInitialReflectOperation(state, directionTypes);
		}

		/// <summary>
		/// 親マスター(会社、部門、勘定科目)を同期管理画面表示時に初期選択されうるリフレクトの組み合わせを取得します。<para/>
		/// (双方向の場合に初期化系を初期選択することはできないため、放り込み方向に応じて単一方向のみが選択される)
		/// </summary>
		/// <param name="masterType">親マスター種類</param>
		/// <param name="updateState">マスター同期を除いた更新状態</param>
		/// <param name="initialDirectionType">初期放り込み方向</param>
		/// <returns>初期状態のリフレクト情報</returns>
		public static ReflectOperation GetInitialParentReflectOperation(JPIntegrationMasterType masterType, JPUpdateState updateState, AutoIntegrationDirectionType initialDirectionType)
		{
			// For the bidirectional case the parent is assumed to exist on both sides, and the
			// helper's bidirectional rule chooses the direction. For example, Org with JkLatest
			// yields Modify ToPay. A single direction always yields Modify in that direction,
			// whatever the master type.
			switch (initialDirectionType)
			{
				case AutoIntegrationDirectionType.ToIntegration:
					DifferenceState state = new DifferenceState(JPExistState.Both, updateState);
					return JPDataSyncTool.GetInitialReflectOperation(masterType, state);
				case AutoIntegrationDirectionType.ToPay:
				case AutoIntegrationDirectionType.ToJinkyu:
					return new ReflectOperation(SyncOperationType.Modify, initialDirectionType);
				default:
					throw new TormetoArgumentException();
			}
		}

		/// <summary>
		/// 社員のいずれかのマスター情報について、同期管理画面表示時に初期選択されうるリフレクトの組み合わせを取得します。<para/>
		/// (双方向の場合に初期化系を初期選択することはできないため、指定された差分状態に応じて単一方向のみが選択される)
		/// </summary>
		/// <param name="masterType">マスター種類</param>
		/// <param name="entity">公開同期情報管理エンティティ</param>
		/// <returns>初期状態のリフレクト情報</returns>
		public static ReflectOperation GetStaffInitialReflectOperation(JPIntegrationMasterType masterType, BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// Only staff helpers derive from StaffSyncToolHelper. Comp, Post, PayItemName and Org
			// make this cast throw InvalidCastException, and types without a helper throw from the
			// indexer first.
			return ((StaffSyncToolHelper)s_DataSyncToolDict[masterType]).GetStaffInitializeReflectOperation(entity);
		}

		/// <summary>
		/// 現在の差分状態を取得します。
		/// </summary>
		/// <param name="masterType">マスター種類</param>
		/// <param name="entity">同期情報エンティティ</param>
		/// <returns>現在の差分状態</returns>
		public static DifferenceState GetStaffState(JPIntegrationMasterType masterType, BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// Non-staff types are rejected before the lookup, because the staff helpers cast the
			// entity to the staff sync info type in GetExistState.
			if (!JkAutoIntegrationTool.IsStaffMasterType(masterType))
			{
				throw new TormetoArgumentException("社員系以外のマスター種類が指定されました。");
			}
			// The exist state comes from the helper's override. Images use image counts, and
			// StaffPay and StaffFamily use their row lists, so the result can differ from
			// entity.JPExistState.
			return s_DataSyncToolDict[masterType].GetDifferenceState(entity);
		}

		/// <summary>
		/// 所得控除情報のその他配偶者が算定対象かどうかを判定します。
		/// </summary>
		/// <param name="staffFamilyContent">社員家族の差分内容</param>
		/// <returns>その他配偶者が算定対象かどうか。</returns>
		public static bool IsJkOtherSpousesIntegrated(BESyncContent staffFamilyContent)
		{
			if (JPIntegrationMasterType.StaffFamily != staffFamilyContent.MasterType)
			{
				throw new TormetoArgumentException("社員家族以外のマスター種類が指定されました。");
			}
			// True when at least one family row has a Jk side marked Spouse == 1 whose
			// PayNotIntegrationFlag is 0, and whose pay side is absent or has a nonzero FuyouNo. A
			// spouse row whose pay side exists with FuyouNo 0 does not count.
			return staffFamilyContent.StaffFamilyContentList.Any((target) =>
			{
				if (target.JkEntity != null && target.JkEntity.Spouse == 1)
				{
					return (target.PayEntity == null || target.PayEntity.FuyouNo != 0) && target.JkEntity.PayNotIntegrationFlag == 0;
				}
				return false;
			});
		}

		/// <summary>
		/// 現在の社員家族情報の差分状態を取得します。
		/// </summary>
		/// <param name="contentStaffFamily">社員家族の差分内容</param>
		/// <param name="familyUpdateState">家族の更新差分状態</param>
		/// <param name="isJkOtherSpousesIntegrated">所得控除情報のその他配偶者が算定対象かどうか</param>
		/// <returns>現在の差分状態</returns>
		public static DifferenceState GetStaffFamilyState(BESyncContentStaffFamily contentStaffFamily, JPUpdateState familyUpdateState, bool isJkOtherSpousesIntegrated)
		{
			// Thin wrapper so callers outside this class can reach the nested private helper's
			// static method.
			return StaffFamilySyncToolHelper.GetDifferenceStateByFamily(contentStaffFamily, familyUpdateState, isJkOtherSpousesIntegrated);
		}

		/// <summary>
		/// 現在の社員所属履歴情報の差分状態を取得します。
		/// </summary>
		/// <param name="contentStaffPay">社員所属履歴の差分内容</param>
		/// <param name="staffPayUpdateState">社員所属履歴の更新差分状態</param>
		/// <returns>現在の差分状態</returns>
		public static DifferenceState GetStaffPayState(BESyncContentStaffPay contentStaffPay, JPUpdateState staffPayUpdateState)
		{
			// Thin wrapper. The exist state comes from the single row rather than from the whole
			// pay history list.
			return StaffPaySyncToolHelper.GetDifferenceStateByTerm(contentStaffPay, staffPayUpdateState);
		}

		/// <summary>
		/// 社員系の各マスターの並び順を取得します。
		/// </summary>
		/// <param name="staffMasterType">社員系のマスター種類</param>
		/// <returns>社員系の各マスターの並び順</returns>
		public static int GetStaffMasterTypeOrder(JPIntegrationMasterType staffMasterType)
		{
			// The index in s_OrderedStaffMasterTypes is the sort key: Staff gives 0, FaceImage 1
			// and so on up to StaffFamily 8.
			int order = Array.IndexOf(s_OrderedStaffMasterTypes, staffMasterType);
			// IndexOf returns -1 for any type not in the array, such as Comp or StaffPayTaikei,
			// and this turns that into an exception instead of a negative sort key.
			if (order < 0)
			{
				throw new TormetoArgumentException("想定されていないJPIntegrationMasterTypeが指定されました。");
			}
			return order;
		}

		/// <summary>
		/// 同期情報エンティティのマスター種類が社員画像系かどうか判定します。
		/// </summary>
		/// <param name="masterType">同期情報エンティティのマスター種類</param>
		/// <returns>マスター種類が社員画像系かどうか。</returns>
		public static bool IsStaffImageMasterType(JPIntegrationMasterType masterType)
		{
			// Only these two types have image helpers, which is why ConvertToPayImageType and
			// ConvertToJkImageType accept only them.
			return masterType == JPIntegrationMasterType.FaceImage || masterType == JPIntegrationMasterType.MapImage;
		}

		/// <summary>
		/// 同期情報エンティティのマスター種類が社員退避対象系かどうか判定します。
		/// </summary>
		/// <param name="masterType">同期情報エンティティのマスター種類</param>
		/// <returns>マスター種類が社員退避対象系かどうか。</returns>
		public static bool IsStaffReserveMasterType(JPIntegrationMasterType masterType)
		{
			// StaffWork and StaffBelong are matched by the case labels, and StaffPay by the
			// comparison in the default branch; every other type returns false.
			switch (masterType)
			{
				case JPIntegrationMasterType.StaffWork:
				case JPIntegrationMasterType.StaffBelong:
					return true;
				default:
					return masterType == JPIntegrationMasterType.StaffPay;
			}
		}

		/// <summary>
		/// 同期情報エンティティの退避対象差分内容一覧を取得します。
		/// </summary>
		/// <param name="entity">同期情報エンティティ</param>
		/// <returns>退避対象差分内容一覧</returns>
		public static List<BESyncContent> GetStaffReserveContentList(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// Keeps every content whose ReserveContentList has entries; a null list counts as
			// empty.
			return entity.UnsyncContentDict.Values.Where((difference) => ContainsStaffReserveContent(difference)).ToList();
		}

		/// <summary>
		/// 同期情報エンティティの退避対象以外の差分内容一覧を取得します。
		/// </summary>
		/// <param name="entity">同期情報エンティティ</param>
		/// <returns>退避対象以外の差分内容一覧</returns>
		public static List<BESyncContent> GetStaffNotReserveContentList(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// When the employee exists on only one side, only the basic Staff content is returned
			// and every other master's differences are ignored. The dictionary must contain the
			// Staff key.
			if (entity.JPExistState != JPExistState.Both)
			{
				return new List<BESyncContent>() { entity.UnsyncContentDict[JPIntegrationMasterType.Staff] };
			}
			return entity.UnsyncContentDict.Values.Where((difference) => ContainsNotStaffReserveContent(difference)).ToList();
		}

		/// <summary>
		/// 差分内容に退避対象系の差分が含まれるかどうか判定します。
		/// </summary>
		/// <param name="content">差分内容</param>
		/// <returns>退避対象系の差分が含まれるかどうか。</returns>
		public static bool ContainsStaffReserveContent(BESyncContent content)
		{
			// With a null list the lifted comparison null > 0 is false, so null and empty both
			// give false.
			return content.ReserveContentList?.Count > 0;
		}

		/// <summary>
		/// 差分内容に退避対象以外系の差分が含まれるかどうか判定します。
		/// </summary>
		/// <param name="content">差分内容</param>
		/// <returns>退避対象以外系の差分が含まれるかどうか。</returns>
		public static bool ContainsNotStaffReserveContent(BESyncContent content)
		{
			// True when any of the item, pay-history-row or family-row lists has entries. The
			// reserve list is deliberately not part of this test, which keeps it the complement of
			// ContainsStaffReserveContent.
			return content.ItemList?.Count > 0 || content.StaffPayContentList?.Count > 0 || content.StaffFamilyContentList?.Count > 0;
		}

		/// <summary>
		/// 差分内容に給与台帳系の差分が含まれるかどうか判定します。
		/// </summary>
		/// <param name="content">差分内容</param>
		/// <returns>給与台帳系の差分が含まれるかどうか。</returns>
		public static bool ContainsStaffPayTaikeiDifference(BESyncContent content)
		{
			// Any other master type is reported as having no ledger-type difference without
			// looking at its lists.
			if (JPIntegrationMasterType.StaffPay != content.MasterType)
			{
				return false;
			}
			// For StaffPay, ItemList holds the ledger-type item differences, while
			// StaffPayContentList, checked in the next method, holds the amount rows.
			return content.ItemList.Count > 0;
		}

		/// <summary>
		/// 差分内容に給与金額系の差分が含まれるかどうか判定します。
		/// </summary>
		/// <param name="content">差分内容</param>
		/// <returns>給与金額系の差分が含まれるかどうか。</returns>
		public static bool ContainsStaffPayKingakuDifference(BESyncContent content)
		{
			if (JPIntegrationMasterType.StaffPay != content.MasterType)
			{
				return false;
			}
			return content.StaffPayContentList.Count > 0;
		}

		/// <summary>
		/// 親子間で同期情報が正しく同期しているかどうか判定します。
		/// </summary>
		/// <param name="content">差分内容</param>
		/// <returns>親子間で同期情報が正しく同期しているかどうか。</returns>
		public static bool IsSyncedMaster(BESyncContent content)
		{
			// Org uses a looser rule in which differences only in the parent department flag still
			// count as synced.
			if (JPIntegrationMasterType.Org == content.MasterType)
			{
				return IsSyncedOrgCore(content);
			}
			else
			{
				return IsSyncedMasterCore(content);
			}
		}

		/// <summary>
		/// Compares the pay and Jk sides of a sync content to see whether they are paired and have
		/// no remaining differences.
		/// </summary>
		private static bool IsSyncedMasterCore(BESyncContent content)
		{
			// Synced only when both sync records exist, each one's PairMasterId equals the other's
			// MasterId, and all four difference lists are null or empty. A single record, or a
			// one-way pairing, returns false.
			if (content.PayMasterSync != null && content.JkMasterSync != null &&
				content.PayMasterSync.PairMasterId == content.JkMasterSync.MasterId &&
				content.JkMasterSync.PairMasterId == content.PayMasterSync.MasterId &&
				(content.ItemList == null || content.ItemList.Count == 0) &&
				(content.StaffPayContentList == null || content.StaffPayContentList.Count == 0) &&
				(content.StaffFamilyContentList == null || content.StaffFamilyContentList.Count == 0) &&
				(content.ReserveContentList == null || content.ReserveContentList.Count == 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Applies the same pairing test as IsSyncedMasterCore, but tolerates
		/// parent-department-only item differences for Org.
		/// </summary>
		private static bool IsSyncedOrgCore(BESyncContent content)
		{
			// Same test as IsSyncedMasterCore, except that ItemList may be non-empty when every
			// item's SyncItemFlags equals exactly ParentBumon. An item carrying ParentBumon
			// combined with another flag fails the equality and makes the content unsynced.
			if (content.PayMasterSync != null && content.JkMasterSync != null &&
				content.PayMasterSync.PairMasterId == content.JkMasterSync.MasterId &&
				content.JkMasterSync.PairMasterId == content.PayMasterSync.MasterId &&
				(content.ItemList == null || content.ItemList.Count == 0 || content.ItemList.All((target) => target.SyncItemFlags == SyncItemFlags.ParentBumon)) &&
				(content.StaffPayContentList == null || content.StaffPayContentList.Count == 0) &&
				(content.StaffFamilyContentList == null || content.StaffFamilyContentList.Count == 0) &&
				(content.ReserveContentList == null || content.ReserveContentList.Count == 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 差分内容一覧から社員所属履歴を除外できるかどうか検証します。
		/// </summary>
		/// <param name="contentList">社員所属履歴の差分内容一覧</param>
		/// <returns>社員所属履歴を除外できるかどうか。</returns>
		public static bool CanExcludeStaffPayContent(List<BESyncContentStaffPay> contentList)
		{
			// GetStaffPayExistState returns Both only when every row exists on both sides, or when
			// the list is empty. Exclusion is therefore allowed as soon as one row is one-sided;
			// an empty list cannot be excluded.
			return StaffPaySyncToolHelper.GetStaffPayExistState(contentList) != JPExistState.Both;
		}

		/// <summary>
		/// 差分内容一覧から社員家族情報を除外できるかどうか検証します。
		/// </summary>
		/// <param name="contentList">社員家族情報の差分内容一覧</param>
		/// <returns>社員家族情報を除外できるかどうか。</returns>
		public static bool CanExcludeStaffFamilyContent(List<BESyncContentStaffFamily> contentList)
		{
			// Uses the same rule as for pay history: an empty list or all-Both rows give false,
			// and any one-sided row gives true.
			return StaffFamilySyncToolHelper.GetStaffFamilyExistState(contentList) != JPExistState.Both;
		}

		/// <summary>
		/// 社員の表示名を取得します。
		/// </summary>
		/// <param name="payEntity">給与の社員エンティティ</param>
		/// <returns>社員の表示名</returns>
		public static string GetShainDisplayName(BEShainInformation payEntity)
		{
			// The name is built as the code, a space, then the name. The entity and its Shain must
			// not be null.
			return payEntity.Shain.Code + " " + payEntity.Shain.Name;
		}

		/// <summary>
		/// 社員の表示名を取得します。
		/// </summary>
		/// <param name="jkEntity">人給の社員エンティティ</param>
		/// <returns>社員の表示名</returns>
		public static string GetStaffName(BEJPStaff jkEntity)
		{
			// The Jk name is last name, then first name; the result is the code, a space, then
			// that full name.
			string fullName = jkEntity.Personal.LastName + " " + jkEntity.Personal.FirstName;
			return jkEntity.Code + " " + fullName;
		}

		/// <summary>
		/// マスター種類を給与ドメインの画像種類に変換します。
		/// </summary>
		/// <param name="masterType">同期する社員系マスターの種類</param>
		/// <returns>給与ドメインの画像に種類</returns>
		public static ShainImageType ConvertToPayImageType(JPIntegrationMasterType masterType)
		{
			// The as cast gives null for helpers that are not image helpers, which is turned into
			// an exception below. A master type with no helper at all throws KeyNotFoundException
			// from the indexer first.
			StaffImageSyncToolHelper helper = s_DataSyncToolDict[masterType] as StaffImageSyncToolHelper;
			if (helper == null)
			{
				throw new TormetoArgumentException("想定されていないJPIntegrationMasterTypeです。");
			}
			return helper.ImageType;
		}

		/// <summary>
		/// マスター種類を人給ドメインの画像種類に変換します。
		/// </summary>
		/// <param name="masterType">同期する社員系マスターの種類</param>
		/// <returns>人給ドメインの画像に種類</returns>
		public static BuiltinTypeFlags ConvertToJkImageType(JPIntegrationMasterType masterType)
		{
			// Same lookup as ConvertToPayImageType; only FaceImage and MapImage pass.
			StaffImageSyncToolHelper helper = s_DataSyncToolDict[masterType] as StaffImageSyncToolHelper;
			if (helper == null)
			{
				throw new TormetoArgumentException("想定されていないJPIntegrationMasterTypeです。");
			}
			return helper.BuiltinType;
		}

		/// <summary>
		/// 社員家族情報の個別振分設定、放り込み方向を人給社員エンティティに反映します。
		/// </summary>
		/// <param name="jkEntity">人給社員エンティティ</param>
		/// <param name="staffFamilyContentList">社員家族情報の差分内容一覧</param>
		public static void RetrieveStaffFamilyOperation(BEJPStaff jkEntity, List<BESyncContentStaffFamily> staffFamilyContentList)
		{
			// A null entity, a null list or an empty list leaves the entity unchanged.
			if (jkEntity == null || staffFamilyContentList == null || staffFamilyContentList.Count < 1)
			{
				return;
			}
			// Family rows are keyed by LineDistinctionNumber. Two rows with the same number make
			// ToDictionary throw.
			Dictionary<short, BEJPStaffFamily> jkFamilyDict = jkEntity.FamilyList.ToDictionary((target) => target.LineDistinctionNumber);
			staffFamilyContentList.ForEach((target) =>
			{
				// Rows that exist only on the pay side have nothing to update on the Jk entity and
				// are skipped.
				if (target.JkEntity == null)
				{
					return;
				}
				// The content row's Jk line number must exist in jkEntity.FamilyList, otherwise
				// the indexer throws KeyNotFoundException.
				BEJPStaffFamily jkFamily = jkFamilyDict[target.JkEntity.LineDistinctionNumber];
				// Choosing WithoutIntegration marks the Jk family line with LineOperationType 2
				// and sets the not-integrated flag to 1; the return skips the Modify check.
				if (target.OperationType == SyncOperationType.WithoutIntegration)
				{
					jkFamily.LineOperationType = 2;
					jkFamily.PayNotIntegrationFlag = 1;
					return;
				}
				// A Modify whose row has a pay side and a Jk line currently flagged as not
				// integrated clears the flag back to 0. Other operations, or rows already
				// integrated, are left unchanged.
				if (target.OperationType == SyncOperationType.Modify && target.PayEntity != null && target.JkEntity.PayNotIntegrationFlag == 1)
				{
					jkFamily.LineOperationType = 2;
					jkFamily.PayNotIntegrationFlag = 0;
				}
			});
		}

		/// <summary>
		/// 差分内容情報の保護家族同士を関係付けできるかを検証します。
		/// </summary>
		/// <param name="entity">公開同期情報管理エンティティ</param>
		/// <returns>差分内容情報の保護家族同士を関係付けできるかどうか。</returns>
		public static bool CheckOperationSpouse(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// The StaffFamily key must exist in UnsyncContentDict, otherwise the indexer throws.
			BESyncContent familyContent = entity.UnsyncContentDict[JPIntegrationMasterType.StaffFamily];
			// The spouse count is checked only when family data flows to pay; any other direction
			// returns true without checking.
			if (AutoIntegrationDirectionType.ToPay == familyContent.DirectionType)
			{
				// The replay runs on the objects returned by CloneWithoutMasterEntity and Clone
				// rather than on entity.PayEntity and entity.JkEntity themselves.
				BEShainInformation clonePayEntity = entity.PayEntity.CloneWithoutMasterEntity(false);
				BEJPStaff cloneJkEntity = (BEJPStaff)entity.JkEntity.Clone();
				cloneJkEntity.JPMasterSyncId.SetSyncId(JPIntegrationMasterType.StaffFamily, Guid.Empty);
				// The per-row operation choices are applied to the Jk clone first, so the spouse
				// count below reflects what the chosen operations would produce.
				RetrieveStaffFamilyOperation(cloneJkEntity, familyContent.StaffFamilyContentList);
				JkIntegrationValueCopier_ToPay.CopyToStaff(new List<JPIntegrationMasterType>() { JPIntegrationMasterType.StaffFamily }, clonePayEntity, cloneJkEntity, null);
				// Counts Jk family lines that are spouses and still integrated after the choices
				// are applied. For example, two spouse lines both left with flag 0 give a count of
				// 2 and the check fails.
				IEnumerable<BEJPStaffFamily> spouseDictionary = cloneJkEntity.FamilyList.Where((target) => target.Spouse == 1 && target.PayNotIntegrationFlag == 0);
				bool hasManySpouse = spouseDictionary.Count() > 1;
				if (hasManySpouse)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 社員情報リンク月都合によるエラーを検証します。
		/// </summary>
		/// <param name="entity">公開同期情報管理エンティティ</param>
		/// <returns>社員情報リンク月都合によるエラー。</returns>
		public static StaffPayErrorType CheckOperationStaffPay(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// The result is a flag set: StartDate and one direction flag can both be set by the
			// two checks below.
			StaffPayErrorType error = StaffPayErrorType.None;
			// Without both employees there is nothing to compare, so no error is reported.
			if (entity.PayEntity == null || entity.JkEntity == null)
			{
				return error;
			}
			// 給与・人給の有効な社員所属適用日時一覧を取得。
			List<IntDate> payTargetDateList = entity.PayEntity.ShainKingakuK.Select((kingakuK) => kingakuK.StartDate).ToList();
			// The pay side's dates come from ShainKingakuK start dates, and the Jk side's from
			// PayList start dates.
			List<IntDate> jkTargetDateList = entity.JkEntity.PayList.Select((staffPay) => staffPay.StartDate).ToList();
			if (payTargetDateList.Count == 0 && jkTargetDateList.Count == 0)
			{
				return error;
			}
			// 給与・人給の社員所属適用日時のうち、最も古い日付を取得。
			IntDate payCommonTargetDate = payTargetDateList.Count == 0 ? IntDate.Empty : payTargetDateList.Min();
			// A side with no dates uses IntDate.Empty, because Min on an empty list would throw.
			IntDate jkCommonTargetDate = jkTargetDateList.Count == 0 ? IntDate.Empty : jkTargetDateList.Min();
			// Takes the later of the two earliest dates, so only the period that both histories
			// cover is compared.
			IntDate maxTargetDateMin = payCommonTargetDate < jkCommonTargetDate ? jkCommonTargetDate : payCommonTargetDate;
			// 有効な社員所属適用日時(1)のうち、日付が上記の最も古い日付より大きいものを取得。
			IEnumerable<IntDate> payDateAfterTargetDate = payTargetDateList.Where((date) => maxTargetDateMin < date);
			// 有効な社員所属適用日時(2)のうち、日付が上記の最も古い日付より大きいものを取得。
			IEnumerable<IntDate> jkDateAfterTargetDate = jkTargetDateList.Where((date) => maxTargetDateMin < date);
			// 上記それぞれ、一方へ存在して他方に存在しない日付があり、
			// かつ、他方へ存在して一方に存在しない日付があるかどうか検証。
			if (payDateAfterTargetDate.Except(jkDateAfterTargetDate).Any() &&
				jkDateAfterTargetDate.Except(payTargetDateList).Any())
			{
				error |= StaffPayErrorType.StartDate;
			}
			// 有効な社員所属適用日時のうち、最も古い日付、および、システム日付のうち最も小さい日付を取得。
			IntDate targetDate = payCommonTargetDate < IntDate.Today ? payCommonTargetDate : IntDate.Today;
			List<IntDate> checkTargetList;
			List<IntDate> compareTargetList;
			// The StaffPay key must exist. For ToPay the pay dates are checked against the Jk
			// dates; for any other direction the Jk dates are checked against the pay dates.
			if (entity.UnsyncContentDict[JPIntegrationMasterType.StaffPay].DirectionType == AutoIntegrationDirectionType.ToPay)
			{
				compareTargetList = jkTargetDateList;
				checkTargetList = payTargetDateList;
			}
			else
			{
				compareTargetList = payTargetDateList;
				checkTargetList = jkTargetDateList;
			}
			// 取得した日付以上の有効な社員所属適用日時(相手側)のうち共通の日付以外の日付が２つ以上あるかどうかを検証。
			// →１つだけ(給与台帳系のみすでに同期済)の場合は、この処理を行わない。
			//   (金額系は一致候補が給与台帳系と対応付いてしまう場合があるため検証が必要)
			if (checkTargetList.Count(date => targetDate <= date && !compareTargetList.Contains(date)) > 1)
			{
				if (AutoIntegrationDirectionType.ToPay == entity.UnsyncContentDict[JPIntegrationMasterType.StaffPay].DirectionType)
				{
					error |= StaffPayErrorType.OperationToPay;
				}
				else
				{
					error |= StaffPayErrorType.OperationToJk;
				}
			}
			return error;
		}

		/// <summary>
		/// マスター種類ごとの差分比較処理の基底クラスです。
		/// </summary>
		internal abstract class ToolHelperBase
		{
			/// <summary>マスター種類</summary>
			protected abstract JPIntegrationMasterType MasterType { get; }

			/// <summary>
			/// 現在の差分状態を取得します。
			/// </summary>
			/// <param name="entity">同期情報エンティティ</param>
			/// <returns>現在の差分状態</returns>
			public DifferenceState GetDifferenceState<TPay, TJk>(BESyncInfo<TPay, TJk> entity)
				where TPay : class, IMasterIntId
				where TJk : class, IMasterIntId
			{
				// The exist state comes from the overridable GetExistState, while the update state
				// always comes from this helper's own content entry. UnsyncContentDict must hold
				// this helper's MasterType.
				return new DifferenceState(this.GetExistState(entity), entity.UnsyncContentDict[MasterType].JPUpdateState);
			}

			/// <summary>
			/// 存在状態を取得します。
			/// </summary>
			/// <param name="entity">同期情報エンティティ</param>
			/// <returns>存在状態</returns>
			protected virtual JPExistState GetExistState<TPay, TJk>(BESyncInfo<TPay, TJk> entity)
				where TPay : class, IMasterIntId
				where TJk : class, IMasterIntId
			{
				// The default uses the entity-level state. Staff helpers override it to look at
				// images or rows instead.
				return entity.JPExistState;
			}

			/// <summary>
			/// 現在の差分に選択可能なリフレクトの組み合わせを取得します。
			/// </summary>
			/// <param name="state">現在の差分状態</param>
			/// <param name="directionTypes">他システムの放り込み方向</param>
			/// <returns>現在の差分に選択可能なリフレクトの組み合わせ。</returns>
			public List<ReflectOperation> GetSelectableReflectOperation(DifferenceState state, IEnumerable<AutoIntegrationDirectionType> directionTypes)
			{
				// The steps are fixed: build candidates from the exist state, narrow them by
				// direction (subclasses may keep extra entries here), then sort.
				List<ReflectOperation> reflectOperationList = NarrowByDirection(CreateBasicReflectOperation(state), directionTypes, state);
				// Sorts by OperationType, then by DirectionType, both by enum order, so the list
				// order does not depend on the order the candidates were added in.
				reflectOperationList.Sort((x, y) =>
				{
					int result = x.OperationType.CompareTo(y.OperationType);
					if (result != 0)
					{
						return result;
					}
					return x.DirectionType.CompareTo(y.DirectionType);
				});
				return reflectOperationList;
			}

			/// <summary>
			/// 差分状態から基本となるリフレクトの組み合わせを作成します。
			/// </summary>
			/// <param name="state">現在の差分状態</param>
			/// <returns>リフレクトの組み合わせ</returns>
			protected virtual List<ReflectOperation> CreateBasicReflectOperation(DifferenceState state)
			{
				// The base rules give two candidates per exist state. Both gives Modify in each
				// direction. PayOnlyExist gives Create in Jk or Erase in pay, and JkOnlyExist
				// gives Create in pay or Erase in Jk. Any other state throws.
				List<ReflectOperation> reflectOperationList = new List<ReflectOperation>();
				switch (state.ExistState)
				{
					case JPExistState.Both:
						reflectOperationList.Add(new ReflectOperation(SyncOperationType.Modify, AutoIntegrationDirectionType.ToPay));
						reflectOperationList.Add(new ReflectOperation(SyncOperationType.Modify, AutoIntegrationDirectionType.ToJinkyu));
						break;
					case JPExistState.PayOnlyExist:
						reflectOperationList.Add(new ReflectOperation(SyncOperationType.Create, AutoIntegrationDirectionType.ToJinkyu));
						reflectOperationList.Add(new ReflectOperation(SyncOperationType.Erase, AutoIntegrationDirectionType.ToPay));
						break;
					case JPExistState.JkOnlyExist:
						reflectOperationList.Add(new ReflectOperation(SyncOperationType.Create, AutoIntegrationDirectionType.ToPay));
						reflectOperationList.Add(new ReflectOperation(SyncOperationType.Erase, AutoIntegrationDirectionType.ToJinkyu));
						break;
					default:
						throw new TormetoArgumentException("想定されていないDifferenceStateが指定されました。");
				}
				return reflectOperationList;
			}

			/// <summary>
			/// 放り込み方向でリフレクトの組み合わせを絞り込みます。
			/// </summary>
			/// <param name="sourceReflectOperationList">絞り込み前のリフレクトの組み合わせ</param>
			/// <param name="directionTypes">他システムの放り込み方向</param>
			/// <param name="state">現在の差分状態</param>
			/// <returns>絞り込んだリフレクトの組み合わせ</returns>
			protected virtual List<ReflectOperation> NarrowByDirection(List<ReflectOperation> sourceReflectOperationList, IEnumerable<AutoIntegrationDirectionType> directionTypes, DifferenceState state)
			{
				// Drops every candidate whose direction is not listed. An empty directionTypes
				// leaves an empty list.
				return sourceReflectOperationList.FindAll((reflectOperation) => directionTypes.Contains(reflectOperation.DirectionType));
			}

			/// <summary>
			/// 同期管理画面表示時に初期選択されうるリフレクトの組み合わせを取得します。
			/// </summary>
			/// <param name="state">現在の差分状態</param>
			/// <param name="directionTypes">他システムの放り込み方向</param>
			/// <returns>初期状態のリフレクト情報</returns>
			public ReflectOperation GetInitialReflectOperation(DifferenceState state, AutoIntegrationDirectionType[] directionTypes = null)
			{
				// A null list selects the bidirectional rules. Otherwise Single requires exactly
				// one element, and a ToIntegration element also leads to the bidirectional rules.
				AutoIntegrationDirectionType directionType = directionTypes == null || object.ReferenceEquals(directionTypes, JPDataSyncTool.AllDirectionTypes)
					? AutoIntegrationDirectionType.ToIntegration
					: directionTypes.Single();
				switch (directionType)
				{
					case AutoIntegrationDirectionType.ToIntegration:
						return GetBidirectionalInitialReflectOperation(state);
					case AutoIntegrationDirectionType.ToPay:
						return GetToPayInitialReflectOperation(state);
					case AutoIntegrationDirectionType.ToJinkyu:
						return GetToJkInitialReflectOperation(state);
					default:
						throw new TormetoArgumentException("ReflectOperation が判定できませんでした。");
				}
			}

			/// <summary>
			/// 双方向の場合の初期状態のリフレクト情報を取得します。
			/// </summary>
			/// <param name="state">現在の差分状態</param>
			/// <returns>初期状態のリフレクト情報</returns>
			protected virtual ReflectOperation GetBidirectionalInitialReflectOperation(DifferenceState state)
			{
				// The bidirectional rules never choose Erase. One-sided records are created on the
				// missing side. Records on both sides are copied away from the side that is newer,
				// with None treated like PayLatest.
				switch (state.ExistState)
				{
					case JPExistState.Both:
						switch (state.UpdateState)
						{
							case JPUpdateState.None:
							case JPUpdateState.PayLatest:
								return new ReflectOperation(SyncOperationType.Modify, AutoIntegrationDirectionType.ToJinkyu);
							case JPUpdateState.JkLatest:
								return new ReflectOperation(SyncOperationType.Modify, AutoIntegrationDirectionType.ToPay);
							default:
								throw new TormetoArgumentException("想定されていないJPUpdateState が指定されました。");
						}
					case JPExistState.PayOnlyExist:
						return new ReflectOperation(SyncOperationType.Create, AutoIntegrationDirectionType.ToJinkyu);
					case JPExistState.JkOnlyExist:
						return new ReflectOperation(SyncOperationType.Create, AutoIntegrationDirectionType.ToPay);
					default:
						throw new TormetoArgumentException("想定されていないJPExistState が指定されました。");
				}
			}

			/// <summary>
			/// 給与への放り込みの場合の初期状態のリフレクト情報を取得します。
			/// </summary>
			/// <param name="state">現在の差分状態</param>
			/// <returns>初期状態のリフレクト情報</returns>
			protected virtual ReflectOperation GetToPayInitialReflectOperation(DifferenceState state)
			{
				// The pay side is always the target. It is modified when both sides exist, erased
				// when it alone has the record, and created when only Jk has it.
				switch (state.ExistState)
				{
					case JPExistState.Both:
						return new ReflectOperation(SyncOperationType.Modify, AutoIntegrationDirectionType.ToPay);
					case JPExistState.PayOnlyExist:
						return new ReflectOperation(SyncOperationType.Erase, AutoIntegrationDirectionType.ToPay);
					case JPExistState.JkOnlyExist:
						return new ReflectOperation(SyncOperationType.Create, AutoIntegrationDirectionType.ToPay);
					default:
						throw new TormetoArgumentException("想定されていないJPExistState が指定されました。");
				}
			}

			/// <summary>
			/// 人給への放り込みの場合の初期状態のリフレクト情報を取得します。
			/// </summary>
			/// <param name="state">現在の差分状態</param>
			/// <returns>初期状態のリフレクト情報</returns>
			protected virtual ReflectOperation GetToJkInitialReflectOperation(DifferenceState state)
			{
				// This mirrors the pay rules with Jk as the target: modify when both exist, create
				// when only pay has the record, and erase when only Jk has it.
				switch (state.ExistState)
				{
					case JPExistState.Both:
						return new ReflectOperation(SyncOperationType.Modify, AutoIntegrationDirectionType.ToJinkyu);
					case JPExistState.PayOnlyExist:
						return new ReflectOperation(SyncOperationType.Create, AutoIntegrationDirectionType.ToJinkyu);
					case JPExistState.JkOnlyExist:
						return new ReflectOperation(SyncOperationType.Erase, AutoIntegrationDirectionType.ToJinkyu);
					default:
						throw new TormetoArgumentException("想定されていないJPExistState が指定されました。");
				}
			}
		}

		/// <summary>
		/// 会社情報の差分比較処理です。
		/// </summary>
		private class CompSyncToolHelper : ToolHelperBase
		{
			/// <summary>
			/// Company records use every base rule unchanged; only the key into UnsyncContentDict
			/// differs.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.Comp; }
			}
		}

		/// <summary>
		/// 役職の差分比較処理です。
		/// </summary>
		private class PostSyncToolHelper : ToolHelperBase
		{
			/// <summary>
			/// Post records also use the base rules unchanged.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.Post; }
			}
		}

		/// <summary>
		/// 支給控除項目名の差分比較処理です。(人給への放り込みのみ)
		/// </summary>
		private class PayItemNameSyncToolHelper : ToolHelperBase
		{
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.PayItemName; }
			}

			/// <summary>
			/// directionTypes is ignored and only ToJinkyu candidates remain. For example,
			/// PayOnlyExist leaves just Create ToJinkyu, even when the caller allowed ToPay only.
			/// </summary>
			protected override List<ReflectOperation> NarrowByDirection(List<ReflectOperation> sourceReflectOperationList, IEnumerable<AutoIntegrationDirectionType> directionTypes, DifferenceState state)
			{
				return sourceReflectOperationList.FindAll((reflectOperation) => reflectOperation.DirectionType == AutoIntegrationDirectionType.ToJinkyu);
			}

			/// <summary>
			/// The bidirectional case uses the Jk rules, so a record that exists only in Jk starts
			/// as Erase ToJinkyu rather than Create ToPay.
			/// </summary>
			protected override ReflectOperation GetBidirectionalInitialReflectOperation(DifferenceState state)
			{
				return GetToJkInitialReflectOperation(state);
			}

			/// <summary>
			/// A caller asking for the pay direction still gets a Jk-direction operation,
			/// consistent with the narrowing above.
			/// </summary>
			protected override ReflectOperation GetToPayInitialReflectOperation(DifferenceState state)
			{
				return GetToJkInitialReflectOperation(state);
			}
		}

		/// <summary>
		/// 部門の差分比較処理です。
		/// </summary>
		private class OrgSyncToolHelper : ToolHelperBase
		{
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.Org; }
			}

			/// <summary>
			/// The base candidates are kept, and for a department that exists only in pay a third
			/// choice, WithoutIntegration ToPay, is added.
			/// </summary>
			protected override List<ReflectOperation> CreateBasicReflectOperation(DifferenceState state)
			{
				List<ReflectOperation> reflectOperationList = base.CreateBasicReflectOperation(state);
				if (state.ExistState == JPExistState.PayOnlyExist)
				{
					reflectOperationList.Add(new ReflectOperation(SyncOperationType.WithoutIntegration, AutoIntegrationDirectionType.ToPay));
				}
				return reflectOperationList;
			}

			/// <summary>
			/// WithoutIntegration survives whatever directions are allowed. For example,
			/// PayOnlyExist with only ToJinkyu allowed keeps Create ToJinkyu and WithoutIntegration
			/// ToPay, and drops Erase ToPay.
			/// </summary>
			protected override List<ReflectOperation> NarrowByDirection(List<ReflectOperation> sourceReflectOperationList, IEnumerable<AutoIntegrationDirectionType> directionTypes, DifferenceState state)
			{
				return sourceReflectOperationList.FindAll((reflectOperation) =>
					reflectOperation.OperationType == SyncOperationType.WithoutIntegration || directionTypes.Contains(reflectOperation.DirectionType));
			}

			/// <summary>
			/// A pay-only department starts as WithoutIntegration instead of the base choice, Erase
			/// ToPay; the other states fall through to the base rules.
			/// </summary>
			protected override ReflectOperation GetToPayInitialReflectOperation(DifferenceState state)
			{
				if (state.ExistState == JPExistState.PayOnlyExist)
				{
					return new ReflectOperation(SyncOperationType.WithoutIntegration, AutoIntegrationDirectionType.ToPay);
				}
				return base.GetToPayInitialReflectOperation(state);
			}
		}

		/// <summary>
		/// 社員系の差分比較処理の基底クラスです。
		/// </summary>
		private abstract class StaffSyncToolHelper : ToolHelperBase
		{
			/// <summary>
			/// Reaches the staff-specific overload by converting through object, because a generic
			/// type parameter cannot be cast to a closed generic type directly. Any non-staff
			/// entity throws.
			/// </summary>
			protected override JPExistState GetExistState<TPay, TJk>(BESyncInfo<TPay, TJk> entity)
			{
				BESyncInfo<BEShainInformation, BEJPStaff> staffEntity = (object)entity as BESyncInfo<BEShainInformation, BEJPStaff>;
				if (staffEntity == null)
				{
					throw new TormetoArgumentException("社員以外の同期情報エンティティが指定されました。");
				}
				// Overload resolution prefers the non-generic overload here, so subclasses
				// customise the exist state by overriding that overload only.
				return GetExistState(staffEntity);
			}

			/// <summary>
			/// 社員の存在状態を取得します。
			/// </summary>
			/// <param name="entity">同期情報エンティティ</param>
			/// <returns>存在状態</returns>
			protected virtual JPExistState GetExistState(BESyncInfo<BEShainInformation, BEJPStaff> entity)
			{
				// By default the exist state of the employee as a whole is used.
				return entity.JPExistState;
			}

			/// <summary>
			/// 同期管理画面表示時に初期選択されうるリフレクトの組み合わせを取得します。
			/// </summary>
			/// <param name="entity">公開同期情報管理エンティティ</param>
			/// <returns>初期状態のリフレクト情報</returns>
			public virtual ReflectOperation GetStaffInitializeReflectOperation(BESyncInfo<BEShainInformation, BEJPStaff> entity)
			{
				// Uses entity.JPExistState rather than the overridable GetExistState, and passes
				// the content's own direction as a one-element array. ToIntegration therefore
				// still leads to the bidirectional rules, and any other direction leads to
				// single-direction rules.
				BESyncContent content = entity.UnsyncContentDict[MasterType];
				DifferenceState state = new DifferenceState(entity.JPExistState, content.JPUpdateState);
				return GetInitialReflectOperation(state, new AutoIntegrationDirectionType[] { content.DirectionType });
			}
		}

		/// <summary>
		/// 社員画像系の差分比較処理の基底クラスです。
		/// </summary>
		private abstract class StaffImageSyncToolHelper : StaffSyncToolHelper
		{
			/// <summary>給与ドメインの画像種類</summary>
			public abstract ShainImageType ImageType { get; }

			/// <summary>人給ドメインの画像種類</summary>
			public abstract BuiltinTypeFlags BuiltinType { get; }

			/// <summary>
			/// The image-level exist state decides only the update state. The DifferenceState built
			/// below still uses the employee-level exist state.
			/// </summary>
			public override ReflectOperation GetStaffInitializeReflectOperation(BESyncInfo<BEShainInformation, BEJPStaff> entity)
			{
				BESyncContent content = entity.UnsyncContentDict[MasterType];
				JPUpdateState updateState;
				// An image that exists on one side only is treated as newest on that side. For
				// example, a face image only in pay gives PayLatest, so an employee on both sides
				// with direction ToIntegration starts as Modify ToJinkyu.
				switch (GetExistState(entity))
				{
					case JPExistState.PayOnlyExist:
						updateState = JPUpdateState.PayLatest;
						break;
					case JPExistState.JkOnlyExist:
						updateState = JPUpdateState.JkLatest;
						break;
					default:
						updateState = content.JPUpdateState;
						break;
				}
				DifferenceState state = new DifferenceState(entity.JPExistState, updateState);
				return GetInitialReflectOperation(state, new AutoIntegrationDirectionType[] { content.DirectionType });
			}

			protected override JPExistState GetExistState(BESyncInfo<BEShainInformation, BEJPStaff> entity)
			{
				// A missing pay or Jk entity gives a null list, which is counted as zero images.
				return GetStaffImageExistState(ImageType, entity.PayEntity?.ShainImage, entity.JkEntity?.ImageIndexList);
			}

			/// <summary>
			/// Classifies presence of one image type on each side by counting the images of that
			/// type.
			/// </summary>
			private static JPExistState GetStaffImageExistState(ShainImageType imageType, List<BEShainImage> payImageList, List<BEJPStaffImageIndex> jkImageIndexList)
			{
				int payImageCount = GetPayImageCount(imageType, payImageList);
				int jkImageCount = GetJkImageCount(imageType, jkImageIndexList);
				// Only a strict one-sided count gives a one-sided state. Zero on both sides, as
				// well as images on both sides, returns Both.
				if (payImageCount > 0 && jkImageCount == 0)
				{
					return JPExistState.PayOnlyExist;
				}
				if (payImageCount == 0 && jkImageCount > 0)
				{
					return JPExistState.JkOnlyExist;
				}
				return JPExistState.Both;
			}

			/// <summary>
			/// Counts the pay images whose Type matches the requested image type.
			/// </summary>
			private static int GetPayImageCount(ShainImageType imageType, List<BEShainImage> payImageList)
			{
				if (payImageList == null)
				{
					return 0;
				}
				// Only images of the requested type count. For example, a pay list with one face
				// image and one map image gives 1 for Face.
				return payImageList.Count((image) => image.Type == imageType);
			}

			/// <summary>
			/// Counts the Jk image index entries whose built-in type matches the requested image
			/// type.
			/// </summary>
			private static int GetJkImageCount(ShainImageType imageType, List<BEJPStaffImageIndex> jkImageIndexList)
			{
				if (jkImageIndexList == null)
				{
					return 0;
				}
				// The pay image type is mapped to the Jk built-in flag, which is then compared
				// with the short BuiltinType stored on each index entry.
				BuiltinTypeFlags type;
				switch (imageType)
				{
					case ShainImageType.Face:
						type = BuiltinTypeFlags.Face;
						break;
					case ShainImageType.Map:
						type = BuiltinTypeFlags.Map;
						break;
					default:
						// Only Face and Map have Jk equivalents. Any other image type throws, even
						// when the list is empty.
						throw new TormetoArgumentException(String.Format("想定されていない{0}\u3000{1} が指定されました。", "ShainImageType", imageType));
				}
				return jkImageIndexList.Count((image) => image.BuiltinType == (short)type);
			}
		}

		/// <summary>
		/// 社員基本情報の差分比較処理です。
		/// </summary>
		private class StaffBasicSyncToolHelper : StaffSyncToolHelper
		{
			/// <summary>
			/// Basic staff data uses the staff defaults unchanged, so its exist state is the
			/// employee-level one.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.Staff; }
			}
		}

		/// <summary>
		/// 社員勤務情報の差分比較処理です。(給与への放り込みのみ)
		/// </summary>
		private class StaffWorkSyncToolHelper : StaffSyncToolHelper
		{
			/// <summary>
			/// Work data differs from the base rules only in being limited to the pay direction, as
			/// the overrides below show.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.StaffWork; }
			}

			/// <summary>
			/// directionTypes is ignored and only ToPay candidates remain, whatever the caller
			/// allowed.
			/// </summary>
			protected override List<ReflectOperation> NarrowByDirection(List<ReflectOperation> sourceReflectOperationList, IEnumerable<AutoIntegrationDirectionType> directionTypes, DifferenceState state)
			{
				return sourceReflectOperationList.FindAll((reflectOperation) => reflectOperation.DirectionType == AutoIntegrationDirectionType.ToPay);
			}

			/// <summary>
			/// Both the bidirectional case and the Jk case fall back to the pay rules, so the
			/// initial choice always targets pay.
			/// </summary>
			protected override ReflectOperation GetBidirectionalInitialReflectOperation(DifferenceState state)
			{
				return GetToPayInitialReflectOperation(state);
			}

			protected override ReflectOperation GetToJkInitialReflectOperation(DifferenceState state)
			{
				return GetToPayInitialReflectOperation(state);
			}
		}

		/// <summary>
		/// 社員顔写真の差分比較処理です。
		/// </summary>
		private class StaffFaceImageSyncToolHelper : StaffImageSyncToolHelper
		{
			/// <summary>
			/// Maps this helper to the face image kind on both the pay side and the Jk side.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.FaceImage; }
			}

			public override ShainImageType ImageType
			{
				get { return ShainImageType.Face; }
			}

			public override BuiltinTypeFlags BuiltinType
			{
				get { return BuiltinTypeFlags.Face; }
			}
		}

		/// <summary>
		/// 社員所属情報の差分比較処理です。
		/// </summary>
		private class StaffBelongSyncToolHelper : StaffSyncToolHelper
		{
			/// <summary>
			/// Belong data uses the staff defaults unchanged.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.StaffBelong; }
			}
		}

		/// <summary>
		/// 社員住所情報の差分比較処理です。
		/// </summary>
		private class StaffAddressHelper : StaffSyncToolHelper
		{
			/// <summary>
			/// Address data uses the staff defaults unchanged.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.StaffAddress; }
			}
		}

		/// <summary>
		/// 社員地図画像の差分比較処理です。
		/// </summary>
		private class StaffMapSyncToolHelper : StaffImageSyncToolHelper
		{
			/// <summary>
			/// Maps this helper to the map image kind on both sides.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.MapImage; }
			}

			public override ShainImageType ImageType
			{
				get { return ShainImageType.Map; }
			}

			public override BuiltinTypeFlags BuiltinType
			{
				get { return BuiltinTypeFlags.Map; }
			}
		}

		/// <summary>
		/// 社員給与情報の差分比較処理です。
		/// </summary>
		private class StaffPaySyncToolHelper : StaffSyncToolHelper
		{
			/// <summary>
			/// Pay history derives its exist state from its rows instead of from the employee.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.StaffPay; }
			}

			/// <summary>
			/// The StaffPay content must exist; its row list decides the exist state.
			/// </summary>
			protected override JPExistState GetExistState(BESyncInfo<BEShainInformation, BEJPStaff> entity)
			{
				return GetStaffPayExistState(entity.UnsyncContentDict[JPIntegrationMasterType.StaffPay].StaffPayContentList);
			}

			/// <summary>
			/// 社員所属履歴の差分内容一覧から存在状態を取得します。
			/// </summary>
			/// <param name="list">社員所属履歴の差分内容一覧</param>
			/// <returns>存在状態</returns>
			public static JPExistState GetStaffPayExistState(List<BESyncContentStaffPay> list)
			{
				// The first row that is not Both decides the result. If the list mixes
				// PayOnlyExist and JkOnlyExist rows, whichever comes first wins, and an empty list
				// gives Both.
				BESyncContentStaffPay content = list.Find((target) => target.JPExistState != JPExistState.Both);
				if (content != null)
				{
					return content.JPExistState;
				}
				return JPExistState.Both;
			}

			/// <summary>
			/// 社員所属履歴の差分状態を取得します。
			/// </summary>
			/// <param name="contentStaffPay">社員所属履歴の差分内容</param>
			/// <param name="staffPayUpdateState">社員所属履歴の更新差分状態</param>
			/// <returns>差分状態</returns>
			public static DifferenceState GetDifferenceStateByTerm(BESyncContentStaffPay contentStaffPay, JPUpdateState staffPayUpdateState)
			{
				// A single row's state combines that row's exist state with the update state
				// supplied by the caller.
				return new DifferenceState(contentStaffPay.JPExistState, staffPayUpdateState);
			}
		}

		/// <summary>
		/// 社員社会保険情報の差分比較処理です。
		/// </summary>
		private class StaffShahoHelper : StaffSyncToolHelper
		{
			/// <summary>
			/// Social insurance data uses the staff defaults unchanged.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.StaffShaho; }
			}
		}

		/// <summary>
		/// 社員家族情報の差分比較処理です。
		/// </summary>
		private class StaffFamilySyncToolHelper : StaffSyncToolHelper
		{
			/// <summary>
			/// Family data adds rules for rows marked as not integrated into pay.
			/// </summary>
			protected override JPIntegrationMasterType MasterType
			{
				get { return JPIntegrationMasterType.StaffFamily; }
			}

			/// <summary>
			/// Starts from the base candidates, then adds or removes choices for one-sided Jk rows
			/// and for rows marked not integrated.
			/// </summary>
			protected override List<ReflectOperation> CreateBasicReflectOperation(DifferenceState state)
			{
				List<ReflectOperation> reflectOperationList = base.CreateBasicReflectOperation(state);
				// A family row that exists only in Jk may also be kept out of integration, so
				// WithoutIntegration ToJinkyu is added.
				if (state.ExistState == JPExistState.JkOnlyExist)
				{
					reflectOperationList.Add(new ReflectOperation(SyncOperationType.WithoutIntegration, AutoIntegrationDirectionType.ToJinkyu));
				}
				// A row that exists on both sides but is marked not integrated can be erased from
				// pay. When restoring it is blocked, Modify ToPay is removed; the removal matches
				// by ReflectOperation equality.
				if (state.ExistState == JPExistState.Both && state.IsWithoutIntegration)
				{
					reflectOperationList.Add(new ReflectOperation(SyncOperationType.Erase, AutoIntegrationDirectionType.ToPay));
					if (state.RestoreIntegrationState == CannotRestoreIntegrationState.CannotFromJkToPay)
					{
						reflectOperationList.Remove(new ReflectOperation(SyncOperationType.Modify, AutoIntegrationDirectionType.ToPay));
					}
				}
				return reflectOperationList;
			}

			protected override List<ReflectOperation> NarrowByDirection(List<ReflectOperation> sourceReflectOperationList, IEnumerable<AutoIntegrationDirectionType> directionTypes, DifferenceState state)
			{
				// Kept candidates are Erase when the row is not integrated, any
				// WithoutIntegration, and anything in an allowed direction. So Erase ToPay
				// survives even when only ToJinkyu is allowed.
				return sourceReflectOperationList.FindAll((reflectOperation) =>
					(state.IsWithoutIntegration && reflectOperation.OperationType == SyncOperationType.Erase) ||
					reflectOperation.OperationType == SyncOperationType.WithoutIntegration ||
					directionTypes.Contains(reflectOperation.DirectionType));
			}

			/// <summary>
			/// A blocked restore starts as Erase ToPay whatever the exist state; otherwise the base
			/// pay rules apply.
			/// </summary>
			protected override ReflectOperation GetToPayInitialReflectOperation(DifferenceState state)
			{
				if (state.RestoreIntegrationState == CannotRestoreIntegrationState.CannotFromJkToPay)
				{
					return new ReflectOperation(SyncOperationType.Erase, AutoIntegrationDirectionType.ToPay);
				}
				return base.GetToPayInitialReflectOperation(state);
			}

			/// <summary>
			/// A Jk-only row starts as WithoutIntegration rather than the base choice, Erase
			/// ToJinkyu.
			/// </summary>
			protected override ReflectOperation GetToJkInitialReflectOperation(DifferenceState state)
			{
				if (state.ExistState == JPExistState.JkOnlyExist)
				{
					return new ReflectOperation(SyncOperationType.WithoutIntegration, AutoIntegrationDirectionType.ToJinkyu);
				}
				return base.GetToJkInitialReflectOperation(state);
			}

			/// <summary>
			/// The StaffFamily content must exist; its family rows decide the exist state.
			/// </summary>
			protected override JPExistState GetExistState(BESyncInfo<BEShainInformation, BEJPStaff> entity)
			{
				return GetStaffFamilyExistState(entity.UnsyncContentDict[JPIntegrationMasterType.StaffFamily].StaffFamilyContentList);
			}

			/// <summary>
			/// 社員家族情報の差分内容一覧から存在状態を取得します。
			/// </summary>
			/// <param name="list">社員家族情報の差分内容一覧</param>
			/// <returns>存在状態</returns>
			public static JPExistState GetStaffFamilyExistState(List<BESyncContentStaffFamily> list)
			{
				// Works like GetStaffPayExistState: the first one-sided row wins, and all-Both or
				// empty gives Both.
				BESyncContentStaffFamily content = list.Find((target) => target.JPExistState != JPExistState.Both);
				if (content != null)
				{
					return content.JPExistState;
				}
				return JPExistState.Both;
			}

			/// <summary>
			/// 社員家族情報の差分状態を取得します。
			/// </summary>
			/// <param name="contentStaffFamily">社員家族の差分内容</param>
			/// <param name="familyUpdateState">家族の更新差分状態</param>
			/// <param name="isJkOtherSpousesIntegrated">所得控除情報のその他配偶者が算定対象かどうか</param>
			/// <returns>差分状態</returns>
			public static DifferenceState GetDifferenceStateByFamily(BESyncContentStaffFamily contentStaffFamily, JPUpdateState familyUpdateState, bool isJkOtherSpousesIntegrated)
			{
				// Combines the row's own exist state with the family update state supplied by the
				// caller, then adds the row's integration flags.
				DifferenceState state = new DifferenceState(contentStaffFamily.JPExistState, familyUpdateState);
				// IsWithoutIntegration comes from the row-level flag, which is 1 when the row is
				// not integrated.
				state.IsWithoutIntegration = contentStaffFamily.PayNotIntegrationFlag == 1;
				// Restoring from Jk to pay is blocked when the row exists on both sides, its Jk
				// side is a spouse flagged not integrated, its pay FuyouNo is 0, and another
				// spouse already counts, as computed by IsJkOtherSpousesIntegrated. Restoring it
				// would give two integrated spouses, which CheckOperationSpouse rejects.
				if (contentStaffFamily.JPExistState == JPExistState.Both &&
					contentStaffFamily.JkEntity.PayNotIntegrationFlag == 1 &&
					contentStaffFamily.JkEntity.Spouse == 1 &&
					contentStaffFamily.PayEntity.FuyouNo == 0 &&
					isJkOtherSpousesIntegrated)
				{
					// Seen by CreateBasicReflectOperation, which then drops Modify ToPay, and by
					// GetToPayInitialReflectOperation, which then starts the row as Erase ToPay.
					state.RestoreIntegrationState = CannotRestoreIntegrationState.CannotFromJkToPay;
				}
				return state;
			}
		}
	}
}
