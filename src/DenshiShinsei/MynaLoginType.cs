namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータルへのログイン方式です。
    /// </summary>
    public enum MynaLoginType
    {
        /// <summary>電子証明書（認証方式 01）</summary>
        EGov,
        /// <summary>gBizID（認証方式 02）</summary>
        GBizId,
    }
}
