namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// マスタロードで読み込むマスタの種類です。
    /// </summary>
    public enum LoadMasterType
    {
        /// <summary>勤怠担当者。</summary>
        AreaUser,
        /// <summary>振込情報。</summary>
        BankAccountInformation,
        /// <summary>部門。</summary>
        Bumon,
        /// <summary>保給。</summary>
        Hokyu,
        /// <summary>会社。</summary>
        Kaisha,
        /// <summary>項目パターン。</summary>
        KoumokuPtn,
        /// <summary>雇用保険。</summary>
        KoyoHoken,
        /// <summary>区分目的。</summary>
        KubunMokuteki,
        /// <summary>給与体系。</summary>
        KyuyoTaikei,
        /// <summary>納付先。</summary>
        Noufu,
        /// <summary>社員。</summary>
        Shain,
        /// <summary>社会保険。</summary>
        ShakaiHoken,
        /// <summary>集約。</summary>
        Shuyaku,
        /// <summary>支給日。</summary>
        Sikyubi,
        /// <summary>通勤費非課税。</summary>
        TsukinhiHikazei,
        /// <summary>役職。</summary>
        Yakushoku,
        /// <summary>郵便番号。</summary>
        Yubin,
        /// <summary>有休付与名称。</summary>
        YukyuFuyoName,
    }
}
