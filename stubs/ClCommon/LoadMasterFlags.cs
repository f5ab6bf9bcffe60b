// Stand-in for the master-load enums of TORMETO.Pay.ClCommon (the Pay client's common library): which masters a
// screen loads, and the range of a load. One spelling per meaning (PROJECT.md rule 3).
using System;

namespace TORMETO.Pay.ClCommon
{
    /// <summary>読み込むマスター。</summary>
    [Flags]
    public enum LoadMasterFlags
    {
        None = 0,
        Kaisha = 1 << 0,
        AreaUser = 1 << 1,
        BankAccount = 1 << 2,
        BankInformation = 1 << 3,
        Bumon = 1 << 4,
        Hokyu = 1 << 5,
        KoumokuPtn = 1 << 6,
        KoyoHoken = 1 << 7,
        KubunMokuteki = 1 << 8,
        KyuyoTaikei = 1 << 9,
        Noufu = 1 << 10,
        ShainInformation = 1 << 11,
        ShakaiHoken = 1 << 12,
        Shuyaku = 1 << 13,
        Sikyubi = 1 << 14,
        TsukinhiHikazei = 1 << 15,
        Yakushoku = 1 << 16,
        Yubin = 1 << 17,
        YukyuFuyoName = 1 << 18,
        /// <summary>社員と、社員が参照する共通のマスター。</summary>
        ShainKyotsuMasters = ShainInformation | Bumon | KyuyoTaikei | Sikyubi | Yakushoku | KoyoHoken | ShakaiHoken,
    }

    /// <summary>マスターの取得範囲。</summary>
    public enum LoadMasterState
    {
        /// <summary>画面の標準の範囲。</summary>
        Standard,
        /// <summary>マスターの同期（再読み込み）。</summary>
        Sync,
        /// <summary>メイン画面の起動時の読み込み。</summary>
        MainFormLoad,
    }
}
