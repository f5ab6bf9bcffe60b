namespace TORMETO.Pay.ClTools.JkAutoIntegration.Interface
{
    /// <summary>
    /// 自動連携の対象となる人事側のエンティティを表します。
    /// </summary>
    public interface IAutoIntegrationEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// マスター同期ID
        /// </summary>
        string JPMasterSyncId { get; set; }
    }
}
