namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の送信先です。
    /// </summary>
    public enum DenshiShinseiSendType
    {
        /// <summary>e-Gov</summary>
        EGov,
        /// <summary>マイナポータル</summary>
        Myna,
    }

    /// <summary>
    /// 公文書のダウンロード期限のフラグです（e-Gov の ExpiredDateFlag：0 = 期限内、1 = 期限切れ）。
    /// </summary>
    public enum ExpiredDateFlag
    {
        /// <summary>期限内</summary>
        Within,
        /// <summary>期限切れ</summary>
        Expired,
    }

    /// <summary>
    /// 電子証明書に対する作業の種類です。
    /// </summary>
    public enum CertificateWorkType
    {
        /// <summary>e-Gov：電子証明書の追加</summary>
        EGovAppend,
        /// <summary>e-Gov：電子証明書の更新</summary>
        EGovUpdate,
        /// <summary>e-Gov：電子証明書の削除</summary>
        EGovDelete,
        /// <summary>マイナポータル：電子証明書の更新</summary>
        MynaUpdate,
    }

    /// <summary>
    /// 利用者認証ダイアログの種類です。
    /// </summary>
    public enum UserAuthenticateDialogType
    {
        /// <summary>利用者認証</summary>
        UserAuthenticate = 0,
        /// <summary>署名の追加</summary>
        SignatureAdd,
    }

    /// <summary>
    /// 電子証明書の選択ダイアログの種類です。
    /// </summary>
    public enum EGovCertificateSelectDialogType
    {
        /// <summary>電子証明書の選択</summary>
        CertificateSelect,
        /// <summary>署名の追加</summary>
        SignatureAdd,
    }

    /// <summary>
    /// 公文書ダウンロードダイアログの種類です。
    /// </summary>
    public enum ArchiveDownloadDialogType
    {
        /// <summary>保存先の指定</summary>
        Target,
        /// <summary>未取得の公文書あり</summary>
        Exist,
    }
}
