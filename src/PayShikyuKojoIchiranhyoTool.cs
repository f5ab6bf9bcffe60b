/*
 * Builds the column definitions and row names of a report from pay-system master data.
 * CreateOutputKoumokuList maps each cell of an item pattern to an OutputKoumoku, looking items up
 * by summary code or by item code depending on the pattern's mode. GetKoumokuDataTypeAndFormat
 * then chooses each column's data type and format mask from the item kind, the paid-leave settings
 * and the time base. CreateShuyakuNames produces row names for the same cells, matching index for
 * index. Salary data cells that no master item covers are built by CreateShiharaiUchiwakeKoumoku,
 * with names spaced by ToEqualSpacing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.OutputTools;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 給与システムで利用するツールメソッドを提供します。
    /// </summary>
    public static class PayShikyuKojoIchiranhyoTool
    {
        /// <summary>
        /// The masks differ by the number of digits after the point (0 to 3) and by whether they
        /// carry the grouping comma.
        /// </summary>
        private const string FormatDecimal0 = "ZZZ,ZZ9";
        private const string FormatDecimal1 = "ZZZ,ZZ9.9";
        private const string FormatDecimal2 = "ZZZ,ZZ9.99";
        private const string FormatDecimal3 = "ZZZ,ZZ9.999";
        private const string FormatDecimal0WithoutComma = "ZZZZZ9";
        private const string FormatDecimal1WithoutComma = "ZZZZZ9.9";
        private const string FormatDecimal2WithoutComma = "ZZZZZ9.99";
        private const string FormatDecimal3WithoutComma = "ZZZZZ9.999";
        /// <summary>
        /// FormatTime is a composite format: argument 1 is right-aligned in width 2 and zero-padded
        /// by D2, so arguments 7 and 5 give 7:05.
        /// </summary>
        private const string FormatTime = "{0}:{1,2:D2}";

        /// <summary>
        /// 指定した文字列を等間隔にします。
        /// </summary>
        public static string ToEqualSpacing(string name)
        {
            // The pieces from StringTool.SplitByLength(name, 2) are joined with the first and last
            // piece as they are and each inner piece wrapped in spaces. Pieces ab, cd, ef give "ab
            // cd ef", while four pieces a, b, c, d give "a b  c d", with two spaces between the
            // inner pieces. A single piece is returned alone, and no pieces give an empty string.
            string equalSpacingString = string.Empty;
            string[] stringList = StringTool.SplitByLength(name, 2);
            for (int i = 0; i < stringList.Length; i++)
            {
                if (i == 0 || i == stringList.Length - 1)
                {
                    equalSpacingString += stringList[i];
                }
                else
                {
                    equalSpacingString += " " + stringList[i] + " ";
                }
            }

            return equalSpacingString;
        }

        /// <summary>
        /// 階層番号が指定された階層の部門を抽出します。
        /// </summary>
        /// <param name="bumonDic">部門リスト(ディクショナリ)</param>
        /// <param name="bumonLevel">階層番号</param>
        /// <param name="bumonId">部門ID</param>
        public static BEBumon GetKaisoShiteiBumon(Dictionary<int, BEBumon> bumonDic, int bumonLevel, int bumonId)
        {
            // Walks up from bumonId through ParentId until it reaches the department whose Level
            // equals bumonLevel. It returns null when an ID is not in the dictionary, or when the
            // department or its parent has a Level smaller than bumonLevel. Example: a level-3
            // department asked for level 1 recurses to its level-2 parent, which then returns its
            // own level-1 parent.
            BEBumon shiteiBumon;
            if (bumonDic.TryGetValue(bumonId, out shiteiBumon) == false)
            {
                return null;
            }
            if (shiteiBumon.Level < bumonLevel)
            {
                return null;
            }
            if (shiteiBumon.Level == bumonLevel)
            {
                return shiteiBumon;
            }

            var parentBumon = default(BEBumon);
            if ((bumonDic.TryGetValue(shiteiBumon.ParentId, out parentBumon) == false) ||
                (parentBumon.Level < bumonLevel))
            {
                return null;
            }
            return GetKaisoShiteiBumon(bumonDic, bumonLevel, shiteiBumon.ParentId);
        }

        /// <summary>
        /// 出力荷項目一覧を作成します。
        /// </summary>
        /// <param name="kyuyoTaikei">給与体系マスタ</param>
        /// <param name="koumokuPtn">項目パターンマスタ</param>
        /// <param name="yukyuMode">有休管理モード</param>
        /// <param name="jikanShinsuMode">時間進数モード</param>
        /// <param name="isPrintName">帳票印刷用名称を使用するか</param>
        public static List<OutputKoumoku> CreateOutputKoumokuList(
            BEKyuyoTaikei kyuyoTaikei,
            BEKoumokuPtn koumokuPtn,
            YukyuMode yukyuMode,
            JikanShinsuMode jikanShinsuMode,
            bool isPrintName)
        {
            var result = new List<OutputKoumoku>();

            var koumokuDic = new Dictionary<string, BEKoumoku>();
            // Maps each formula code to its rounding kind. ToDictionary throws if two formulas
            // share a code, and with no formulas the map is empty.
            var keisanshikiHasuShoriDic = kyuyoTaikei.Keisanshikis != null
                ? kyuyoTaikei.Keisanshikis.ToDictionary(keisanshiki => keisanshiki.Code, keisanshiki => keisanshiki.HasuShori)
                : new Dictionary<string, FractionRoundType>();

            //集計用コードに対して項目情報のディクショナリ(koumokuDic)を作成する
            if (koumokuPtn.KoseiKoumoku == KoumokuMode.Shuyaku)
            {
                // In summary mode the cells hold summary codes, so items are keyed by ShuyakuCode.
                // The first item seen for a code wins, and items without a summary code are
                // skipped. Items whose Code is salary data are left out, so those cells fall to
                // the CreateShiharaiUchiwakeKoumoku branch below.
                kyuyoTaikei.TaikeiKoumoku.Koumokus.ForEach(koumoku =>
                {
                    if (string.IsNullOrEmpty(koumoku.ShuyakuCode) == true ||
                        koumokuDic.ContainsKey(koumoku.ShuyakuCode) == true)
                    {
                        return;
                    }

                    //集計月給与（総合/福祉）、集計月給与過去分（総合/福祉）は使用できないので除外する
                    if (MDGetsujiShikyuKojoIchiranhyoKoumoku.IsKyuShoyoDataKoumoku(koumoku.Code) == false)
                    {
                        koumokuDic.Add(koumoku.ShuyakuCode, koumoku);
                    }
                });
            }
            else if (koumokuPtn.KoseiKoumoku == KoumokuMode.KyotsuGyoji)
            {
                // In this mode the cells hold item codes, and ToDictionary throws on a duplicate
                // code. For any other mode the dictionary stays empty, so only salary data cells
                // receive data.
                koumokuDic = kyuyoTaikei.TaikeiKoumoku.Koumokus.ToDictionary(koumoku => koumoku.Code);
            }

            //セルリストの項目コードに対して項目情報を割り当てる
            koumokuPtn.KoumokuPtnCellList.ForEach(ptnCell =>
            {
                // Every cell adds exactly one entry, even when nothing matches, so the result
                // lines up index for index with KoumokuPtnCellList and with the names from
                // CreateShuyakuNames. An unmatched entry keeps its constructor defaults.
                var outputKoumoku = new OutputKoumoku();

                // Copies the item's fields and derives DataType and Format. With isPrintName set,
                // PrintName is used instead of Name.
                Action<BEKoumoku, FractionRoundType?> setData = (item, keisanshikiHasuShori) =>
                {
                    outputKoumoku.Code = item.Code;
                    outputKoumoku.Name = isPrintName == true ? item.PrintName : item.Name;
                    outputKoumoku.ShosuType = item.ShosuType;
                    outputKoumoku.ShiyoMishiyoType = item.ShiyoMishiyoType;
                    outputKoumoku.KeisanshikiHasuShori = keisanshikiHasuShori;

                    var dataType = DataType.Varchar;
                    var format = string.Empty;
                    GetKoumokuDataTypeAndFormat(item.Code, item.ShosuType, yukyuMode, jikanShinsuMode, out dataType, out format, keisanshikiHasuShori);
                    outputKoumoku.DataType = dataType;
                    outputKoumoku.Format = format;
                };

                var kyuyoTaikeiKoumoku = default(BEKoumoku);
                if (koumokuDic.TryGetValue(ptnCell.KoumokuCode, out kyuyoTaikeiKoumoku) == true)
                {
                    var hasuShori = default(FractionRoundType);
                    // The rounding kind is looked up by the item's Code, not by the cell code.
                    // Items that are not formula results get null, which for computed base items
                    // selects the two-decimal mask.
                    if (keisanshikiHasuShoriDic.TryGetValue(kyuyoTaikeiKoumoku.Code, out hasuShori) == true)
                    {
                        setData(kyuyoTaikeiKoumoku, hasuShori);
                    }
                    else
                    {
                        setData(kyuyoTaikeiKoumoku, null);
                    }
                }
                else if (MDGetsujiShikyuKojoIchiranhyoKoumoku.IsKyuShoyoDataKoumoku(ptnCell.KoumokuCode) == true)
                {
                    //給与情報の場合は親項目の集計対象選択によって使用する項目名称が変わるので、
                    //項目コード、集計コード、項目名称を独自に設定する
                    kyuyoTaikeiKoumoku = CreateShiharaiUchiwakeKoumoku(ptnCell.KoumokuCode,
                        koumokuPtn.KoseiKoumoku == KoumokuMode.Shuyaku);
                    // The synthesized item has no formula, so no rounding kind is passed.
                    setData(kyuyoTaikeiKoumoku, null);
                }

                result.Add(outputKoumoku);
            });

            return result;
        }

        /// <summary>
        /// 集計月給与、集計月給与過去分の検索条件の支払内訳に表示する項目を作成します。
        /// </summary>
        /// <param name="code">項目コード</param>
        /// <param name="isShuyaku">集計対象の親項目が集計データかどうか</param>
        private static BEKoumoku CreateShiharaiUchiwakeKoumoku(string code, bool isShuyaku)
        {
            // In summary mode the code is a summary code: Code drops its first character and
            // ShuyakuCode keeps the whole code. Otherwise Code is kept as given and ShuyakuCode
            // gets a Z prefix. For code ABC, summary mode gives Code BC and ShuyakuCode ABC, and
            // the other mode gives Code ABC and ShuyakuCode ZABC.
            var koumoku = new BEKoumoku()
            {
                Code = isShuyaku ? code.Substring(1) : code,
                Name = MDGetsujiShikyuKojoIchiranhyoKoumoku.GetGetsujiShikyuKojoIchiranhyoKoumokuName(code),
                PrintName = CreateShiharaiUchiwakeName(code, true),
                ShuyakuCode = isShuyaku ? code : "Z" + code,
                ShiyoMishiyoType = BusinessEntity.Master.ShiyoMishiyoType.Shiyo,
                ShutsuryokuType = BusinessEntity.Master.ShutsuryokuType.Touroku,
            };

            return koumoku;
        }

        /// <summary>
        /// 集計月給与、集計月給与過去分の検索条件の支払内訳に表示する文字列を作成します。
        /// </summary>
        /// <param name="code">項目コード</param>
        /// <param name="isPrintName">帳票印刷用名称を使用するか</param>
        private static string CreateShiharaiUchiwakeName(string code, bool isPrintName)
        {
            // The name comes from the master by code. Only the print form is passed through
            // ToEqualSpacing.
            string name = MDGetsujiShikyuKojoIchiranhyoKoumoku.GetGetsujiShikyuKojoIchiranhyoKoumokuName(code);
            if (isPrintName == false)
            {
                return name;
            }

            return ToEqualSpacing(name);
        }


        /// <summary>
        /// 出力ごとに行項目名を作成します。
        /// </summary>
        /// <param name="ptnCells">項目パターンマスタのセルリスト</param>
        /// <param name="shuyakuList">集約マスタのリスト</param>
        /// <param name="isPrintName">帳票印刷用名称を使用するか</param>
        public static List<string> CreateShuyakuNames(List<BEKoumokuPtnCell> ptnCells, List<BEShuyaku> shuyakuList, bool isPrintName)
        {
            //出力荷項目一覧作成のため
            //行名リストとセルリストの各項目インデックスが等しくなる実装で、行名をマッチング作成する

            var result = new List<string>();
            // Null entries, empty codes and repeated codes are skipped, so the first summary seen
            // for each code is kept.
            var shuyakuDictionary = new Dictionary<string, BEShuyaku>();

            shuyakuList.ForEach(koumoku =>
            {
                if (koumoku == null || string.IsNullOrEmpty(koumoku.Code) == true ||
                    shuyakuDictionary.ContainsKey(koumoku.Code) == true)
                {
                    return;
                }

                shuyakuDictionary.Add(koumoku.Code, koumoku);
            });

            // Each cell adds exactly one name, which keeps the names aligned by index with the
            // entries of CreateOutputKoumokuList.
            ptnCells.ForEach(ptnCell =>
            {
                //集計月給与（総合/福祉）、集計月給与過去分（総合/福祉）は、
                //支払内訳の名称を行名リストに追加する
                if (MDGetsujiShikyuKojoIchiranhyoKoumoku.IsKyuShoyoDataKoumoku(ptnCell.KoumokuCode) == true)
                {
                    result.Add(CreateShiharaiUchiwakeName(ptnCell.KoumokuCode, isPrintName));
                    return;
                }

                var shuyaku = default(BEShuyaku);
                if (shuyakuDictionary.TryGetValue(ptnCell.KoumokuCode, out shuyaku) == false)
                {
                    // An empty name keeps the index alignment for a cell with no matching summary.
                    result.Add(string.Empty);
                    return;
                }

                if (isPrintName == true)
                {
                    // Print mode uses LongName; otherwise Name is used.
                    result.Add(shuyaku.LongName);
                }
                else
                {
                    result.Add(shuyaku.Name);
                }
            });

            return result;
        }

        #region private メソッド
        /// <summary>
        /// 項目情報からデータ型と書式を取得します。
        /// </summary>
        /// <param name="code">項目コード</param>
        /// <param name="shosuType">処理特性(異常月などに使用)</param>
        /// <param name="yukyuMode">有休管理モード</param>
        /// <param name="jikanShinsuMode">時間進数モード</param>
        /// <param name="dataType">データ型</param>
        /// <param name="format">書式</param>
        /// <param name="keisanshikiHasuShori">端数処理の種類(計算式の結果の場合のみ使用する)</param>
        private static void GetKoumokuDataTypeAndFormat(string code,
            ShosuType shosuType,
            YukyuMode yukyuMode,
            JikanShinsuMode jikanShinsuMode,
            out DataType dataType,
            out string format,
            FractionRoundType? keisanshikiHasuShori)
        {
            // These defaults mean the column is not output: Varchar with no format. An empty code
            // returns them unchanged.
            dataType = DataType.Varchar;
            format = string.Empty;

            if (string.IsNullOrEmpty(code) == true)
            {
                return;
            }

            //項目マスタから項目種別、入力区分を取得する
            var muKoumokuType = KoumokuType.INVALID;
            var inputDataType = InputDataType.INVALID;
            // General-purpose data codes take only their input type, from MDHanyoKoumoku. Their
            // muKoumokuType stays INVALID, so the item-kind checks below never match them.
            if (MDHanyoKoumoku.IsHanyoKyuyoShoyoDataCode(code) == true)
            {
                inputDataType = MDHanyoKoumoku.GetInputDataType(code);
            }
            else
            {
                muKoumokuType = MDKoumoku.GetKoumokuType(code);
                inputDataType = MDKoumoku.GetInputDataType(code);
            }

            // The checks run in order and the first match returns: formula items, then tax totals,
            // then computed bases, then paid-leave codes, and last the input type. A formula item
            // is output as Varchar with no format.
            if (muKoumokuType == KoumokuType.Keisanshiki)
            {
                dataType = DataType.Varchar;
                return;
            }

            if (muKoumokuType == KoumokuType.Kazeikei || muKoumokuType == KoumokuType.Hizeikeigai)
            {
                dataType = DataType.Number;
                format = FormatDecimal2;
                return;
            }

            if (muKoumokuType == KoumokuType.KeisanKazeiBase ||
                muKoumokuType == KoumokuType.KeisanHizeibaseKeigai)
            {
                dataType = DataType.Number;
                // Round, or no rounding information at all, gives two decimals. Any other rounding
                // kind gives the integer mask.
                format = keisanshikiHasuShori == null || keisanshikiHasuShori == FractionRoundType.Round ?  FormatDecimal2 : FormatDecimal0;
                return;
            }

            //有給残日数/有給残時間/有給使用日数/積立有休残日数/積立有休残時間/積立有休使用日数など
            var yukyuDataType = YukyuDataType.SenpuYukyu;

            // IsYukyuCode sets yukyuDataType by ref when the code is a paid-leave code; SenpuYukyu
            // is only the starting value.
            if (MDKoumoku.IsYukyuCode(code, ref yukyuDataType) == true)
            {
                dataType = DataType.Number;

                switch (yukyuDataType)
                {
                    //日数系項目
                    case YukyuDataType.SenpuYukyu:
                    case YukyuDataType.SenpuYukyuBeforeShuwari:
                    case YukyuDataType.SenpuYukyuAfterShuwari:
                    case YukyuDataType.SenpuYukyuShikyubi:
                    case YukyuDataType.TsukitateYukyu:
                    case YukyuDataType.TsukitateYukyuShikyubi:
                    case YukyuDataType.TsukitateYukyuBeforeShuwari:
                    case YukyuDataType.TsukitateYukyuAfterShuwari:
                        // Day counts follow the leave-management digits: ShosuDai2 gives two
                        // decimals and ShosuDai3 gives three. Any other mode throws
                        // TormetoArgumentException.
                        if (yukyuMode == YukyuMode.ShosuDai2)
                        {
                            format = FormatDecimal2WithoutComma;
                        }
                        else if (yukyuMode == YukyuMode.ShosuDai3)
                        {
                            format = FormatDecimal3WithoutComma;
                        }
                        else
                        {
                            throw new TORMETO.BaseFramework.TormetoArgumentException("想定されていない有休管理桁数が指定されました。");
                        }

                        break;
                    //時間系項目
                    case YukyuDataType.SenpuYukyuBeforeShuYojunbi:
                    case YukyuDataType.SenpuYukyuJikan:
                    case YukyuDataType.SenpuYukyuBeforeShuwariJikan:
                    case YukyuDataType.SenpuYukyuShikyubiJikan:
                    case YukyuDataType.SenpuYukyuAfterShuwariJikan:
                    case YukyuDataType.TsukitateYukyuJikan:
                    case YukyuDataType.TsukitateYukyuShikyubiJikan:
                    case YukyuDataType.TsukitateYukyuBeforeShuwariJikan:
                    case YukyuDataType.TsukitateYukyuAfterShuwariJikan:
                        // Hour counts print as integers without a comma.
                        format = FormatDecimal0WithoutComma;
                        break;
                    // Other paid-leave kinds are output as Number with an empty format.
                    default:
                        break;
                }

                return;
            }

            switch (inputDataType)
            {
                // For Decimal input, EA002 is tested with the Nendo condition first. It therefore
                // gets the integer mask only when MDKoumoku.Nendo is below 2013.
                case InputDataType.Decimal:
                    dataType = DataType.Number;

                    // Items of these two kinds follow their own decimal setting of 0 to 3 places.
                    // Any other ShosuType leaves the format empty.
                    if (muKoumokuType == KoumokuType.ShikyuHeijitsu || muKoumokuType == KoumokuType.ShikyuKuraidashi)
                    {
                        switch (shosuType)
                        {
                            case ShosuType.ShosuTent:
                                format = FormatDecimal1WithoutComma;
                                break;
                            case ShosuType.ShosuHyakuth:
                                format = FormatDecimal2WithoutComma;
                                break;
                            case ShosuType.Three:
                                format = FormatDecimal3WithoutComma;
                                break;
                            case ShosuType.MaruInt:
                                format = FormatDecimal0WithoutComma;
                                break;
                        }
                    }
                    else if (code == "EA002" && MDKoumoku.Nendo >= 2013)
                    {
                        //有給合計項目(EA002)は3桁固定で出力する
                        format = FormatDecimal3WithoutComma;
                    }
                    else if (code == "EA002" || code == "DC011" || code == "HC011")
                    {
                        //(EA002)有給合計, (DC011)給与欠勤合計, (HC011)役員欠勤合計は、日数平均使用日数を格納している項目のため、小数点以下は切り捨てて出力
                        format = FormatDecimal0WithoutComma;
                    }
                    else if (code == "EA004")
                    {
                        //(EA004)有給合計（月初付与前）は、小数点3桁
                        format = FormatDecimal3WithoutComma;
                    }
                    else
                    {
                        // Every other decimal item prints with two decimal places and no comma.
                        format = FormatDecimal2WithoutComma;
                    }

                    break;
                case InputDataType.Number:
                    dataType = DataType.Number;
                    // Whole numbers use the integer mask with the grouping comma.
                    format = FormatDecimal0;
                    break;
                case InputDataType.Time:
                    // Unit60 gives a Time column with FormatTime, and Unit10 gives a two-decimal
                    // Number. Any other base throws TormetoException, not the
                    // TormetoArgumentException thrown in the paid-leave branch.
                    if (jikanShinsuMode == JikanShinsuMode.Unit60)
                    {
                        //「時：分」表記
                        dataType = DataType.Time;
                        format = FormatTime;
                    }
                    else if (jikanShinsuMode == JikanShinsuMode.Unit10)
                    {
                        //小数点第2位の少数2桁数値
                        dataType = DataType.Number;
                        format = FormatDecimal2WithoutComma;
                    }
                    else
                    {
                        throw new TORMETO.BaseFramework.TormetoException("想定されていない時間進数が指定されました。");
                    }
                    break;
                default:
                    //出力しない項目(DataType.Varchar)を返す
                    dataType = DataType.Varchar;
                    format = string.Empty;
                    break;
            }
        }
        #endregion
    }
}
