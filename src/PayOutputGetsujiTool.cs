/*
 * Turns stored decimal item values into display strings for monthly output.
 * GetKeisanshikiOutputString shows formula results as hours and minutes when IsTimeDisplay finds a
 * time item in 60-based mode, and with four decimals otherwise. GetOutputString first hands codes
 * accepted by MDKoumoku.IsYukyuCode to BEYukyu. It then formats by input data type, read from
 * MDKoumoku when isTaikeiKoumoku is true and from MDHanyoKoumoku otherwise, with a few codes
 * handled one by one.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.Tools;
using TORMETO.Pay.CalcTools;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 月次出力処理 社員別画面および明細データ出力などで使用する、
	/// 項目の値整形ロジックをまとめる
	/// </summary>
	public static class PayOutputGetsujiTool
	{
        /// <summary>
        /// 計算式の結果出力文字列を取得。時間項目を60進数で表示する設定のときは時分表示にする。
        /// </summary>
        /// <param name="code"></param>
        /// <param name="value"></param>
        /// <param name="jikanShinsuMode"></param>
        /// <returns></returns>
        public static string GetKeisanshikiOutputString(string code, decimal value, JikanShinsuMode jikanShinsuMode)
        {
            if (IsTimeDisplay(code, jikanShinsuMode))
            {
                return GetUnit60KeisanshikiOutputString(value);
            }
            else
            {
                // N4 always shows four decimals with group separators, so 1234.5 becomes
                // 1,234.5000 in a culture that groups with commas.
                return String.Format("{0:N4}", value);
            }
        }

        /// <summary>
        /// 時間設定で表示するかどうか
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jikanShinsuMode"></param>
        /// <returns></returns>
        private static bool IsTimeDisplay(string code, JikanShinsuMode jikanShinsuMode)
        {
            // Any mode other than Unit60 or Unit10 throws, whatever the code.
            switch (jikanShinsuMode)
            {
                case JikanShinsuMode.Unit60: // 60進数
                    // 計算式対象項目テーブルから時間項目を調べる
                    KeisanshikiTargetInputDataType target = MDKeisanshikiTargetKoumoku.GetKeisanshikiTargetInputDataType(code);
                    // Only targets of type Time or MinuteTime count as time items; every other
                    // target is shown as a decimal.
                    if (target == KeisanshikiTargetInputDataType.Time ||
                        target == KeisanshikiTargetInputDataType.MinuteTime) return true;
                    return false;

                case JikanShinsuMode.Unit10: // 小数表示
                    return false;
                default:
                    throw new TormetoArgumentException("想定外の時間進数設定が指定されました。");
            }
        }

        /// <summary>
        /// 計算式を時分表示にする
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string GetUnit60KeisanshikiOutputString(decimal value)
        {
            int plusHours;
            int plusMinutes;
            PayTimeConverter.NormalizeForUnit60DBValue(value, out plusHours, out plusMinutes);

            // The sign comes from value, not from the split parts. The parts are made positive
            // before formatting so that a negative value shows a single leading minus.
            if (0 <= value)
            {
                // Hours are right-aligned in three characters and minutes in two, padded with
                // spaces, so 5 and 7 give "  5: 7". More than three hour digits widen the field.
                return String.Format(@"{0,3}:{1,2}", plusHours, plusMinutes); // 0埋めしない
            }
            else
            {
                plusHours = Math.Abs(plusHours);
                plusMinutes = Math.Abs(plusMinutes);
                return String.Format(@"-{0,3}:{1,2}", plusHours, plusMinutes); // 0埋めしない
            }
        }

        /// <summary>
        /// 出力文字列返却
        /// </summary>
        /// <param name="code"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetOutputString(string code, decimal value, bool isTaikeiKoumoku, ShosuType shosuType, JikanShinsuMode jikanShinsuMode, YukyuMode yukyuMode)
        {
            InputDataType inputDataType = isTaikeiKoumoku ? MDKoumoku.GetInputDataType(code) : MDHanyoKoumoku.GetInputDataType(code);
            YukyuDataType yukyuDataType = default(YukyuDataType);
            // This check uses MDKoumoku even when isTaikeiKoumoku is false, and it takes priority
            // over every input data type.
            if (MDKoumoku.IsYukyuCode(code, ref yukyuDataType))
            {
                return BEYukyu.GetDisplayValue(yukyuDataType, value, yukyuMode);
            }

            switch (inputDataType)
            {
                case InputDataType.Number:
                    // Values looked up through MDHanyoKoumoku skip the item-kind lookup and always
                    // show as a grouped whole number.
                    if (!isTaikeiKoumoku) return String.Format("{0:N0}", value);

                    KoumokuType koumokuType = MDKoumoku.GetKoumokuType(code);
                    // These four item kinds show two decimals; every other Number item shows as a
                    // grouped whole number.
                    if (koumokuType == KoumokuType.BukaBikoNumber ||
                        koumokuType == KoumokuType.SoushinKensu ||
                        koumokuType == KoumokuType.GokeiKensu1 ||
                        koumokuType == KoumokuType.GokeiKensu2)
                    {
                        return String.Format("{0:N2}", value);
                    }
                    else
                    {
                        return String.Format("{0:N0}", value); // 通常数値
                    }
                case InputDataType.Decimal:
                    if (!isTaikeiKoumoku) return String.Format("{0:f2}", value);

                    // SanteiKi and Heikin items follow shosuType. After them, the EA002 rule for
                    // Nendo 2013 or later is tested before the general EA002 rule, and that order
                    // decides between three decimals and none.
                    KoumokuType koumokuType1 = MDKoumoku.GetKoumokuType(code);
                    if (koumokuType1 == KoumokuType.SanteiKi ||
                        koumokuType1 == KoumokuType.Heikin)
                    {
                        // ShosuTent, ShosuHyakuth, Three and MaruInt give 1, 2, 3 and 0 decimals.
                        // Each value is passed through PayTool.RoundDown at that digit count
                        // before formatting, and any other setting throws.
                        switch (shosuType)
                        {
                            case ShosuType.ShosuTent:
                                return String.Format("{0:f1}", (decimal)PayTool.RoundDown((VBCurrency)value, 1));
                            case ShosuType.ShosuHyakuth:
                                return String.Format("{0:f2}", (decimal)PayTool.RoundDown((VBCurrency)value, 2));
                            case ShosuType.Three:
                                return String.Format("{0:f3}", (decimal)PayTool.RoundDown((VBCurrency)value, 3));
                            case ShosuType.MaruInt:
                                return String.Format("{0:f0}", (decimal)PayTool.RoundDown((VBCurrency)value, 0));
                            default:
                                throw new TormetoArgumentException("想定外の小数桁数が指定されました。");
                        }
                    }
                    else if (code == "EA002" && MDKoumoku.Nendo >= 2013)
                    {
                        // 2013年からは小数点以下3桁で表示する
                        return String.Format("{0:f3}", value);
                    }
                    else if  (code == "EA002"  ||
                         code == "DC011"   ||
                         code == "HC011" )
                    {
                        // 小数点以下は表示しない
                        return String.Format("{0:f0}", value);
                    }
                    else if (code == "EA004")
                    {
                        // 小数点以下3桁で表示する
                        return String.Format("{0:f3}", value);
                    }
                    else
                    {
                        // 金額と同じく小数点第3位を四捨五入として表示する
                        return String.Format("{0:f2}", value);
                    }
                case InputDataType.Time:
                    // In 60-based mode minutes are zero-padded to two digits and hours are not
                    // padded, unlike the space-padded formula format, so 5 and 7 give 5:07.
                    if (jikanShinsuMode == JikanShinsuMode.Unit60)
                    {
                        int hours;
                        int minutes;
                        PayTimeConverter.NormalizeForUnit60DBValue(value, out hours, out minutes);
						
                        // DB値、つまり分をもとに、正規化
                        return string.Format("{0}:{1:D2}", hours, minutes);
                    }
                    else
                    {
                        // Other modes convert the stored value with ConvertDBValueToTime and show
                        // it with two decimals.
                        decimal result = (decimal)PayTimeConverter.ConvertDBValueToTime(value, jikanShinsuMode); // 実数に直す時刻コンバータ
                        return String.Format("{0:f2}", result);
                    }
                        
                case InputDataType.ComboBox:
                    // 6ヶ月を超えて勤務しているか(0以外:超える 0:以下)
                    if (code == "HC018")
                    {
                        // For HC018, any nonzero value, negatives included, gives the
                        // over-six-months text.
                        if (value != 0) 
                        {
                            return "6ヶ月を超える";
                        }
                        else
                        {
                            return "6ヶ月以下";
                        }
                    }

                    // Other combo box codes show the raw number with no decimals.
                    return String.Format("{0:f0}", value);

                default:
                    // Input data types without a case here throw.
                    throw new TormetoArgumentException("想定外の入力形式が指定されました。");
            }
        }
	}
}
