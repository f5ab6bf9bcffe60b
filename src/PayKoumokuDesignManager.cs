/*
 * Decides how pay items are laid out and formatted on reports. IsKoumokuAfterLine compares an item
 * code with the next one to decide whether a separating line follows it. It uses GetKoumokuType,
 * the user-defined checks and three static code lists, and the type checks resolve types from the
 * master lookups according to the mode. GetOutputKoumokuInfo maps an item code and the caller's
 * decimal-place, paid-leave and time-base settings to an OutputKoumokuInfo, truncating or
 * converting the value where the format needs it. The nullable overload reuses it and then
 * restores a null value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.Tools;
using TORMETO.OutputTools;
using TORMETO.Pay.CalcTools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// Holds no instance state. The three code lists at the end are static fields built once, each
    /// plain code paired with its default code from MDShuyaku.GetDefaultShuyakuCode, and they are
    /// only read by the line rules.
    /// </summary>
    public static class PayKoumokuDesignManager
    {
        /// <summary>
        /// 0桁の数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal0 = "ZZZ,ZZ9";
        /// <summary>
        /// 1桁の数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal1 = "ZZZ,ZZ9.9";
        /// <summary>
        /// 2桁の数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal2 = "ZZZ,ZZ9.99";
        /// <summary>
        /// 3桁の数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal3 = "ZZZ,ZZ9.999";
        /// <summary>
        /// 0桁のカンマ無し数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal0WithoutComma = "ZZZZZ9";
        /// <summary>
        /// 1桁のカンマ無し数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal1WithoutComma = "ZZZZZ9.9";
        /// <summary>
        /// 2桁のカンマ無し数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal2WithoutComma = "ZZZZZ9.99";
        /// <summary>
        /// 3桁のカンマ無し数値データ書式を取得。
        /// </summary>
        private const string FormatDecimal3WithoutComma = "ZZZZZ9.999";
        /// <summary>
        /// 時間データ書式を取得。
        /// </summary>
        private const string FormatTime = "{0}:{1,2:D2}";

        /// <summary>
        /// ラインを引く項目かどうかを取得。
        /// </summary>
        /// <param name="currentCode">現在の項目コード。</param>
        /// <param name="nextCode">次の項目のコード。</param>
        /// <param name="koumokuMode">項目モード。</param>
        /// <returns>ラインを引く項目ならtrue。</returns>
        public static bool IsKoumokuAfterLine(string currentCode, string nextCode, KoumokuMode koumokuMode)
        {
            // Returns true when a separating line should follow the current item. The checks run
            // in priority order. First, a type change or a next item in LineCodesTopBottom wins.
            // Then come the current item's fixed lists. Last, within the same type, a change of
            // user-defined kintai (Kyuyo) or gokei (Sashihiki) status between the two items.
            // Example: current DC007 and next DC008 of the same type reach the LineCodesShiharai
            // check and get no line, while a next DC010 gets one through LineCodesTopBottom.
            bool isAfterLine = false;

            // An empty current or next code ends here with false, so every lookup below works on
            // two non-empty codes.
            if (!PreCheck(currentCode, nextCode))
            {
                return false;
            }

            // 項目のタイプ。
            KoumokuType currentKoumokuType = GetKoumokuType(currentCode, koumokuMode);
            KoumokuType nextKoumokuType;
            if (!string.IsNullOrEmpty(nextCode))
            {
                nextKoumokuType = GetKoumokuType(nextCode, koumokuMode);
            }
            else
            {
                nextKoumokuType = currentKoumokuType;
            }

            // ユーザーが設定した総合項目かどうか。
            bool isCurrentUserDefGokeiKoumoku = IsUserDefGokeiKoumoku(currentCode, koumokuMode);
            // The next item's flags are computed the same way, so the branches below can detect a
            // change of status between neighbours.
            bool isNextUserDefGokeiKoumoku = IsUserDefGokeiKoumoku(nextCode, koumokuMode);
            // ユーザーが設定した勤怠項目かどうか。
            bool isCurrentUserDefKintaiKoumoku = IsUserDefKintaiKoumoku(currentCode, koumokuMode);
            bool isNextUserDefKintaiKoumoku = IsUserDefKintaiKoumoku(nextCode, koumokuMode);

            // 常に後ろ線を引く項目かどうかを取得。共通行事用
            bool isCurrentLineFix = LineCodesTopBottom.Contains(currentCode);
            // Membership is an exact string match, which is why the lists hold both each plain
            // code and its default Shuyaku code.
            bool isNextLineFix = LineCodesTopBottom.Contains(nextCode);

            // 常に後ろ線を引く項目かどうかを取得。差引支給行事用。現状の設計で仕様を満たすことが出来ない為、追加した処理
            bool isCurrentLineShiharai = LineCodesShiharai.Contains(currentCode);
            bool isNextLineShiharai = LineCodesShiharai.Contains(nextCode);


            if (string.IsNullOrEmpty(nextCode))
            {
                isAfterLine = false;
            }
            else if (currentKoumokuType != nextKoumokuType || isNextLineFix)
            {
                // A change of item type, or a next item that always takes a line, forces a line
                // ahead of every other rule.
                isAfterLine = true;
            }
            else if (isCurrentLineFix || isCurrentLineShiharai)
            {
                // An item in LineCodesTopBottom always gets a line. An item in LineCodesShiharai
                // gets one only where a run of those codes ends, so consecutive ones stay
                // unbroken.
                if (isCurrentLineFix)
                {
                    isAfterLine = true;
                }
                else if (isCurrentLineShiharai && !isNextLineShiharai)
                {
                    isAfterLine = true;
                }
            }
            else if (currentKoumokuType == KoumokuType.Kyuyo)
            {
                // Within Kyuyo items, a line marks the border between user-defined kintai items
                // and the rest, in either direction.
                if (isCurrentUserDefKintaiKoumoku)
                {
                    if (!isNextUserDefKintaiKoumoku)
                    {
                        isAfterLine = true;
                    }
                }
                else if (!isCurrentUserDefKintaiKoumoku)
                {
                    if (isNextUserDefKintaiKoumoku)
                    {
                        isAfterLine = true;
                    }
                }
            }
            else if (currentKoumokuType == KoumokuType.SashihikiKyuyo ||
                currentKoumokuType == KoumokuType.SashihikiShoyo)
            {
                // Within Sashihiki items, the same border rule applies to user-defined gokei
                // items.
                if (isCurrentUserDefGokeiKoumoku)
                {
                    if (!isNextUserDefGokeiKoumoku)
                    {
                        isAfterLine = true;
                    }
                }
                else if (!isCurrentUserDefGokeiKoumoku)
                {
                    if (isNextUserDefGokeiKoumoku)
                    {
                        isAfterLine = true;
                    }
                }
            }

            // Items of other types that are in neither fixed list keep the initial false.
            return isAfterLine;
        }

        /// <summary>
        /// 事前チェックを実施。
        /// </summary>
        /// <param name="currentCode">項目コード。</param>
        /// <param name="nextCode">次の項目のコード。</param>
        /// <returns>続行するならtrue。中止ならfalse。</returns>
        private static bool PreCheck(string currentCode, string nextCode)
        {
            // Both codes are required; IsKoumokuAfterLine treats a failure here as "no line".
            if (String.IsNullOrEmpty(currentCode) || String.IsNullOrEmpty(nextCode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 共通行事の支給項目タイプを取得。
        /// </summary>
        /// <param name="code">項目コード。</param>
        /// <param name="koumokuMode">項目モード。</param>
        /// <returns>項目タイプ。</returns>
        private static KoumokuType GetKoumokuType(string code, KoumokuMode koumokuMode)
        {
            // Resolves the type in priority order. Codes in KintaiGokeiCodes are checked first and
            // yield SashihikiKyuyo. Generic Hanyo codes then get their own type. After that,
            // KyotsuGyoji mode uses MDKoumoku and every other mode uses MDShuyaku, so the same
            // code can resolve to different types in different modes.
            bool isCheck = false;

            // 返却用項目タイプ
            KoumokuType result = KoumokuType.Kyuyo;

            // 出勤日数、出勤時間、休日出勤日数の合計などは差引項目。
            if (PayKoumokuDesignManager.KintaiGokeiCodes.Contains(code))
            {
                result = KoumokuType.SashihikiKyuyo;
                isCheck = true;
            }
            // 汎用項目に該当する場合
            else if (MDHanyoKoumoku.IsHanyoKyuyoShoyoDataCode(code))
            {
                result = MDHanyoKoumoku.GetKoumokuType(code);
                isCheck = true;
            }
            // 共通行事項目設定画面を開いている場合
            else if (koumokuMode == KoumokuMode.KyotsuGyoji)
            {
                result = MDKoumoku.GetKoumokuType(code);
                isCheck = true;
            }
            // 上記以外の場合
            else
            {
                result = MDShuyaku.GetKoumokuType(code);
                isCheck = true;
            }

            // イレギュラー動作
            if (!isCheck)
                throw new TormetoArgumentException("想定外のコードです。");

            return result;
        }

        /// <summary>
        /// 自由項目 or ユーザー設定支払項目 or ユーザー設定差引項目 が設定された項目かどうかを取得。
        /// </summary>
        /// <param name="code">項目コード。</param>
        /// <param name="koumokuMode">項目モード。</param>
        /// <returns>自由項目 or ユーザー設定支払項目 or ユーザー設定差引項目 が設定された項目ならture。</returns>
        private static bool IsUserDefGokeiKoumoku(string code, KoumokuMode koumokuMode)
        {
            // True only for a SashihikiKyuyo item that the KyuyoGokei group reports as a user
            // code, or for a SashihikiShoyo item that the ShoyoGokei group reports as one. The
            // groups come from MDKoumoku in KyotsuGyoji mode and from MDShuyaku otherwise. The
            // Kyuyo test runs first, and the Shoyo test runs only if it fails.
            bool result = false;
            KoumokuType koumokuType = GetKoumokuType(code, koumokuMode);
            if (koumokuMode == KoumokuMode.KyotsuGyoji)
            {
                result = koumokuType == KoumokuType.SashihikiKyuyo && MDKoumoku.KyuyoGokei.IsUserCode(code);
                if (!result)
                {
                    result = koumokuType == KoumokuType.SashihikiShoyo && MDKoumoku.ShoyoGokei.IsUserCode(code);
                }
            }
            else
            {
                result = koumokuType == KoumokuType.SashihikiKyuyo && MDShuyaku.KyuyoGokei.IsUserCode(code);
                if (!result)
                {
                    result = koumokuType == KoumokuType.SashihikiShoyo && MDShuyaku.ShoyoGokei.IsUserCode(code);
                }
            }
            return result;
        }

        /// <summary>
        /// 自由項目が設定された勤怠項目かどうかを取得。
        /// </summary>
        /// <param name="code">項目コード。</param>
        /// <param name="koumokuMode">項目モード。</param>
        /// <returns>自由項目が設定された勤怠項目ならtrue。</returns>
        private static bool IsUserDefKintaiKoumoku(string code, KoumokuMode koumokuMode)
        {
            // True only for Kyuyo-type items that the KyuyoKintai group reports as a user code.
            // That group comes from MDKoumoku in KyotsuGyoji mode and from MDShuyaku in other
            // modes.
            bool result = false;
            KoumokuType koumokuType = GetKoumokuType(code, koumokuMode);
            if (koumokuMode == KoumokuMode.KyotsuGyoji)
            {
                result = koumokuType == KoumokuType.Kyuyo && MDKoumoku.KyuyoKintai.IsUserCode(code);
            }
            else
            {
                result = koumokuType == KoumokuType.Kyuyo && MDShuyaku.KyuyoKintai.IsUserCode(code);
            }
            return result;
        }

        /// <summary>
        /// 項目の出力情報を取得。
        /// </summary>
        /// <param name="value">元の値。</param>
        /// <param name="code">項目コード。</param>
        /// <param name="koumokuMode">行事項目モード。</param>
        /// <param name="shosuType">行事少数桁設定。</param>
        /// <param name="yukyuMode">有休管理桁数。</param>
        /// <param name="jikanShinsuForValue">時間項目の進数(元の値)。</param>
        /// <param name="jikanShinsuForDataArea">時間項目の進数(帳票出力時)。</param>
        /// <returns>出力項目情報。</returns>
        public static OutputKoumokuInfo GetOutputKoumokuInfo(decimal value, string code, KoumokuMode koumokuMode, ShosuType shosuType, YukyuMode yukyuMode, JikanShinsuMode jikanShinsuForValue, JikanShinsuMode jikanShinsuForDataArea, FractionRoundType? keisanshikiHasuShori = null)
        {
            // 有休データタイプ。
            YukyuDataType yukyuDataType = default(YukyuDataType);

            // 返却用クラスを生成。
            OutputKoumokuInfo result = new OutputKoumokuInfo() { Value = value };

            // 集約項目の場合
            if (koumokuMode == KoumokuMode.Shuyaku)
            {
                // 集約項目コードから同じタイプの項目コードを取得し、帳票出力をそこから実施する。
                code = MDShuyaku.GetSameTypeKoumokuCode(code);
            }

            // 空なら返却
            if (string.IsNullOrEmpty(code))
            {
                // With no code, the caller gets the default text cell still holding the raw value.
                // In Shuyaku mode this also happens when GetSameTypeKoumokuCode returns null or
                // empty.
                return result;
            }

            /////////////////////////////////
            // 項目タイプ.
            KoumokuType koumokuType = (KoumokuType)(-1);
            // データ入力タイプを取得します。
            InputDataType inputDataType = (InputDataType)(-1);

            // 汎用の場合は項目マスタにはないので分岐。
            if (MDHanyoKoumoku.IsHanyoKyuyoShoyoDataCode(code))
            {
                // Generic codes are not in the item master, so only their input type is read.
                // koumokuType keeps the -1 sentinel, which matches none of the type branches below
                // and leaves the choice to the yukyu and input-type checks.
                inputDataType = MDHanyoKoumoku.GetInputDataType(code);
            }
            else
            {
                // 項目タイプを取得します。
                koumokuType = MDKoumoku.GetKoumokuType(code);
                // データ入力タイプを取得します。
                inputDataType = MDKoumoku.GetInputDataType(code);
            }

            /////////////////////////////////
            // 出力情報を取得します。

            // 支給項目合計の場合
            if (koumokuType == KoumokuType.ShikyuKoumokuGokei)
            {
                // Shikyu item totals are written as text with no format.
                result.DataType = DataType.Varchar;
            }
            // 差引項目合計の場合
            else if (koumokuType == KoumokuType.SashihikiKoumokuGokei ||
                koumokuType == KoumokuType.KojoKoumokuGokei)
            {
                // Sashihiki and kojo totals use the two-decimal format with commas.
                result.DataType = DataType.Number;
                result.Format = FormatDecimal2;
            }
            // 中央労金給与計と中央労金賞与計の場合
            else if (koumokuType == KoumokuType.ChuokirokinKyuyoKei ||
                koumokuType == KoumokuType.ChuokirokinShoyoKei)
            {
                // Chuokirokin totals keep two decimals when no rounding mode is given or the mode
                // is Round. Any other rounding mode selects the whole-number format.
                result.DataType = DataType.Number;
                result.Format = keisanshikiHasuShori == null || keisanshikiHasuShori.Value == FractionRoundType.Round ?
                    FormatDecimal2 : FormatDecimal0;
            }
            // 有休管理データに該当する場合
            else if (MDKoumoku.IsYukyuCode(code, ref yukyuDataType))
            {
                // IsYukyuCode also fills yukyuDataType through ref, and the switch below reads it.
                // Yukyu types not listed there keep a Number type with an empty format.
                result.DataType = DataType.Number;

                #region <有休管理データに合わせた桁数の設定>

                // 残日数で使用する場合
                switch (yukyuDataType)
                {
                    case YukyuDataType.CurrentRemain:           // 当日時点の有休残日数
                    case YukyuDataType.CurrentRemainPast:       // 当日時点の有休残日数（過年度）
                    case YukyuDataType.CurrentRemainFuture:     // 当日時点の有休残日数（翌年度）
                    case YukyuDataType.CurrentRemainStock:      // 当日時点の有休残日数（繰越）
                    case YukyuDataType.CurrentRemainFiveDay:    // 当日時点の有休残日数（５日取得）
                    case YukyuDataType.CurrentRemainOnTimeType: // 時季取得型年休の残日数
                    case YukyuDataType.CurrentRemainHalf:       // 当日時点の時間単位年休残日数
                    case YukyuDataType.CurrentRemainHour:       // 当日時点の時間単位年休残時間
                        // Remaining-day values follow the paid-leave precision setting. At two
                        // decimals the value is truncated, so 3.456 is written as 3.45, while at
                        // three decimals it is written unchanged; any other setting throws.
                        switch (yukyuMode)
                        {
                            // 有休管理桁数が「小数第２位」の場合
                            case YukyuMode.ShosuDai2:
                                result.Format = FormatDecimal2WithoutComma;
                                result.Value = (decimal)PayTool.RoundDown((VBCurrency)value, 2); // 端数処理方式「切り捨て」を適用。
                                break;
                            // 有休管理桁数が「小数第３位」の場合
                            case YukyuMode.ShosuDai3:
                                result.Format = FormatDecimal3WithoutComma;
                                break;
                            // 上記以外の場合
                            default:
                                throw new TormetoArgumentException("想定されていない有休管理桁数が指定されました。");
                        }
                        break;
                    case YukyuDataType.StockDays:                               // 繰越日数
                    case YukyuDataType.S6CurrentCarryPrePreviousPeriodDays:     // 前々年度付与日数
                    case YukyuDataType.S6CurrentCarryPreviousPeriodDays:        // 前年度付与日数
                    case YukyuDataType.S6CurrentCarryCurrentPeriodDays:         // 当年度付与日数
                    case YukyuDataType.S6CurrentCarryFuturePeriodDays:          // 翌年度付与日数
                    case YukyuDataType.CarryoverStockDays:                      // 繰越日数
                    case YukyuDataType.PrevStockDays:                           // 前年度使用有休取得日数
                    case YukyuDataType.AfterStockDays:                          // 当年度使用有休取得日数
                    case YukyuDataType.AfterThisDays:                           // 当年度翌年使用有休取得日数

                        // These day counts are written as whole numbers with no comma.
                        result.Format = FormatDecimal0WithoutComma;
                        break;
                }

                #endregion
            }
            // 上記以外の場合
            else
            {
                // Items not caught above are formatted by their input data type; input types not
                // handled here keep the default text cell.
                switch (inputDataType)
                {
                    // 金額項目の場合
                    case InputDataType.Decimal:
                        result.DataType = DataType.Number;

                        // 単位.
                        if ((koumokuType == KoumokuType.ShikyuTanriKyusiTan) ||
                            (koumokuType == KoumokuType.ShikyuTanriRinjisiTan))
                        {
                            // Unit-price items follow the decimal-place setting and truncate the
                            // value to the digits the format shows, e.g. ShosuTent turns 1234.56
                            // into 1234.5. A setting not listed leaves a Number cell with the
                            // default empty format.
                            switch (shosuType)
                            {
                                case ShosuType.ShosuTent:
                                    result.Format = FormatDecimal1WithoutComma;
                                    result.Value = (decimal)PayTool.RoundDown((VBCurrency)value, 1); // 端数処理方式「切り捨て」を適用。
                                    break;
                                case ShosuType.ShosuHyakuth:
                                    result.Format = FormatDecimal2WithoutComma;
                                    result.Value = (decimal)PayTool.RoundDown((VBCurrency)value, 2); // 端数処理方式「切り捨て」を適用。
                                    break;
                                case ShosuType.Three:
                                    result.Format = FormatDecimal3WithoutComma;
                                    result.Value = (decimal)PayTool.RoundDown((VBCurrency)value, 3); // 端数処理方式「切り捨て」を適用。
                                    break;
                                case ShosuType.MaruInt:
                                    result.Format = FormatDecimal0WithoutComma;
                                    result.Value = (decimal)PayTool.RoundDown((VBCurrency)value, 0); // 端数処理方式「切り捨て」を適用。
                                    break;
                            }
                        }
                        // 上記以外の場合
                        else if (code == "EA002" && MDKoumoku.Nendo >= 2013)
                        {
                            // 品級率
                            result.Format = FormatDecimal3WithoutComma;
                        }
                        else if (code == "EA002" || code == "DC011" || code == "HC011")
                        {
                            // These fixed-code checks run in order, so the year-dependent EA002
                            // rule above takes priority over this whole-number rule.
                            result.Format = FormatDecimal0WithoutComma;
                        }
                        else if (code == "EA004")
                        {
                            result.Format = FormatDecimal3WithoutComma;
                        }
                        else
                        {
                            // Any other amount keeps two decimals, shown without comma and without
                            // truncation here.
                            result.Format = FormatDecimal2WithoutComma;
                        }
                        break;
                    // 数値、計算式、変数の場合
                    case InputDataType.Number:
                        result.DataType = DataType.Number;
                        // These items use the whole-number format with commas.
                        result.Format = FormatDecimal0;
                        break;
                    // 時間項目の場合
                    case InputDataType.Time:

                        // 符号付き時刻型の場合
                        if (jikanShinsuForDataArea == JikanShinsuMode.Unit60)
                        {
                            // 時間の場合。
                            result.DataType = DataType.Time;
                            // FormatTime is a .NET composite format that pads the minutes to two
                            // digits, so 7 hours 5 minutes renders as 7:05.
                            result.Format = FormatTime;

                            // DB値をUnit60型に変換.
                            decimal minute = value;
                            // Values stored on the decimal base are first converted to the
                            // sixty-minute base, so normalization always sees one base.
                            if (jikanShinsuForValue == JikanShinsuMode.Unit10)
                            {
                                minute = PayTimeConverter.ConvertToUnit60Value(JikanShinsuMode.Unit10, value);
                            }

                            // Unit60型に正規化.
                            int hh;
                            int mm;
                            // Splits the sixty-minute value into whole hours and minutes, returned
                            // through the out parameters.
                            PayTimeConverter.NormalizeForUnit60DBValue(minute, out hh, out mm);

                            // 負値の場合.
                            if (minute < 0)
                            {
                                // DataTypeを変更.
                                result.DataType = DataType.Varchar;
                                // Negative times are written as text instead of IntTime, built
                                // from the absolute parts. For example, hh -1 and mm -5 give
                                // -1:05.
                                result.Format = string.Empty;
                                // 値をMath().Abs.
                                result.Value = String.Format("-{0}:{1:D2}", Math.Abs(hh), Math.Abs(mm));
                            }
                            else if (214747 < hh)
                            // 時刻型の最大時間を超える場合
                            {
                                // DataTypeを変更.
                                result.DataType = DataType.Varchar;
                                // Hours above 214747 are also written as text instead of IntTime,
                                // e.g. 214748 hours 30 minutes gives 214748:30.
                                result.Format = string.Empty;
                                result.Value = String.Format("{0}:{1:D2}", hh, mm);
                            }
                            else
                            {
                                // OK.
                                result.Value = new IntTime(hh, mm, 0);
                            }
                        }
                        // 10進数時間の場合
                        else if (jikanShinsuForDataArea == JikanShinsuMode.Unit10)
                        {
                            result.DataType = DataType.Number;
                            // Decimal output uses two decimals without comma. A sixty-minute
                            // source value is converted to the decimal base before
                            // ConvertDBValueToTime produces the written number.
                            result.Format = FormatDecimal2WithoutComma;

                            // 時間を10進形式に変換して.
                            decimal time = value;
                            if (jikanShinsuForValue == JikanShinsuMode.Unit60)
                            {
                                time = PayTimeConverter.ConvertToUnit10Value(JikanShinsuMode.Unit60, value);
                            }
                            result.Value = (decimal)PayTimeConverter.ConvertDBValueToTime(time, jikanShinsuForDataArea);
                        }
                        else
                        {
                            // Only the sixty-minute and decimal output bases are supported; any
                            // other setting throws.
                            throw new TormetoException("想定されていない時間進数が指定されました。");
                        }
                        break;
                    case InputDataType.Dayofweek:
                        // Day-of-week items are written as plain text with no format.
                        result.DataType = DataType.Varchar;
                        result.Format = string.Empty;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// 項目の出力情報を取得。
        /// </summary>
        /// <param name="value">元の値。</param>
        /// <param name="code">項目コード。</param>
        /// <param name="koumokuMode">行事項目モード。</param>
        /// <param name="shosuType">行事少数桁設定。</param>
        /// <param name="yukyuMode">有休管理桁数。</param>
        /// <param name="jikanShinsuForValue">時間項目の進数(元の値)。</param>
        /// <param name="jikanShinsuForDataArea">時間項目の進数(帳票出力時)。</param>
        /// <returns>出力項目情報。</returns>
        public static OutputKoumokuInfo GetOutputKoumokuInfo(decimal? value, string code, KoumokuMode koumokuMode, ShosuType shosuType, YukyuMode yukyuMode, JikanShinsuMode jikanShinsuForValue, JikanShinsuMode jikanShinsuForDataArea, FractionRoundType? keisanshikiHasuShori = null)
        {
            // 返却用クラスを生成。
            OutputKoumokuInfo result = GetOutputKoumokuInfo(value ?? 0, code, koumokuMode, shosuType, yukyuMode, jikanShinsuForValue, jikanShinsuForDataArea, keisanshikiHasuShori);
            // The decimal overload picks type and format as if the value were 0. A null value is
            // then restored, so the cell keeps that layout but holds no value.
            if (value == null)
            {
                result.Value = null;
            }
            return result;
        }

        #region <定数>

        /// <summary>
        /// 常に後ろ線を引く項目
        /// </summary>
        private static List<string> LineCodesTopBottom = new List<string> {
            "DA004",
            "DA005",
            "DA006",
            "DC010",
            "DC006",

            MDShuyaku.GetDefaultShuyakuCode("DA004"),
            MDShuyaku.GetDefaultShuyakuCode("DA005"),
            MDShuyaku.GetDefaultShuyakuCode("DA006"),
            MDShuyaku.GetDefaultShuyakuCode("DC010"),
            MDShuyaku.GetDefaultShuyakuCode("DC006"),

            "HA004",
            "HA005",
            "HA006",
            "HC010",
            "HC006",

            MDShuyaku.GetDefaultShuyakuCode("HA004"),
            MDShuyaku.GetDefaultShuyakuCode("HA005"),
            MDShuyaku.GetDefaultShuyakuCode("HA006"),
            MDShuyaku.GetDefaultShuyakuCode("HC010"),
            MDShuyaku.GetDefaultShuyakuCode("HC006")
        };

        /// <summary>
        /// 常に後ろ線を引く項目 差引支給行事用
        /// </summary>
        private static List<string> LineCodesShiharai = new List<string>
        {
            "DC007",
            "DC008",
            "DC009",

            MDShuyaku.GetDefaultShuyakuCode("DC007"),
            MDShuyaku.GetDefaultShuyakuCode("DC008"),
            MDShuyaku.GetDefaultShuyakuCode("DC009"),

            "HC007",
            "HC008",
            "HC009",

            MDShuyaku.GetDefaultShuyakuCode("HC007"),
            MDShuyaku.GetDefaultShuyakuCode("HC008"),
            MDShuyaku.GetDefaultShuyakuCode("HC009"),
        };

        /// <summary>
        /// 勤怠項目で合計項目設定の項目かどうかを判別する値。
        /// </summary>
        private static List<string> KintaiGokeiCodes = new List<string>
        {
            "AA040",
            "ZAA040",
            "AA041",
            "ZAA041",
        };

        #endregion
    }
}
