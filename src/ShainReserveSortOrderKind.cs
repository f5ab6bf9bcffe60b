namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社員予約一覧の並び順の種類です。
    /// </summary>
    public enum ShainReserveSortOrderKind
    {
        /// <summary>部門・社員コード順。</summary>
        BumonShainCode,
        /// <summary>社員コード順。</summary>
        ShainCode,
        /// <summary>申請日時・社員コード順。</summary>
        ApplicationTimeShainCode,
        /// <summary>発令日・社員コード順。</summary>
        AnnounceDayShainCode,
    }
}
