/*
 * Compares payroll employee records (BEShainInformation) with HR staff records (BEJPStaff) for
 * each staff integration master type and builds the sync information that says what differs
 * between them. The constructor keeps only the staff master types that were requested and builds
 * the comparison helpers and lookup tables those types need. PrepareInitializeJPMasterSync must
 * run before InitializeJPMasterSync, because it builds the code lookup and the sync list that the
 * later steps read. CreateUnsyncList first pairs entities as basic Staff records, then adds
 * per-type content and keeps only the entries that are out of sync. m_CurrentType is shared state
 * behind MasterType, so base-class calls always see the type currently being processed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 受契約人データ統合情報作成クラスです
    /// </summary>
    public class StaffSyncInfoCreator : SyncInfoCreator<BEShainInformation, BEJPStaff>
    {
        /// <summary>
        /// Backs the MasterType override; every base-class call made after it is assigned works on
        /// this type, and it stays at whatever type was assigned last.
        /// </summary>
        private JPIntegrationMasterType m_CurrentType;
        /// <summary>
        /// The requested master types that IsStaffMasterType accepts; membership decides which
        /// helpers the constructor builds and whether the protected Equals compares at all.
        /// </summary>
        private readonly List<JPIntegrationMasterType> m_StaffTypeList;
        /// <summary>
        /// HR staff keyed by Code, built in PrepareInitializeJPMasterSync; FindJkEntityByCode reads
        /// it, so calling that before preparation dereferences null.
        /// </summary>
        private IReadOnlyDictionary<string, BEJPStaff> m_JkCodeDict;
        /// <summary>
        /// Company master data; Koyomi and the fiscal-year check on family death dates both read
        /// it.
        /// </summary>
        private BEMasterInformation m_MasterInfo;
        private BEPayIntegrationSetting m_Setting;
        /// <summary>
        /// Social insurance masters keyed by Id, built only when StaffShaho is requested; otherwise
        /// null.
        /// </summary>
        private ReadOnlyDictionary<int, BEShakaiHoken> m_ShakaiHokenDict;

        /// <summary>
        /// Built only when StaffPay is requested; the pay comparisons and cross-master lookups use
        /// it.
        /// </summary>
        private readonly BECompareStaffPayInformation m_ComparePayInfo;
        /// <summary>
        /// Built only when StaffBelong is requested; passed to the belong reserve comparison.
        /// </summary>
        private readonly BECompareStaffBelongInformation m_CompareBelongInfo;
        /// <summary>
        /// Built only when at least one reserve type is requested; used to copy payroll values into
        /// temporary or cloned HR staff.
        /// </summary>
        private readonly BECopyToStaffInformation m_CopyInfo;
        /// <summary>
        /// Temporary HR staff built from payroll data, keyed by payroll entity Id, for entities
        /// with no HR counterpart. CreateUnsyncList and the public Equals clear it, but the
        /// protected Equals does not, so entries can carry over between its calls.
        /// </summary>
        private readonly Dictionary<int, BEJPStaff> m_TempStaffDict = new Dictionary<int, BEJPStaff>();
        /// <summary>
        /// Payroll reserves grouped per payroll entity Id; null unless a reserve type is requested,
        /// and then callers pass a null reserve list.
        /// </summary>
        private ReadOnlyDictionary<int, List<BEShainReserve>> m_ShainReserveDict;
        /// <summary>
        /// Minimal HR staff copies whose family rows were newly marked as not integrated;
        /// CreateStaffFamilyContent appends to it and nothing here clears it.
        /// </summary>
        private List<BEJPStaff> m_HasUpdateFamilyStaffList = new List<BEJPStaff>();
        private readonly BEJPStaff m_DummyStaff;

        /// <summary>
        /// 部署所属データを比較する場合のキーが複数かどうかを取得または設定します
        /// </summary>
        public bool IsCompareMultipleKey { get; set; } = true;

        /// <summary>取得データ種類を取得します</summary>
        protected override JPIntegrationMasterType MasterType => m_CurrentType;

        /// <summary>
        /// Calendar mode of the company, passed to the compare tools that format dates.
        /// </summary>
        private KoyomiMode Koyomi => m_MasterInfo.Kaisha.Koyomi;

        /// <summary>
        /// 家族支払い対象外チェックの変更が必要なスタッフのリストを取得します
        /// </summary>
        public List<BEJPStaff> UpdateFamilyStaffList => m_HasUpdateFamilyStaffList;

        /// <summary>
        /// Throws when masterInfo is null. dataCache is dereferenced without a check, and the
        /// entity lists must be assigned before the reserve dictionary is built from PayEntityList.
        /// </summary>
        internal StaffSyncInfoCreator(List<JPIntegrationMasterType> masterTypeList,
            List<BEJPMasterSync> payMasterSyncList, List<BEJPMasterSync> jkMasterSyncList,
            List<BEShainInformation> payEntityList, List<BEShainReserve> shainReserveList,
            BEMasterInformation masterInfo, List<BEJPStaff> jkEntityList, JkIntegrationDataCache dataCache) :
            base(payMasterSyncList, jkMasterSyncList)
        {
            if (masterInfo == null) throw new TormetoArgumentException("マスター情報が必要ですが、参照が設定されていません。");
            // Filters first, because every later block tests membership in this filtered list
            // rather than in the raw argument.
            m_StaffTypeList = masterTypeList.FindAll(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType));
            m_MasterInfo = masterInfo;
            m_Setting = dataCache.PayIntegrationSetting.Target;
            m_DummyStaff = CreateDummyStaff();

            PayEntityList = payEntityList;
            JkEntityList = jkEntityList;

            if (m_StaffTypeList.Contains(JPIntegrationMasterType.StaffShaho))
            {
                // Throws when the list is null or empty; ToDictionary also throws if two masters
                // share an Id.
                if (m_MasterInfo.ShakaiHokenList == null || m_MasterInfo.ShakaiHokenList.Count == 0)
                    throw new TormetoArgumentException("社会保険マスターが必要ですが、読み込まれていません。");
                m_ShakaiHokenDict = new ReadOnlyDictionary<int, BEShakaiHoken>
                    (m_MasterInfo.ShakaiHokenList.ToDictionary(shaho => shaho.Id));
            }
            if (m_StaffTypeList.Contains(JPIntegrationMasterType.StaffBelong))
            {
                m_CompareBelongInfo = new BECompareStaffBelongInformation
                                (payMasterSyncList, m_MasterInfo, dataCache, m_Setting.LatestOrgHistoryCodeLength);
            }
            if (m_StaffTypeList.Contains(JPIntegrationMasterType.StaffPay))
            {
                m_ComparePayInfo = new BECompareStaffPayInformation(payMasterSyncList, m_MasterInfo, dataCache);
            }

            if (m_StaffTypeList.Any(masterType => IsReserveType(masterType)))
            {
                m_CopyInfo = new BECopyToStaffInformation
                    (m_StaffTypeList, payMasterSyncList, m_MasterInfo, dataCache, true);
                // Maps each payroll entity Id to the reserves whose ShainId equals it, so an
                // entity with no reserves gets an empty list; a duplicate payroll Id makes
                // ToDictionary throw. Each entity scans the whole reserve list.
                m_ShainReserveDict = new ReadOnlyDictionary<int, List<BEShainReserve>>
                    (PayEntityList.ToDictionary(payEntity => payEntity.Id,
                        payEntity => shainReserveList.Where(reserve => reserve.ShainId == payEntity.Id).ToList()));
            }
        }

        /// <summary>
        /// Fills each name field with a fresh GUID string, sets birth date to 9999-01-01 and gender
        /// to -1, and sets Code to "0000". CreateUnsyncList blanks the HR display text of the items
        /// built against it.
        /// </summary>
        private BEJPStaff CreateDummyStaff()
        {
            var dummy = new BEJPStaff();
            string itemUnique = Guid.NewGuid().ToString();
            dummy.Code = "0000";
            dummy.Personal.LastName = itemUnique;
            dummy.Personal.FirstName = itemUnique;
            dummy.Personal.LastKana = itemUnique;
            dummy.Personal.FirstKana = itemUnique;
            dummy.Personal.BirthDate = new IntDate(9999, 1, 1);
            dummy.Personal.Gender = -1;
            dummy.Personal.MaidenName = itemUnique;
            dummy.Personal.MaidenKana = itemUnique;
            return dummy;
        }

        /// <summary>
        /// JPマスター同期データ一覧を初期化する準備を行います
        /// </summary>
        public override void PrepareInitializeJPMasterSync()
        {
            // ToDictionary throws if two HR staff share a code; this must run before the base
            // preparation, which pairs entities through FindJkEntityByCode.
            m_JkCodeDict = JkEntityList.ToDictionary(jkEntity => jkEntity.Code);
            // Preparation works on the basic Staff type, so MasterType reports Staff during the
            // base call.
            m_CurrentType = JPIntegrationMasterType.Staff;
            PrepareInitializeJPMasterSyncCore(true);
        }

        /// <summary>
        /// JPマスター同期データ一覧を初期化します
        /// </summary>
        public override void InitializeJPMasterSync()
        {
            // SyncInfoList stays null until PrepareInitializeJPMasterSync has run, so the call
            // order is enforced here.
            if (SyncInfoList == null)
            {
                throw new TormetoException("先にPrepareInitializeJPMasterSyncを行ってください。");
            }

            // Snapshots the image syncs before base initialization runs, so pairings that were
            // complete beforehand can be restored afterwards.
            List<BEJPMasterSync> imageMasterSyncList = new List<BEJPMasterSync>();
            var jkSourceImageMasterSyncDict = new Dictionary<Tuple<int, JPIntegrationMasterType>, BEJPMasterSync>();
            foreach (var masterType in new[]
            {
                JPIntegrationMasterType.FaceImage,
                JPIntegrationMasterType.MapImage,
            })
            {
                List<BEJPMasterSync> payImageMasterSyncList = GetSourcePayMasterSyncList(masterType);
                imageMasterSyncList.AddRange(payImageMasterSyncList);
                // HR image syncs are keyed by (MasterId, MasterType); Dictionary.Add throws if the
                // same image appears twice.
                GetSourceJkMasterSyncList(masterType).ForEach
                    (jpMasterSync => jkSourceImageMasterSyncDict.Add
                        (Tuple.Create(jpMasterSync.MasterId, jpMasterSync.MasterType), jpMasterSync));
            }
            List<BEJPMasterSync> jkFoundPhotoMasterSyncList = new List<BEJPMasterSync>();
            List<BEJPMasterSync> payFoundPhotoMasterSyncList = new List<BEJPMasterSync>();
            // Keeps a pay/HR image pair only when both point at each other and share one SyncId.
            // Example: pay image 5 paired to HR 9, with HR 9 paired back to 5 and both holding
            // SyncId X, adds both syncs.
            foreach (var payImageMasterSync in imageMasterSyncList)
            {
                if (payImageMasterSync.JPPairMasterIdState == JPPairMasterIdState.Pair)
                {
                    if (jkSourceImageMasterSyncDict.TryGetValue(Tuple.Create(payImageMasterSync.PairMasterId,
                            payImageMasterSync.MasterType), out BEJPMasterSync jkImageSync)
                        && payImageMasterSync.MasterId == jkImageSync.PairMasterId
                        && payImageMasterSync.SyncId == jkImageSync.SyncId)
                    {
                        payFoundPhotoMasterSyncList.Add(payImageMasterSync);
                        jkFoundPhotoMasterSyncList.Add(jkImageSync);
                    }
                }
            }

            // Runs base initialization once per staff type, setting m_CurrentType first so
            // MasterType matches; afterwards m_CurrentType is left at the last type.
            foreach (var masterType in BEShainInformation.StaffJPIntegrationMasterTypes)
            {
                m_CurrentType = masterType;
                InitializeJPMasterSyncCore();
            }

            // For pay-side image syncs whose pair is unchanged since the snapshot, copies back the
            // SyncId recorded in the matched pair.
            foreach (BEJPMasterSync targetMasterSync 
                in PayMasterSyncList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.FaceImage
                    || masterSync.MasterType == JPIntegrationMasterType.MapImage))
            {
                BEJPMasterSync payPhotoMasterSync = payFoundPhotoMasterSyncList.Find(masterSync =>
                    masterSync.MasterId == targetMasterSync.MasterId && masterSync.MasterType == targetMasterSync.MasterType);
                if (payPhotoMasterSync != null && targetMasterSync.PairMasterId == payPhotoMasterSync.PairMasterId)
                {
                    //給与画像⇔人事画像　紐づけ完了 OR 給与画像⇔人事支払い　紐づけ完了
                    //という状態の時と
                    //人事画像⇔給与画像　紐づけ完了 OR 人事支払い⇔給与画像　紐づけ完了
                    //という状態の時では
                    //紐づけ済みのIDが異なっているため、以下の処理でそれぞれの値を比較し
                    //違いがあった場合は、SyncIdをそろえて
                    //未同期マスタではなくする
                    targetMasterSync.SyncId = payPhotoMasterSync.SyncId;
                }
            }

            // The indexer throws KeyNotFoundException if an HR sync references an Id missing from
            // JkEntityList. payEntityCodes is lazy, so each Contains re-enumerates PayEntityList.
            var jkEntityDict = JkEntityList.ToDictionary(staff => staff.Id);
            IEnumerable<string> payEntityCodes = PayEntityList.Select(payEntity => payEntity.Shain.Code);
            foreach (var targetMasterSync in JkMasterSyncList)
            {
                // An unpaired HR staff whose code no longer exists on the payroll side gets
                // PairMasterId -1; image syncs that do not hit this branch go through the SyncId
                // alignment below.
                if (targetMasterSync.JPPairMasterIdState == JPPairMasterIdState.PairIsEmpty
                        && !payEntityCodes.Contains(jkEntityDict[targetMasterSync.MasterId].Code))
                {
                    //元が非紐づけで人事データにすでに存在しない場合は、アプリ上から削除されたため
                    //非紐づけではなく削除要求データを送信するため
                    //ペア先を存在しない様なIDにする
                    targetMasterSync.PairMasterId = -1;
                }
                else if (targetMasterSync.MasterType == JPIntegrationMasterType.FaceImage
                    || targetMasterSync.MasterType == JPIntegrationMasterType.MapImage)
                {
                    BEJPMasterSync photoTargetMasterSync =
                        jkFoundPhotoMasterSyncList.Find(masterSync =>
                        masterSync.MasterId == targetMasterSync.MasterId && masterSync.MasterType == targetMasterSync.MasterType);
                    if (photoTargetMasterSync != null && targetMasterSync.PairMasterId == photoTargetMasterSync.PairMasterId)
                    {
                        //人事画像⇔給与画像　紐づけ完了 OR 給与画像⇔人事支払い　紐づけ完了
                        //という状態の時と
                        //給与画像⇔人事画像　紐づけ完了 OR 人事支払い⇔給与画像　紐づけ完了
                        //という状態の時では
                        //紐づけ済みのIDが異なっているため、以下の処理でそれぞれの値を比較し
                        //違いがあった場合は、SyncIdをそろえて
                        //未同期マスタではなくする
                        targetMasterSync.SyncId = photoTargetMasterSync.SyncId;
                    }
                }
            }
        }

        /// <summary>
        /// コードを元に<see cref="BEJPStaff"/>を探す処理を元の<see cref="BEShainInformation"/>）で実装します
        /// </summary>
        /// <param name="payEntity">給与側データ（<see cref="BEShainInformation"/>）</param>
        /// <returns>見つかった時は<see cref="BEJPStaff"/>、それ以外はNULL</returns>
        protected override BEJPStaff FindJkEntityByCode(BEShainInformation payEntity)
        {
            BEJPStaff foundJkEntity = null;
            // A code miss returns null at once; a hit is only a candidate when multiple-key
            // comparison is enabled.
            if (!m_JkCodeDict.TryGetValue(payEntity.Shain.Code, out foundJkEntity))
            {
                return null;
            }

            // With IsCompareMultipleKey on, a matching code is not enough: last name, first name
            // and birth date must also match. Example: same code but a different birthday returns
            // null, so the two records are treated as unpaired.
            if (IsCompareMultipleKey)
            {
                if (payEntity.Shain.Sei != foundJkEntity.Personal.LastName
                    || payEntity.Shain.Mei != foundJkEntity.Personal.FirstName
                    || payEntity.Shain.Birthday != foundJkEntity.Personal.BirthDate)
                {
                    return null;
                }
            }

            return foundJkEntity;
        }

        /// <summary>
        /// 統合処理から外れる＆コードがペア先の社員コードと同じもの
        /// </summary>
        /// <returns>社員コードの改行区切りの文字列を返します</returns>
        public string GetOutOfIntegrationToPairIsDesided()
        {
            // Selects pairs that have both entities and whose HR Id is in
            // JkOutOfIntegrationIdHash.
            List<BESyncInfo<BEShainInformation, BEJPStaff>> targetSyncList
                = SyncInfoList.Where(syncInfo =>
                    syncInfo.PayEntity != null && syncInfo.JkEntity != null
                    && JkOutOfIntegrationIdHash.Contains(syncInfo.JkEntity.Id)).ToList();
            // Returns an empty string when nothing matches, so callers can test for empty text
            // instead of null.
            if (!targetSyncList.Any())
            {
                return string.Empty;
            }
            // Binary collation orders codes by raw comparison, not by culture rules.
            targetSyncList.Sort((x, y) => StringTool.Compare(x.JkEntity.Code, y.JkEntity.Code, DatabaseCollationType.Binary));
            StringBuilder targetStaffInfoBuilder = new StringBuilder();
            // One line per staff in the form "code last first", each ending with a newline.
            targetSyncList.ForEach(staff => targetStaffInfoBuilder.AppendLine(
                staff.JkEntity.Code + " " + staff.JkEntity.Personal.LastName + " "
                + staff.JkEntity.Personal.FirstName));
            return targetStaffInfoBuilder.ToString();
        }

        /// <summary>
        /// 人事側のみに存在していて（社員コードがペア先の社員コードと同じもの）
        /// そのまま状態を維持しておくものを作る
        /// </summary>
        public void SetKeepOutOfIntegration()
        {
            // ToList takes a snapshot first, because the loop adds to SyncInfoList and modifying a
            // list while enumerating it throws.
            foreach (var syncInfo in SyncInfoList.Where(syncInfo =>
                syncInfo.PayEntity != null && syncInfo.JkEntity != null
                    && JkOutOfIntegrationIdHash.Contains(syncInfo.JkEntity.Id)).ToList())
            {
                //ペア先と同じ社員コードなのでそのまま状態を維持しておきます
                //そのために、SyncInfoListに対して
                //支払い側のデータは空で持っておらず
                //人事側のデータのみはあるという状態を作り
                //それ以降の処理には乗らないようにして
                //画面上は社員総覧表に「統合せず、そのままアップロード」
                //改善者一括処理では「統合せず、そのままアップロード」
                //として出力させるための処理を行っておきます
                SyncInfoList.Add(new BESyncInfo<BEShainInformation, BEJPStaff>(null, syncInfo.JkEntity));
                // Splits each pair: (P1, J1) becomes (P1, null) plus a new (null, J1) entry.
                syncInfo.JkEntity = null;
            }
        }

        /// <summary>
        /// データが同じかを比較する処理を元の<see cref="BEShainInformation"/>）、人事側のマスタエンティティ（<see cref="BEJPStaff"/>）で実装します
        /// </summary>
        /// <param name="payEntity">給与側のデータ（<see cref="BEShainInformation"/>）</param>
        /// <param name="jkEntity">人事側のマスタエンティティ（<see cref="BEJPStaff"/>）</param>
        /// <param name="updateState">現在の同期状態</param>
        /// <returns>
        /// true：全て同じ、false：1項目でも違う
        /// </returns>
        protected override bool Equals(BEShainInformation payEntity, BEJPStaff jkEntity, JPUpdateState updateState)
        {
            // Types that were not requested always compare as different.
            if (!m_StaffTypeList.Contains(MasterType)) return false;
            // Reserves are looked up by payEntity.Shain.Id; the indexer throws if that Id is not a
            // key.
            List<BEShainReserve> reserveList =
                (payEntity != null && m_ShainReserveDict != null) ? m_ShainReserveDict[payEntity.Shain.Id] : null;
            return EqualsCore(MasterType, payEntity, jkEntity, reserveList, updateState);
        }

        /// <summary>
        /// データが同じかを比較する処理を給与側モード、給与側エンティティ
        /// （<see cref="BEShainInformation"/>）、人事側エンティティ（<see cref="BEJPStaff"/>）、
        /// 予約情報、現在の同期状態を引数に指定して実装します
        /// </summary>
        /// <param name="masterType">給与側モード</param>
        /// <param name="payEntity">給与側エンティティ（<see cref="BEShainInformation"/>）</param>
        /// <param name="jkEntity">人事側エンティティ（<see cref="BEJPStaff"/>）</param>
        /// <param name="reserveList">給与側予約一覧</param>
        /// <param name="updateState">現在の同期状態</param>
        /// <returns>true：全て同じ、false：1項目でも違う</returns>
        public bool Equals(JPIntegrationMasterType masterType, BEShainInformation payEntity,
            BEJPStaff jkEntity, List<BEShainReserve> reserveList, JPUpdateState updateState)
        {
            // Clears the temporary staff cache so a temporary HR entity built in an earlier call
            // is not reused for this comparison.
            m_TempStaffDict.Clear();
            return EqualsCore(masterType, payEntity, jkEntity, reserveList, updateState);
        }

        /// <summary>
        /// データが同じかを比較します
        /// </summary>
        /// <returns>true：全て同じ、false：1項目でも違う</returns>
        private bool EqualsCore(JPIntegrationMasterType masterType,
            BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> reserveList, JPUpdateState updateState)
        {
            // Short-circuits in order (items, reserves, pay amounts, family) and passes checkAll
            // as false; equal means all four produce nothing. Because family content has side
            // effects, they happen only when the first three are empty.
            return !(CreateItem(masterType, payEntity, jkEntity, reserveList).Any()
                || CreateReserveContent(masterType, payEntity, jkEntity, reserveList, updateState, false).Any()
                || CreateStaffPayContent(masterType, payEntity, jkEntity, false).Any()
                || CreateStaffFamilyContent(masterType, payEntity, jkEntity, false).Any());
        }

        /// <summary>
        /// 統合前のデータ連携者情報の一覧を作成します
        /// </summary>
        /// <returns>統合前のJPマスター同期データ一覧</returns>
        public override List<BESyncInfo<BEShainInformation, BEJPStaff>> CreateUnsyncList()
        {
            // Starts with an empty temporary staff cache for this run.
            m_TempStaffDict.Clear();
            //ここでは「基本エンティティ」の取得をしている
            var basicJkMasterSyncDict = new Dictionary<int, BEJPMasterSync>();
            // Collapses HR syncs of every staff type into one Staff-type sync per MasterId,
            // skipping unpaired ones; the first type in StaffJPIntegrationMasterTypes order
            // decides which PairMasterId is kept.
            foreach (var masterType in BEShainInformation.StaffJPIntegrationMasterTypes)
            {
                GetSourceJkMasterSyncList(masterType).ForEach(jkMasterSync =>
                {
                    if (jkMasterSync.JPPairMasterIdState != JPPairMasterIdState.PairIsEmpty
                            && !basicJkMasterSyncDict.ContainsKey(jkMasterSync.MasterId))
                    {
                        basicJkMasterSyncDict.Add(jkMasterSync.MasterId,
                            new BEJPMasterSync()
                        {
                            MasterType = JPIntegrationMasterType.Staff,
                            MasterId = jkMasterSync.MasterId,
                            PairMasterId = jkMasterSync.PairMasterId,
                        });
                    }
                });
            }
            var basicPayMasterSyncDict = new Dictionary<int, BEJPMasterSync>();
            // Same collapse on the payroll side, but unpaired syncs are kept here.
            foreach (var masterType in BEShainInformation.StaffJPIntegrationMasterTypes)
            {
                GetSourcePayMasterSyncList(masterType).ForEach(payMasterSync =>
                {
                    if (!basicPayMasterSyncDict.ContainsKey(payMasterSync.MasterId))
                    {
                        basicPayMasterSyncDict.Add(payMasterSync.MasterId,
                            new BEJPMasterSync()
                        {
                            MasterType = JPIntegrationMasterType.Staff,
                            MasterId = payMasterSync.MasterId,
                            PairMasterId = payMasterSync.PairMasterId,
                        });
                    }
                });
            }
            // Pairing is done once as Staff, so every type below shares the same entity pairs.
            m_CurrentType = JPIntegrationMasterType.Staff;
            List<BESyncInfo<BEShainInformation, BEJPStaff>> basicResult
                = CreateSyncInfoListCore(basicPayMasterSyncDict.Values.ToList(), basicJkMasterSyncDict, true);

            List<BESyncInfo<BEShainInformation, BEJPStaff>> result = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();
            // Adds per-type content to each basic pair; ToDictionary throws if one type holds two
            // syncs with the same MasterId.
            foreach (var masterType in m_StaffTypeList)
            {
                m_CurrentType = masterType;
                var payMasterSyncDict = GetSourcePayMasterSyncList(MasterType).ToDictionary(masterSync => masterSync.MasterId);
                var jkMasterSyncDict = GetSourceJkMasterSyncList(MasterType).ToDictionary(masterSync => masterSync.MasterId);
                foreach (var syncInfo in basicResult)
                {
                    BEJPMasterSync payMasterSync = null;
                    if(syncInfo.PayEntity != null)
                        payMasterSyncDict.TryGetValue(syncInfo.PayEntity.Id, out payMasterSync);
                    BEJPMasterSync jkMasterSync = null;
                    if (syncInfo.JkEntity != null)
                        jkMasterSyncDict.TryGetValue(syncInfo.JkEntity.Id, out jkMasterSync);

                    // A pair gets content for this type only when at least one side has a sync for
                    // it.
                    if (payMasterSync != null || jkMasterSync != null)
                    {
                        // The update state says which side changed last; reserve and pay
                        // comparisons use it to choose the copy direction.
                        JPUpdateState currentUpdateState
                            = JkAutoIntegrationTool.CompareUpdateTime(payMasterSync, jkMasterSync);

                        List<BEShainReserve> reserveList 
                            = (m_ShainReserveDict != null && syncInfo.PayEntity != null) ?
                                m_ShainReserveDict[syncInfo.PayEntity.Shain.Id] : null;

                        BEJPStaff currentJkEntity = syncInfo.JkEntity;
                        // The dummy is used for Staff-type items only; reserve, pay and family
                        // content still receive the real HR entity, which may be null.
                        if (MasterType == JPIntegrationMasterType.Staff && syncInfo.JkEntity == null)
                        {
                            currentJkEntity = m_DummyStaff;
                        }

                        BESyncContent content = new BESyncContent(MasterType, payMasterSync, jkMasterSync)
                        {
                            ItemList = CreateItem(MasterType, syncInfo.PayEntity, currentJkEntity, reserveList).ToList(),
                            ReserveContentList =
                                CreateReserveContent(MasterType, syncInfo.PayEntity, syncInfo.JkEntity,
                                    reserveList, currentUpdateState, true),
                            StaffPayContentList = CreateStaffPayContent(MasterType, syncInfo.PayEntity,
                                    syncInfo.JkEntity, true),
                            StaffFamilyContentList = CreateStaffFamilyContent(MasterType, syncInfo.PayEntity,
                                    syncInfo.JkEntity, true).ToList(),
                        };

                        if (MasterType == JPIntegrationMasterType.Staff && syncInfo.JkEntity == null)
                        {
                            //新規作成時は人事のデータを持っていないので
                            //以下の様な項目は持っていない
                            //他の項目も新規作成の場合は表示しないものやポップアップ選択させるものは
                            //全て空にして表示するようにしているが
                            //「人事側詳細の比較表示画面」を出したときに他の項目と合わせるために
                            //以下のようにしている
                            content.ItemList.ForEach(item => item.JkDisplayText = string.Empty);
                        }
                        // ORs the distinct item flags into one value. Example: items flagged A, B
                        // and A give A|B. With no items, the content keeps the flags it was
                        // created with.
                        IEnumerable<SyncItemFlags> itemFlagsList
                            = content.ItemList.Select(item => item.SyncItemFlags).Distinct();
                        if (itemFlagsList.Any())
                        {
                            SyncItemFlags allSyncItemFlags = SyncItemFlags.None;
                            foreach (var itemFlags in itemFlagsList)
                            {
                                allSyncItemFlags |= itemFlags;
                            }
                            content.SyncItemFlags = allSyncItemFlags;
                        }

                        // Sorts by ItemType, then by AnnounceDay, then numbers the entries 0, 1, 2
                        // in that order.
                        content.ReserveContentList.Sort((a, b) =>
                        {
                            int typeComp = a.ItemType - b.ItemType;
                            if (typeComp != 0) return typeComp;
                            return IntDate.Compare(a.AnnounceDay, b.AnnounceDay);
                        });
                        int sequenceNo = 0;
                        content.ReserveContentList.ForEach(target => target.SequenceNo = sequenceNo++);

                        // The indexer replaces any content for this type that is already on the
                        // entry.
                        syncInfo.UnsyncContentDict[MasterType] = content;
                    }
                }
            }
            // Keeps entries having at least one content with a missing side or differing SyncIds;
            // entries with no content are dropped because Any on an empty set is false.
            result.AddRange(basicResult.Where(entity => entity.UnsyncContentDict.Values.Any(content => 
                content.PayMasterSync == null || content.JkMasterSync == null
                    || content.PayMasterSync.SyncId != content.JkMasterSync.SyncId)));
            return result;
        }

        /// <summary>
        /// 指定された情報で項目一覧を作成
        /// </summary>
        protected override IEnumerable<BESyncItem> CreateItem(BEShainInformation payEntity, BEJPStaff jkEntity, bool checkAll)
        {
            // checkAll is ignored here; reserves are looked up the same way as in the protected
            // Equals.
            List<BEShainReserve> reserveList 
                = (m_ShainReserveDict != null && payEntity != null) ? m_ShainReserveDict[payEntity.Shain.Id] : null;
            return CreateItem(MasterType, payEntity, jkEntity, reserveList);
        }

        private IEnumerable<BESyncItem> CreateItem(JPIntegrationMasterType masterType,
            BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> reserveList)
        {
            // Dispatches on the type passed in rather than MasterType, so the public Equals can
            // compare any type.
            switch (masterType)
            {
                case JPIntegrationMasterType.Staff:
                    return JkIntegrationCompareTool.CompareStaffBasic(payEntity, jkEntity, Koyomi);
                case JPIntegrationMasterType.StaffWork:
                    return JkIntegrationCompareTool.CompareStaffWork(payEntity, jkEntity, Koyomi);
                case JPIntegrationMasterType.FaceImage:
                    return JkIntegrationCompareTool.CompareStaffImage(payEntity, jkEntity, ShainImageType.Face);
                // Belong data is compared only through reserve content, so it has no items.
                case JPIntegrationMasterType.StaffBelong:
                    //項目なし
                    return CreateItemDummy();
                case JPIntegrationMasterType.StaffAddress:
                    return JkIntegrationCompareTool.CompareStaffAddress(payEntity, jkEntity);
                case JPIntegrationMasterType.MapImage:
                    return JkIntegrationCompareTool.CompareStaffImage(payEntity, jkEntity, ShainImageType.Map);
                case JPIntegrationMasterType.StaffPay:
                    // The pay comparison always receives a non-null reserve list.
                    if (reserveList == null) reserveList = new List<BEShainReserve>();
                    return JkIntegrationCompareTool
                        .CompareStaffPayTaikei(payEntity, jkEntity, reserveList, m_ComparePayInfo).ToList();
                case JPIntegrationMasterType.StaffShaho:
                    // With a payroll entity, its ShahoId must be in the dictionary or this throws;
                    // with no payroll entity, shaho stays null.
                    BEShakaiHoken shaho = null;
                    if (payEntity != null && !m_ShakaiHokenDict.TryGetValue(payEntity.ShainShaho.ShahoId, out shaho))
                        throw new TormetoArgumentException("社会保険マスターが必要ですが、読み込まれていません。");
                    return JkIntegrationCompareTool.CompareStaffShaho(payEntity, jkEntity, shaho, Koyomi);
                case JPIntegrationMasterType.StaffFamily:
                    //項目なし
                    return CreateItemDummy();
                // Any type outside the listed staff types throws NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// An iterator with no elements, so callers get an empty sequence rather than null.
        /// </summary>
        private static IEnumerable<BESyncItem> CreateItemDummy()
        {
            yield break;
        }

        private List<BESyncContentReserve> CreateReserveContent(JPIntegrationMasterType masterType,
            BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> reserveList,
            JPUpdateState updateState, bool checkAll)
        {
            // Only Work, Belong and Pay have reserves, and reserves belong to the payroll side, so
            // with no payroll entity the list is empty.
            if (!IsReserveType(masterType) || payEntity == null)
                return new List<BESyncContentReserve>();

            if (reserveList == null) reserveList = new List<BEShainReserve>();

            BEJPStaff currentJkEntity = jkEntity;
            // Without an HR entity, reserves are compared against HR data built from the payroll
            // entity itself, and the update state becomes None. The built staff is cached per
            // payroll Id so each reserve type reuses it.
            if (currentJkEntity == null)
            {
                updateState = JPUpdateState.None;
                if(!m_TempStaffDict.TryGetValue(payEntity.Id, out currentJkEntity))
                {
                    // The temporary staff is built for all requested reserve types at once,
                    // because the cache keeps one entity per payroll Id.
                    var staffTypeList = m_StaffTypeList.Where(targetType => IsReserveType(targetType)).ToList();
                    currentJkEntity = CreateTempStaff(staffTypeList, payEntity, reserveList);
                    m_TempStaffDict.Add(payEntity.Id, currentJkEntity);
                }
            }

            switch (masterType)
            {
                case JPIntegrationMasterType.StaffWork:
                    return JkIntegrationCompareTool.CompareStaffWorkReserve
                        (payEntity, currentJkEntity, reserveList, Koyomi, m_Setting);
                case JPIntegrationMasterType.StaffBelong:
                    // Belong reserves are compared for the Bumon and Syokusyu item types, and the
                    // per-type groups are flattened into one list.
                    return JkIntegrationCompareTool.CompareStaffBelongReserve
                        (new List<ItemType>(){ ItemType.Bumon, ItemType.Syokusyu }, payEntity, currentJkEntity,
                            reserveList, m_CompareBelongInfo, m_Setting, checkAll)
                        .SelectMany(item => item).ToList();
                case JPIntegrationMasterType.StaffPay:
                    // Pay reserve groups are flattened the same way.
                    return CompareStaffPayReserve(payEntity, currentJkEntity, reserveList, updateState, checkAll)
                        .SelectMany(item => item).ToList();
                default:
                    return new List<BESyncContentReserve>();
            }
        }

        private static bool IsReserveType(JPIntegrationMasterType masterType)
        {
            switch (masterType)
            {
                case JPIntegrationMasterType.StaffWork:
                case JPIntegrationMasterType.StaffBelong:
                case JPIntegrationMasterType.StaffPay:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Copies the payroll entity into an empty HR staff for the given types, using m_CopyInfo
        /// and a fresh Guid list.
        /// </summary>
        private BEJPStaff CreateTempStaff(List<JPIntegrationMasterType> masterTypeList,
            BEShainInformation sourceShain, List<BEShainReserve> reserveList)
        {
            var jkEntity = new BEJPStaff();
            JkIntegrationValueCopier_ToJk.CopyToStaff(masterTypeList, null, sourceShain, reserveList,
                jkEntity, m_CopyInfo, true, new List<Guid>());
            // WorkingState starts at -1. It becomes 10 if the entry date is today or later, and 30
            // if the retire date is before today. The retire check runs last, so a future entry
            // date with a past retire date ends at 30.
            if (masterTypeList.Contains(JPIntegrationMasterType.StaffWork))
            {
                jkEntity.Work.WorkingState = -1;
                if (jkEntity.Work.EnterDate != IntDate.Empty && IntDate.Today <= jkEntity.Work.EnterDate)
                {
                    //勤務状態を入社前にしておくと「就業」が表示できる
                    jkEntity.Work.WorkingState = 10;
                }
                if (jkEntity.Work.RetireDate != IntDate.Empty && jkEntity.Work.RetireDate < IntDate.Today)
                {
                    jkEntity.Work.WorkingState = 30; //退職
                }
            }
            return jkEntity;
        }

        private IEnumerable<IEnumerable<BESyncContentReserve>> CompareStaffPayReserve(BEShainInformation payEntity, BEJPStaff jkEntity,
            List<BEShainReserve> payReserveList, JPUpdateState updateState, bool checkAll)
        {
            // Any amount pair missing either side means the amount rows cannot be matched.
            var kingakuPairList = BEJPStaffPay.ToPairSyncTarget_Kingaku(payEntity, jkEntity);
            bool isNotFoundKingakuPair = kingakuPairList.Any(pair => pair.Item1 == null || pair.Item2 == null);

            bool isNotFoundTaikeiPair = false;

            int foundCrossKyuyoTaikeiId = 0;
            int foundCrossPayItemNameId = 0;

            // minDate is the earlier of today and the earliest dated KyuyoTaikei reserve. Example:
            // reserves dated only after today leave minDate at today.
            var payShudouList = payReserveList.FindAll(reserve =>
                reserve.ItemType == ItemType.KyuyoTaikei && !reserve.AnnounceDay.IsEmpty());
            IntDate minDate = IntDate.Today;
            if (payShudouList.Count > 0)
            {
                IntDate min = payShudouList.Min(reserve => reserve.AnnounceDay);
                if (min < minDate) minDate = min;
            }

            List<BEJPStaffPay> taikeiChangeStaffPayList
                = BEJPStaffPay.FindTaikeiChangeStaffPayList(jkEntity.PayList);
            // When no pay-system change record covers minDate, the record with an empty StartDate
            // is checked for a matching cross-master entry, in the direction given by the update
            // state.
            IntDate foundDate = JkAutoIntegrationTool.FindContainsDate(taikeiChangeStaffPayList
                .Select(staffPay => staffPay.StartDate).ToList(), minDate);
            if (foundDate == IntDate.Empty)
            {
                BEJPStaffPay kyuyoTaikeiRecord =
                    taikeiChangeStaffPayList.FirstOrDefault(staffPay => staffPay.StartDate == IntDate.Empty);
                if (updateState == JPUpdateState.PayLatest)
                {
                    // When payroll is newer, maps the payroll KyuyoTaikeiId to an HR pay item name
                    // and flags a mismatch with the HR record.
                    foundCrossPayItemNameId =
                        m_ComparePayInfo.FindCrossPayItemNameId(payEntity.Shain.KyuyoTaikeiId);
                    isNotFoundTaikeiPair = (kyuyoTaikeiRecord.PayItemNameId != foundCrossPayItemNameId);
                }
                else if (updateState == JPUpdateState.JkLatest)
                {
                    // When HR is newer, maps the HR pay item name back to a KyuyoTaikeiId and
                    // flags a mismatch with the payroll value; any other state leaves the flag
                    // false.
                    foundCrossKyuyoTaikeiId =
                        m_ComparePayInfo.FindCrossKyuyoTaikeiId(kyuyoTaikeiRecord.PayItemNameId);
                    isNotFoundTaikeiPair = (foundCrossKyuyoTaikeiId != payEntity.Shain.KyuyoTaikeiId);
                }
            }

            //自動適用の処理
            //自動適用の処理でtrueになるタイミングは
            //「給与交差マスタから検索して見つからなかった時」もしくは
            //「交差マスタから検索して見つからなかった時」
            //どちらの場合も交差マスタに対するデータが不足して
            //見つからないので、この場合は自動適用の処理を行う
            BEShainInformation targetPayEntity = payEntity;
            BEJPStaff targetJkEntity = jkEntity;
            if (isNotFoundKingakuPair || isNotFoundTaikeiPair)
            {
                if (!checkAll)
                {
                    //交差マスタを自動適用するかの処理も入るので、基本的なチェックが終わったら、
                    //支払い項目予約があるかどうかを見るようになっている
                    //そのため、支払い項目予約が見つかったらまずは返して
                    //そこで非同期メッセージを表示して、OKだったら
                    //支払い項目予約を連携、支払い項目が見つからないから連携できない
                    //ということを回避できるようにしている
                    return new List<List<BESyncContentReserve>>();
                }

                //自動適用を行う場合は
                //自動適用処理後に既にデータがある給与支払いだったとしても
                //給与を新規で作る扱いになるので、給与支払いの同期IDを空にしておく
                targetJkEntity = (BEJPStaff)jkEntity.Clone();
                targetJkEntity.JPMasterSyncId.JPMasterSyncId_Pay = Guid.Empty.ToString();
                if (updateState == JPUpdateState.PayLatest)
                {
                    if (isNotFoundKingakuPair)
                    {
                        //給与金額の処理
                        JkIntegrationValueCopier_ToJk.CopyToStaffPayKingakuForSync(
                            payEntity, targetJkEntity, payReserveList, m_CopyInfo);
                        targetJkEntity.PayList.RemoveAll(staffPay => staffPay.LineOperationType == 3);
                    }
                    if (isNotFoundTaikeiPair)
                    {
                        //給与体系の処理
                        JkIntegrationValueCopier_ToJk
                            .CopyToStaffPayKyuyoTaikeiForSync(payEntity, targetJkEntity, m_CopyInfo);
                    }
                }
                else if (updateState == JPUpdateState.JkLatest)
                {
                    // When HR is newer, the copy goes the other way into a payroll clone. The
                    // amount values come from the HR clone, and the pay system takes the
                    // cross-master id found above.
                    targetPayEntity = payEntity.CloneWithoutMasterEntity(false);
                    if (isNotFoundKingakuPair)
                    {
                        //給与金額の処理
                        JkIntegrationValueCopier_ToPay.CopyToStaff(
                            new List<JPIntegrationMasterType>() { JPIntegrationMasterType.StaffPay },
                            targetPayEntity, targetJkEntity, null);
                    }
                    if (isNotFoundTaikeiPair)
                    {
                        targetPayEntity.Shain.KyuyoTaikeiId = foundCrossKyuyoTaikeiId;
                    }
                }
            }

            // Compares reserves using whichever entities were adjusted; with no missing pairs they
            // are the original arguments.
            return JkIntegrationCompareTool.CompareStaffPayReserve
                (targetPayEntity, targetJkEntity, payReserveList, m_ComparePayInfo, m_Setting, checkAll);
        }

        private List<BESyncContentStaffPay> CreateStaffPayContent(JPIntegrationMasterType masterType,
            BEShainInformation payEntity, BEJPStaff jkEntity, bool checkAll)
        {
            // Amount content needs both entities and the StaffPay type; anything else returns an
            // empty list.
            if (masterType != JPIntegrationMasterType.StaffPay || payEntity == null || jkEntity == null)
                return new List<BESyncContentStaffPay>();

            return JkIntegrationCompareTool
                .CompareStaffPayKingaku(payEntity, jkEntity, m_ComparePayInfo, checkAll).ToList();
        }

        private IEnumerable<BESyncContentStaffFamily> CreateStaffFamilyContent(JPIntegrationMasterType masterType,
            BEShainInformation payEntity, BEJPStaff jkEntity, bool checkAll)
        {
            // An iterator, so nothing here runs, including flag changes and additions to
            // m_HasUpdateFamilyStaffList, until a caller enumerates it. Each enumeration that
            // reaches this point can add another entry.
            if (masterType == JPIntegrationMasterType.StaffFamily && payEntity != null)
            {
                if(jkEntity == null)
                {
                    yield break;
                }
                // The payroll key splits Name at position 20 into last and first name, trims
                // trailing spaces from each, and adds the birthday. ToDictionary throws if two
                // family members produce the same key.
                Dictionary<Tuple<string, string, IntDate>, BEShainFuyou> payFamilyDict
                    = payEntity.ShainFuyou.ToDictionary(shainFuyou => Tuple.Create(
                        StringTool.GetStartSubString(shainFuyou.Name, 20).TrimEnd(),
                        StringTool.GetSubString(shainFuyou.Name, 20, 20).TrimEnd(), shainFuyou.Birthday));
                // With checkAll false, HR members already flagged as not integrated (flag 1) are
                // left out of the comparison.
                IEnumerable<BEJPStaffFamily> targetJkFamilyEnumerable =
                    (checkAll) ? jkEntity.FamilyList : jkEntity.FamilyList.Where(staffFamily => staffFamily.PayNotIntegrationFlag != 1);
                Dictionary<Tuple<string, string, IntDate>, BEJPStaffFamily> jkFamilyDict
                    = targetJkFamilyEnumerable.ToDictionary(staffFamily => Tuple.Create(staffFamily.NameLast,
                        staffFamily.NameFirst, staffFamily.BirthDate));
                // The union of both key sets, so each person is visited once whether found on one
                // side or both.
                IEnumerable<Tuple<string, string, IntDate>> allKeys
                    = payFamilyDict.Keys.Concat(jkFamilyDict.Keys).Distinct();
                var syncInfos = new List<Tuple<BEShainFuyou, BEJPStaffFamily>>();
                bool isUpdateFamilyList = false;
                var pairLineNumberList = new List<short>();
                foreach (var key in allKeys)
                {
                    BEShainFuyou payFamily = null;
                    payFamilyDict.TryGetValue(key, out payFamily);
                    BEJPStaffFamily jkFamily = null;
                    jkFamilyDict.TryGetValue(key, out jkFamily);
                    // An HR-only member whose death year is before the company Nendo and who is
                    // not yet flagged is marked with flag 1 on the caller's object, and its line
                    // number is recorded. Example: Nendo 2024 and death year 2022 marks the
                    // member; death year 2024 does not.
                    if(payFamily == null && jkFamily != null && jkFamily.DeathDate != IntDate.Empty)
                    {
                        if (jkFamily.DeathDate.Year < m_MasterInfo.Kaisha.Nendo && jkFamily.PayNotIntegrationFlag != 1)
                        {
                            isUpdateFamilyList = true;
                            pairLineNumberList.Add(jkFamily.LineDistinctionNumber);
                            jkFamily.PayNotIntegrationFlag = 1;
                        }
                    }
                    syncInfos.Add(Tuple.Create(payFamily, jkFamily));
                }
                if(isUpdateFamilyList)
                {
                    // Builds a minimal staff carrying only Id, Code, UpdateTime, a new family sync
                    // id and cloned family rows. The rows just marked get flag 1 and
                    // LineOperationType 2; the others are copied unchanged.
                    var updateFamilyEntity = new BEJPStaff()
                    {
                        Id = jkEntity.Id,
                        Code = jkEntity.Code,
                        UpdateTime = jkEntity.UpdateTime,
                    };
                    updateFamilyEntity.JPMasterSyncId.JPMasterSyncId_Family = Guid.NewGuid().ToString();
                    updateFamilyEntity.FamilyList = jkEntity.FamilyList.ConvertAll(family =>
                    {
                        var copyedFamily = (BEJPStaffFamily)family.Clone();
                        if(pairLineNumberList.Contains(copyedFamily.LineDistinctionNumber))
                        {
                            copyedFamily.PayNotIntegrationFlag = 1;
                            copyedFamily.LineOperationType = 2;
                        }
                        return copyedFamily;
                    });
                    m_HasUpdateFamilyStaffList.Add(updateFamilyEntity);
                }
                foreach (var syncInfo in syncInfos)
                {
                    BEShainFuyou payFamily = syncInfo.Item1;
                    BEJPStaffFamily jkFamily = syncInfo.Item2;
                    // Skips HR-only members that are flagged as not integrated.
                    if (payFamily != null || jkFamily == null || jkFamily.PayNotIntegrationFlag != 1)
                    {
                        var items = JkIntegrationCompareTool.CompareStaffFamily(payFamily, jkFamily, Koyomi);
                        // Emits content when a side is missing, the HR member is flagged, or any
                        // item differs; matched members with no differences produce nothing.
                        if(payFamily == null || jkFamily == null || jkFamily.PayNotIntegrationFlag == 1 || items.Count() != 0)
                        {
                            yield return new BESyncContentStaffFamily(payFamily, jkFamily) { ItemList = items.ToList() };
                        }

                    }
                }
            }
        }
    }
}
