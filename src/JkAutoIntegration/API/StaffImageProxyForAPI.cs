/*
 * Creates, modifies and erases staff photos through a JPStaffImageAccessor built on the integrated
 * application held by ProxyBase. Each method rejects a null entity, creates a new accessor and
 * calls it with false as its second argument. On an Error status, the accessor's code and message
 * are copied into a fresh result. On success, Create and Modify copy the caller's Image and
 * ImageHash onto the returned entity. Erase instead returns the accessor's date-time value.
 */
using System.IO;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.API
{
    /// <summary>
    /// 連携先アプリに組み込まれた自動連動機能から呼び出す社員写真の処理群プロキシクラスです。
    /// </summary>
    public sealed class StaffImageProxyForAPI : ProxyBase
    {
        /// <summary>
        /// 社員写真プロキシを作成する
        /// </summary>
        /// <param name="payProcessInfo">IJkAutoIntegrationPayProcessInfo</param>
        /// <param name="integratedApplication">IJkAutoIntegratedApplication</param>
        internal StaffImageProxyForAPI(
            IJkAutoIntegrationPayProcessInfo payProcessInfo,
            IJkAutoIntegratedApplication integratedApplication)
            : base(payProcessInfo, integratedApplication)
        { }

        /// <summary>社員写真データを登録する</summary>
        /// <param name="staffImage">登録対象のBEJPStaffImage</param>
        /// <returns>登録結果</returns>
        public BusinessEntityResult<BEJPStaffImage> Create(BEJPStaffImage staffImage)
        {
            BusinessEntityResult<BEJPStaffImage> result
                = new BusinessEntityResult<BEJPStaffImage>();
            // The result and an empty Target are built before the null check. On an accessor error
            // the caller therefore gets an empty BEJPStaffImage rather than a null Target.
            result.Target = new BEJPStaffImage();

            if (staffImage == null)
            {
                throw new TormetoArgumentException
                    ("staffImageにnullが設定されています。機能の対象となるエンティティを指定する必要があります。");
            }

            JPStaffImageAccessor accessor = new JPStaffImageAccessor(this.IntegratedApplication);

            BusinessEntityResult<BEJPStaffImage> registerResult = accessor.Create(staffImage, false);

            if (registerResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(registerResult.ErrorCode, registerResult.ErrorMessage);
                return result;
            }

            // The returned entity is given the image data and hash from the input, so the caller
            // sees exactly what it sent, whatever the accessor's result carried.
            registerResult.Target.Image = staffImage.Image;
            registerResult.Target.ImageHash = staffImage.ImageHash;

            result.Target = registerResult.Target;
            return result;
        }

        /// <summary>社員写真データを更新する</summary>
        /// <param name="staffImage">更新対象のBEJPStaffImage</param>
        /// <returns>更新結果</returns>
        public BusinessEntityResult<BEJPStaffImage> Modify(BEJPStaffImage staffImage)
        {
            if (staffImage == null)
            {
                throw new TormetoArgumentException
                    ("staffImageにnullが設定されています。機能の対象となるエンティティを指定する必要があります。");
            }

            BusinessEntityResult<BEJPStaffImage> result = new BusinessEntityResult<BEJPStaffImage>();
            // As in Create, an accessor error leaves this empty entity as the Target.
            result.Target = new BEJPStaffImage();

            JPStaffImageAccessor accessor = new JPStaffImageAccessor(this.IntegratedApplication);

            BusinessEntityResult<BEJPStaffImage> modifyResult = accessor.Modify(staffImage, false);

            if (modifyResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                return result;
            }

            // The input's image and hash overwrite those on the accessor's returned entity, as in
            // Create.
            modifyResult.Target.Image = staffImage.Image;
            modifyResult.Target.ImageHash = staffImage.ImageHash;

            result.Target = modifyResult.Target;
            return result;
        }

        /// <summary>社員写真データを削除する</summary>
        /// <param name="staffImage">削除対象のBEJPStaffImage</param>
        /// <returns>削除結果</returns>
        public BusinessDateTimeResult Erase(BEJPStaffImage staffImage)
        {
            if (staffImage == null)
            {
                throw new TormetoArgumentException
                    ("staffImageにnullが設定されています。機能の対象となるエンティティを指定する必要があります。");
            }

            BusinessDateTimeResult result = new BusinessDateTimeResult();

            JPStaffImageAccessor accessor = new JPStaffImageAccessor(this.IntegratedApplication);

            BusinessDateTimeResult eraseResult = accessor.Erase(staffImage, false);

            if (eraseResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(eraseResult.ErrorCode, eraseResult.ErrorMessage);
                return result;
            }

            // On success, the accessor's date-time value is passed through. On error it stays at
            // the result's default.
            result.BusinessValue = eraseResult.BusinessValue;

            return result;
        }
    }
}
