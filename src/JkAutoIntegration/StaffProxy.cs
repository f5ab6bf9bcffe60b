/*
 * Wraps the staff and staff-image accessors for the integration layer. It turns each accessor
 * result into a result of the same shape, and on failure it copies only the error code and
 * message. Every method creates a fresh JPStaffAccessor or JPStaffImageAccessor over the base
 * class's IntegratedApplication, so the proxy keeps no state of its own between calls. Create,
 * BatchCreate, Modify and BatchModify write the staff record first. When the condition asks for
 * images, they then write each image in sequence, passing the staff's UpdateTime from one image
 * call to the next, and finally rebuild ImageIndexList from the images just written. Find,
 * FindImage and FindImageHash read, Lock, LockAll and Unlock manage record locks, and the
 * remaining members pass straight through to the accessor.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>職員</summary>
    public sealed class StaffProxy : ProxyBase
    {
        /// <summary>
        /// Both arguments go to the base class, which supplies the IntegratedApplication that every
        /// accessor in this class is built on.
        /// </summary>
        internal StaffProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication) :
            base(payProcessInfo, integratedApplication)
        {
        }

        #region [Find(職員取得)]
        /// <summary>
        /// 職員を取得します。
        /// </summary>
        /// <param name="condition">職員設定</param>
        /// <returns>BusinessEntityResult<List<BEJPStaff>></returns>
        public BusinessEntityResult<List<BEJPStaff>> Find(BEJPStaffCondition condition)
        {
            // Target starts as an empty list, so the error path below hands back an empty list
            // rather than null.
            BusinessEntityResult<List<BEJPStaff>> result = new BusinessEntityResult<List<BEJPStaff>> { Target = new List<BEJPStaff>() };

            BusinessEntityResult<List<BEJPStaff>> findTarget = null;
            // A missing condition, or one without JPStaffDataCondition, falls back to the
            // unfiltered Find(null); only a complete condition reaches FindByCondition.
            if (condition == null || condition.JPStaffDataCondition == null)
            {
                findTarget = new JPStaffAccessor(IntegratedApplication).Find(null);
            }
            else
            {
                findTarget = new JPStaffAccessor(IntegratedApplication).FindByCondition(condition);
            }

            // Only the error code and message are carried over to the returned result; the
            // accessor's own Target is not used on this path.
            if (findTarget.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(findTarget.ErrorCode, findTarget.ErrorMessage);
                return result;
            }

            result.Target = findTarget.Target;
            return result;
        }
        #endregion

        #region [検索(イメージ)]
        /// <summary>
        /// 職員のイメージを取得し、
        /// BusinessEntityResult.Targetにセットして返します。
        /// </summary>
        /// <param name="imageTargetDict">取得する職員のイメージIdの一覧 key:BuiltinType value:staffIdのリスト</param>
        /// <param name="staffList">職員Id、イメージIndexの情報を含んでいる職員の一覧</param>
        /// <returns>BusinessEntityResult<List<BEJPStaffImage>></returns>
        public BusinessEntityResult<List<BEJPStaffImage>> FindImage(Dictionary<BuiltinTypeFlags, List<int>> imageTargetDict, IEnumerable<BEJPStaff> staffList)
        {
            // Images from every matching staff member are appended to this one list.
            BusinessEntityResult<List<BEJPStaffImage>> result = new BusinessEntityResult<List<BEJPStaffImage>>()
            {
                Target = new List<BEJPStaffImage>()
            };

            // One accessor instance is reused for all staff and all images in the loops below.
            JPStaffImageAccessor staffImageAccessor = new JPStaffImageAccessor(IntegratedApplication);
            foreach (BEJPStaff staff in staffList)
            {
                // イメージの情報がなければ何もしない
                if (staff.ImageIndexList == null || staff.ImageIndexList.Count == 0)
                {
                    continue;
                }

                // staffのイメージ情報から、職員Idを含むイメージを探す
                foreach (BEJPStaffImageIndex imageInfo in staff.ImageIndexList)
                {
                    // 職員のイメージが読み込み対象ではない場合はスキップ
                    if (!imageTargetDict.TryGetValue((BuiltinTypeFlags)imageInfo.BuiltinType, out List<int> targetStaffIdList) || !targetStaffIdList.Contains(staff.Id))
                    {
                        continue;
                    }

                    // This call is reached only when the image's BuiltinType, cast to
                    // BuiltinTypeFlags, is a key of imageTargetDict and that key's list holds the
                    // staff Id. For example, if key A maps to [5] and staff 5 owns images of types
                    // A and B, only the type-A image is fetched, and staff 6 gets nothing. The
                    // lookup is an exact key match, so a key that combines several flags does not
                    // match a single-type image.
                    BusinessEntityResult<List<BEJPStaffImage>> findResult = staffImageAccessor.Find(imageInfo.Id, staff.Id, imageInfo.BuiltinType);

                    // The first failing fetch ends the whole search, and images gathered before it
                    // stay in Target alongside the error.
                    if (findResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                        return result;
                    }

                    // One accessor call may return several images, and all of them are added.
                    result.Target.AddRange(findResult.Target);
                }
            }

            // An empty staffList, or one where nothing passes the filter, yields an empty list
            // with no error set here.
            return result;
        }
        #endregion

        #region [取得(ハッシュ)]
        /// <summary>
        /// 職員のイメージハッシュを取得し、
        /// BusinessEntityResult.Targetにセットして返します。
        /// <para>ビルトインのイメージ取得</para>
        /// </summary>
        /// <param name="builtinTypeFlags">イメージのビルトインタイプ</param>
        /// <returns>BusinessEntityResult<List<BEJPStaffImage>></returns>
        public BusinessEntityResult<List<BEJPStaffImage>> FindImageHash(BuiltinTypeFlags builtinTypeFlags)
        {
            JPStaffImageAccessor accessor = new JPStaffImageAccessor(IntegratedApplication);
            // Only the built-in type flags are passed to the accessor; no staff filter is applied.
            BusinessEntityResult<List<BEJPStaffImage>> result = accessor.FindHash(builtinTypeFlags);

            if (result.Status == BusinessStatus.Error)
            {
                // On error, a new result with an empty Target is returned in place of the
                // accessor's own, so callers get an empty list plus the error. On success, the
                // accessor's result is returned unchanged.
                BusinessEntityResult<List<BEJPStaffImage>> entityResult = new BusinessEntityResult<List<BEJPStaffImage>>
                {
                    Target = new List<BEJPStaffImage>()
                };
                entityResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return entityResult;
            }

            return result;
        }

        /// <summary>
        /// 職員のイメージハッシュを取得し、
        /// BusinessEntityResult.Targetにセットして返します。
        /// </summary>
        /// <param name="condition">取得条件</param>
        /// <returns>BusinessEntityResult<List<BEJPStaffImage>></returns>
        public BusinessEntityResult<List<BEJPStaffImage>> FindImageHash(BEJPStaffImageHashCondition condition)
        {
            JPStaffImageAccessor accessor = new JPStaffImageAccessor(IntegratedApplication);
            BusinessEntityResult<List<BEJPStaffImage>> result = accessor.FindHash(condition);

            // Errors are handled the same way as in the BuiltinTypeFlags overload; only the
            // accessor query differs.
            if (result.Status == BusinessStatus.Error)
            {
                BusinessEntityResult<List<BEJPStaffImage>> entityResult = new BusinessEntityResult<List<BEJPStaffImage>>
                {
                    Target = new List<BEJPStaffImage>()
                };
                entityResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return entityResult;
            }

            return result;
        }
        #endregion

        #region [Lock(職員ロック)]
        /// <summary>
        /// 職員情報をロックし、ロック結果を返します。
        /// </summary>
        /// <param name="staffList">職員情報</param>
        /// <param name="condition">取得条件</param>
        /// <returns>BusinessEntityResult<BILockStaffResult></returns>
        public BusinessEntityResult<BILockStaffResult> Lock(List<BEJPStaff> staffList, BEJPStaffDataCondition condition)
        {

            // No Target is assigned before the call, so on the error path Target keeps its
            // default.
            BusinessEntityResult<BILockStaffResult> result = new BusinessEntityResult<BILockStaffResult>();

            // condition is dereferenced here, so Lock needs a non-null condition. Its
            // TargetItemGroupList and IsCheckExist are forwarded, and the proxy adds no locking
            // logic of its own.
            BusinessEntityResult<BILockStaffResult> lockTarget = new JPStaffAccessor(IntegratedApplication).Lock(condition.TargetItemGroupList, staffList, false, condition.IsCheckExist);

            if (lockTarget.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(lockTarget.ErrorCode, lockTarget.ErrorMessage);
                return result;
            }

            result.Target = lockTarget.Target;
            return result;
        }

        /// <summary>
        /// テーブルの全レコードをロックし、ロック結果を返します。
        /// </summary>
        /// <param name="getTarget">ロック対象の職員情報を取得するならtrue、取得しないならfalse</param>
        /// <param name="condition">取得条件</param>
        public BusinessEntityResult<BILockAllStaffResult> LockAll(bool getTarget, BEJPStaffDataCondition condition)
        {
            var result = new BusinessEntityResult<BILockAllStaffResult>();

            // Unlike Lock, LockAll accepts a null condition and then passes a null item-group list
            // to the accessor.
            var targetList = condition is null ? null : condition.TargetItemGroupList;
            BusinessEntityResult<BILockAllStaffResult> lockTarget = new JPStaffAccessor(IntegratedApplication).LockAll(getTarget, targetList, false);
            if (lockTarget.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(lockTarget.ErrorCode, lockTarget.ErrorMessage);
                return result;
            }

            result.Target = lockTarget.Target;
            return result;
        }
        #endregion

        #region [Unlock(職員アンロック)]
        /// <summary>
        /// ロックされている職員の情報を開放します。
        /// </summary>
        /// <param name="belockList">ロック解除に必要な情報一覧</param>
        /// <returns>BusinessResult</returns>
        public BusinessResult Unlock(List<BELock> belockList)
        {
            // A null or empty list returns a fresh BusinessResult at once, without building an
            // accessor.
            if (belockList == null || belockList.Count == 0)
            {
                return new BusinessResult();
            }
            // Otherwise the accessor's result is returned as it is, not rewrapped.
            return new JPStaffAccessor(IntegratedApplication).Unlock(belockList, false);
        }
        #endregion

        #region [Create(職員新規登録)]
        /// <summary>
        /// 職員情報を登録し、登録後の職員情報を返します。
        /// </summary>
        /// <param name="jpStaff">職員情報</param>
        /// <param name="condition">職員取得条件</param>
        /// <returns>BusinessEntityResult<BEJPStaff></returns>
        public BusinessEntityResult<BEJPStaff> Create(BEJPStaff jpStaff, BEJPStaffDataCondition condition)
        {
            BusinessEntityResult<BEJPStaff> result = new BusinessEntityResult<BEJPStaff>();

            // The staff record is written first, because its returned form supplies the Id and
            // UpdateTime that the image writes below need. Like Lock, this needs a non-null
            // condition.
            BusinessEntityResult<BEJPStaff> createTarget = new JPStaffAccessor(IntegratedApplication).Create(condition.TargetItemGroupList, jpStaff, false);

            if (createTarget.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(createTarget.ErrorCode, createTarget.ErrorMessage);
                return result;
            }

            result.Target = createTarget.Target;

            // Images are written only when WithImage is true. When it is false, the staff's
            // ImageList and ImageIndexList stay as the accessor returned them.
            if (WithImage(condition))
            {
                // The images come from the input jpStaff, but the owner passed is the created
                // staff, whose UpdateTime CreateImage advances after each image.
                BusinessEntityResult<List<BEJPStaffImage>> createImageTarget = CreateImage(result.Target, jpStaff.ImageList);

                if (createImageTarget.Status == BusinessStatus.Error)
                {
                    // If an image write fails, the result keeps the created staff in Target
                    // together with the error, and the staff record written above stays as
                    // written.
                    result.SetErrorInfo(createImageTarget.ErrorCode, createImageTarget.ErrorMessage);
                    return result;
                }

                result.Target.ImageList = createImageTarget.Target;

                // ImageIndexList is rebuilt from the images just written, so it lists exactly
                // those images with their new Ids and update times.
                result.Target.ImageIndexList =
                    result.Target.ImageList.ConvertAll(staffImage => ConvertToImageIndex(staffImage));
            }
            return result;
        }

        /// <summary>
        /// 複数の職員情報を登録し、登録後の職員一覧を返します。
        /// </summary>
        /// <param name="jpStaffList">職員情報一覧</param>
        /// <param name="condition">取得条件</param>
        /// <returns>BusinessEntityResult<List<BEJPStaff>></returns>
        public BusinessEntityResult<List<BEJPStaff>> BatchCreate(List<BEJPStaff> jpStaffList, BEJPStaffDataCondition condition)
        {
            BusinessEntityResult<List<BEJPStaff>> result = new BusinessEntityResult<List<BEJPStaff>>();

            // All staff are written in one accessor call before any image is written.
            BusinessEntityResult<List<BEJPStaff>> createTarget = new JPStaffAccessor(IntegratedApplication).BatchCreate(condition.TargetItemGroupList, jpStaffList, false);

            if (createTarget.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(createTarget.ErrorCode, createTarget.ErrorMessage);
                return result;
            }

            result.Target = createTarget.Target;

            if (WithImage(condition))
            {
                // Input images are keyed by staff Code so that each returned staff can find its
                // own list. Codes must be unique within jpStaffList, because ToDictionary throws
                // on a duplicate key.
                Dictionary<string, List<BEJPStaffImage>> jpStaffDict = jpStaffList.ToDictionary(jpStaff => jpStaff.Code, jpStaff => jpStaff.ImageList);

                foreach (BEJPStaff staffResult in result.Target)
                {
                    // The lookup uses the returned staff's Code, so every returned staff must
                    // carry a Code present in the input list, or the indexer throws.
                    BusinessEntityResult<List<BEJPStaffImage>> createImageTarget = CreateImage(staffResult, jpStaffDict[staffResult.Code]);

                    if (createImageTarget.Status == BusinessStatus.Error)
                    {
                        // Images are written one staff at a time. The first failure stops the
                        // loop, leaving earlier staff with their images attached and later staff
                        // without.
                        result.SetErrorInfo(createImageTarget.ErrorCode, createImageTarget.ErrorMessage);
                        return result;
                    }

                    staffResult.ImageList = createImageTarget.Target;

                    staffResult.ImageIndexList =
                        createImageTarget.Target.ConvertAll(staffImage => ConvertToImageIndex(staffImage));
                }
            }
            return result;
        }

        /// <summary>
        /// 職員のイメージを登録します。
        /// </summary>
        /// <param name="staff">イメージを登録する職員</param>
        /// <param name="staffImageList">作成するイメージの一覧</param>
        /// <returns>BusinessEntityResult<List<BEJPStaffImage>></returns>
        private BusinessEntityResult<List<BEJPStaffImage>> CreateImage(BEJPStaff staff, List<BEJPStaffImage> staffImageList)
        {
            BusinessEntityResult<List<BEJPStaffImage>> result = new BusinessEntityResult<List<BEJPStaffImage>>()
            {
                Target = new List<BEJPStaffImage>()
            };

            // A null list writes nothing and returns the empty list, which the callers then turn
            // into an empty ImageIndexList.
            if (staffImageList == null)
            {
                return result;
            }

            JPStaffImageAccessor staffImageAccessor = new JPStaffImageAccessor(IntegratedApplication);

            foreach (BEJPStaffImage staffImage in staffImageList)
            {
                // Each image is tied to the staff's Id and stamped with the staff's current
                // UpdateTime before it is written.
                staffImage.StaffId = staff.Id;
                staffImage.UpdateTime = staff.UpdateTime;

                BusinessEntityResult<BEJPStaffImage> createResult = staffImageAccessor.Create(staffImage, false);

                if (createResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
                    return result;
                }

                // The UpdateTime returned by each write becomes the staff's, so the next image is
                // stamped with it. The images are therefore written one after another in list
                // order, and the staff object ends up holding the last time.
                staff.UpdateTime = createResult.Target.UpdateTime;
                // Image and ImageHash are copied from the input onto the returned entity, so the
                // result holds the data the caller supplied.
                createResult.Target.Image = staffImage.Image;
                createResult.Target.ImageHash = staffImage.ImageHash;
                result.Target.Add(createResult.Target);
            }
            return result;
        }
        #endregion

        #region [Modify(職員修正)]
        /// <summary>
        /// 職員情報を更新し、更新後の職員情報を返します。
        /// </summary>
        /// <param name="jpStaff">職員情報</param>
        /// <param name="condition">取得条件</param>
        /// <returns>BusinessEntitiesResult<BEJPStaff, List<BEJPStaffImage>></returns>
        public BusinessEntitiesResult<BEJPStaff, List<BEJPStaffImage>> Modify(BEJPStaff jpStaff, BEJPStaffDataCondition condition)
        {
            BusinessEntitiesResult<BEJPStaff, List<BEJPStaffImage>> result = new BusinessEntitiesResult<BEJPStaff, List<BEJPStaffImage>>();

            // Like Create, this needs a non-null condition; the staff record is modified before
            // any image is touched.
            BusinessEntityResult<BEJPStaff> modifyTarget = new JPStaffAccessor(IntegratedApplication).Modify(
                    condition.TargetItemGroupList, jpStaff, false);

            if (modifyTarget.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(modifyTarget.ErrorCode, modifyTarget.ErrorMessage);
                return result;
            }

            result.Target = modifyTarget.Target;

            if (WithImage(condition))
            {
                // UpdateImage applies each image's OperationType against the modified staff,
                // rather than creating every image.
                BusinessEntityResult<List<BEJPStaffImage>> modifyImageTarget = UpdateImage(result.Target, jpStaff.ImageList);

                if (modifyImageTarget.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(modifyImageTarget.ErrorCode, modifyImageTarget.ErrorMessage);
                    return result;
                }

                // ImageList is replaced by the created and modified images only; erased images,
                // and images with any other operation type, are not in it.
                result.Target.ImageList = modifyImageTarget.Target;

                result.Target.ImageIndexList =
                    result.Target.ImageList.ConvertAll(staffImage => ConvertToImageIndex(staffImage));
            }
            return result;
        }
        /// <summary>
        /// 職員情報を更新し、更新後の職員情報を返します。
        /// </summary>
        /// <param name="jpStaffList">職員情報一覧</param>
        /// <param name="condition">取得条件</param>
        /// <returns>BusinessEntityResult<List<BEJPStaff>></returns>
        public BusinessEntityResult<List<BEJPStaff>> BatchModify(List<BEJPStaff> jpStaffList, BEJPStaffDataCondition condition)
        {
            BusinessEntityResult<List<BEJPStaff>> result = new BusinessEntityResult<List<BEJPStaff>>();

            BusinessEntityResult<List<BEJPStaff>> modifyTarget =
                new JPStaffAccessor(IntegratedApplication).BatchModify(condition.TargetItemGroupList, jpStaffList, false);

            if (modifyTarget.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(modifyTarget.ErrorCode, modifyTarget.ErrorMessage);
                return result;
            }

            result.Target = modifyTarget.Target;

            if (WithImage(condition))
            {
                // Here the input images are keyed by staff Id rather than Code. Ids must be unique
                // in jpStaffList, and every returned staff Id must appear in it, or ToDictionary
                // or the indexer below throws.
                Dictionary<int, List<BEJPStaffImage>> jpStaffDict = jpStaffList.ToDictionary(jpStaff => jpStaff.Id, jpStaff => jpStaff.ImageList);

                foreach (BEJPStaff staff in result.Target)
                {
                    BusinessEntityResult<List<BEJPStaffImage>> modifyImageTarget = UpdateImage(staff, jpStaffDict[staff.Id]);

                    if (modifyImageTarget.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(modifyImageTarget.ErrorCode, modifyImageTarget.ErrorMessage);
                        return result;
                    }

                    staff.ImageList = modifyImageTarget.Target;

                    staff.ImageIndexList =
                        modifyImageTarget.Target.ConvertAll(staffImage => ConvertToImageIndex(staffImage));
                }
            }
            return result;
        }

        /// <summary>
        /// 職員のイメージを更新します。
        /// </summary>
        /// <param name="staff">イメージを更新する職員</param>
        /// <param name="staffImageList">更新するイメージの一覧</param>
        /// <returns>BusinessEntityResult<List<BEJPStaffImage>></returns>
        private BusinessEntityResult<List<BEJPStaffImage>> UpdateImage(BEJPStaff staff, List<BEJPStaffImage> staffImageList)
        {
            BusinessEntityResult<List<BEJPStaffImage>> result = new BusinessEntityResult<List<BEJPStaffImage>>()
            {
                Target = new List<BEJPStaffImage>()
            };

            // A null list leaves the images untouched and returns an empty list.
            if (staffImageList == null)
            {
                return result;
            }

            JPStaffImageAccessor staffImageAccessor = new JPStaffImageAccessor(IntegratedApplication);

            foreach (BEJPStaffImage staffImage in staffImageList)
            {
                // Every image, whatever its operation, is stamped with the staff's current
                // UpdateTime, which each successful write below advances.
                staffImage.UpdateTime = staff.UpdateTime;

                switch (staffImage.OperationType)
                {
                    case OperationType.Create:
                        // Only new images are bound to the staff here; Modify and Erase rely on
                        // the StaffId that the image already carries.
                        staffImage.StaffId = staff.Id;

                        BusinessEntityResult<BEJPStaffImage> createResult = staffImageAccessor.Create(staffImage, false);
                        
                        if (createResult.Status == BusinessStatus.Error)
                        {
                            result.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
                            return result;
                        }
                        
                        createResult.Target.Image = staffImage.Image;
                        createResult.Target.ImageHash = staffImage.ImageHash;
                        result.Target.Add(createResult.Target);

                        staff.UpdateTime = createResult.Target.UpdateTime;
                        break;

                    case OperationType.Modify:
                        // A modified image is returned the same way as a created one, with the
                        // caller's image data and hash copied onto the accessor's entity.
                        BusinessEntityResult<BEJPStaffImage> modifyResult = staffImageAccessor.Modify(staffImage, false);
                        
                        if (modifyResult.Status == BusinessStatus.Error)
                        {
                            result.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                            return result;
                        }
                        
                        modifyResult.Target.Image = staffImage.Image;
                        modifyResult.Target.ImageHash = staffImage.ImageHash;
                        result.Target.Add(modifyResult.Target);

                        staff.UpdateTime = modifyResult.Target.UpdateTime;
                        break;

                    case OperationType.Erase:
                        // Erase returns the new update time as BusinessValue rather than an
                        // entity, so nothing is added to the result list.
                        BusinessDateTimeResult deleteResult = staffImageAccessor.Erase(staffImage, false);
                        
                        if (deleteResult.Status == BusinessStatus.Error)
                        {
                            result.SetErrorInfo(deleteResult.ErrorCode, deleteResult.ErrorMessage);
                            return result;
                        }

                        // The erase still advances the staff's UpdateTime, and the next image is
                        // stamped with the new value.
                        staff.UpdateTime = deleteResult.BusinessValue;
                        break;

                    // Images with any other OperationType are skipped: nothing is written, nothing
                    // is returned, and the staff's UpdateTime is unchanged.
                    default:
                        break;
                }
            }
            return result;
        }
        #endregion

        #region [削除(職員)]
        /// <summary>
        /// 職員情報を削除します。
        /// </summary>
        /// <param name="jpStaff">職員情報</param>
        /// <returns>BusinessResult</returns>
        public BusinessResult Erase(BEJPStaff jpStaff)
        {
            // The call passes straight to the accessor, and no image handling happens here.
            return new JPStaffAccessor(IntegratedApplication).Erase(jpStaff, false);
        }
        /// <summary>
        /// 複数の職員情報を削除します。
        /// </summary>
        /// <param name="jpStaffList">職員情報一覧</param>
        /// <returns>BusinessResult</returns>
        public BusinessResult BatchErase(List<BEJPStaff> jpStaffList)
        {
            // All listed staff go to the accessor in one call, and its result is returned
            // unchanged.
            return new JPStaffAccessor(IntegratedApplication).BatchErase(jpStaffList, false);
        }
        #endregion

        /// <summary>職員CDを変更する</summary>
        public BusinessEntityResult<BEJPStaff> ChangeCode(BEJPStaff afterStaff)
        {
            // The accessor's result is returned as it is, with no rewrapping of errors.
            return new JPStaffAccessor(IntegratedApplication).ChangeCode(afterStaff, false);
        }

        /// <summary>職員CDを一括変更する</summary>
        public BusinessEntityResult<List<BEJPStaff>> BatchChangeCode(List<BEJPStaff> afterStaffList)
        {
            // The whole list goes to the accessor in a single call.
            return new JPStaffAccessor(IntegratedApplication).BatchChangeCode(afterStaffList, false);
        }

        /// <summary>新規入社時の介護保険設定を一括更新</summary>
        public BusinessResult BatchUpdateKaigoHokenSettei()
        {
            // This takes no input; the accessor alone decides which staff records are updated.
            return new JPStaffAccessor(IntegratedApplication).BatchUpdateKaigoHokenSettei(false);
        }

        /// <summary>職員を参照している情報がないかチェックする</summary>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int id)
        {
            // This is a read-only check, and the result is returned as the accessor built it.
            return new JPStaffAccessor(IntegratedApplication).CheckReferred(id);
        }

        /// <summary>
        /// 職員の情報にイメージが含まれる場合はtrue、含まれない場合はfalseを返します。
        /// </summary>
        /// <param name="condition">条件</param>
        private static bool WithImage(BEJPStaffDataCondition condition)
        {
            // A null condition counts as wanting images. Otherwise, images are wanted only when
            // TargetItemGroupList holds ImageIndex.
            if (condition != null)
            {
                return condition.TargetItemGroupList.Exists(targetItemGroup => targetItemGroup == StaffTargetItemGroupType.ImageIndex);
            }
            return true;
        }

        /// <summary>
        /// 取得結果をBEJPStaffImageIndex型に変換します。
        /// </summary>
        /// <param name="image">職員イメージ</param>
        /// <returns>BEJPStaffImageIndex</returns>
        private static BEJPStaffImageIndex ConvertToImageIndex(BEJPStaffImage image)
        {
            // Only Id, BuiltinType and UpdateTime are kept; the image data and hash stay on the
            // BEJPStaffImage.
            return new BEJPStaffImageIndex()
            {
                Id = image.Id,
                BuiltinType = image.BuiltinType,
                UpdateTime = image.UpdateTime
            };
        }

    }
}
