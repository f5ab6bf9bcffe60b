/*
 * Static helpers for employee records. They copy chosen sections from one record to another by
 * flag, compute ages with a fallback reference date, decide whether a person is 70 or over for
 * social insurance, and count dependents by category, disability and age. CalcAge is the age
 * helper that the counting code shares; the 70-and-over checks call the age engine directly with a
 * reference date they choose. CalcFuyouNinzuTotal rewrites the employee's year-end data and
 * dependent entries for the length of one monthly dependent engine call. It builds the rewritten
 * data with the GetFuyouCount and GetShogaiCount helpers, then puts the changed values back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.CalcTools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社員に関する補助的なメソッドを提供します。
    /// </summary>
    public static class PayShainTool
    {
        /// <summary>
        /// ShainBの項目でShainAを更新します。
        /// </summary>
        /// <param name="shainA">更新するShain情報格納先。</param>
        /// <param name="shainB">更新元のShain情報。</param>
        /// <param name="type">取得する項目。</param>
        public static void SupplementShain(BEShainInformation shainA, BEShainInformation shainB, ShainAcquireType type)
        {
            // type is a flag set, and each section is copied only when its bit is set, so 0 copies
            // nothing. Sections whose bit is clear keep shainA's value. For reference-typed
            // sections, such as the dependent list, both records then point to the same object.
            if ((type & ShainAcquireType.ShainFlg) != 0)
            {
                shainA.ShainFlg = shainB.ShainFlg;
            }
            if ((type & ShainAcquireType.ShainFusen) != 0)
            {
                shainA.ShainFusen = shainB.ShainFusen;
            }
            if ((type & ShainAcquireType.ShainFuyou) != 0)
            {
                shainA.ShainFuyou = shainB.ShainFuyou;
            }
            if ((type & ShainAcquireType.ShainHokyu) != 0)
            {
                shainA.ShainHokyu = shainB.ShainHokyu;
            }
            if ((type & ShainAcquireType.ShainImage) != 0)
            {
                shainA.ShainImage = shainB.ShainImage;
            }
            if ((type & ShainAcquireType.ShainJinjiKoka) != 0)
            {
                shainA.ShainJinjiKoka = shainB.ShainJinjiKoka;
            }
            if ((type & ShainAcquireType.ShainJuminzei) != 0)
            {
                shainA.ShainJuminzei = shainB.ShainJuminzei;
            }
            if ((type & ShainAcquireType.ShainKeisanzumi) != 0)
            {
                shainA.ShainKeisanzumi = shainB.ShainKeisanzumi;
            }
            if ((type & ShainAcquireType.ShainKingakuK) != 0)
            {
                shainA.ShainKingakuK = shainB.ShainKingakuK;
            }
            if ((type & ShainAcquireType.ShainKingakuS) != 0)
            {
                shainA.ShainKingakuS = shainB.ShainKingakuS;
            }
            if ((type & ShainAcquireType.ShainKingakuT) != 0)
            {
                shainA.ShainKingakuT = shainB.ShainKingakuT;
            }
            if ((type & ShainAcquireType.ShainKubunWariate) != 0)
            {
                shainA.ShainKubunWariate = shainB.ShainKubunWariate;
            }
            if ((type & ShainAcquireType.ShainKyukincho) != 0)
            {
                shainA.ShainKyukincho = shainB.ShainKyukincho;
            }
            if ((type & ShainAcquireType.ShainName) != 0)
            {
                shainA.ShainName = shainB.ShainName;
            }
            if ((type & ShainAcquireType.ShainNencho) != 0)
            {
                shainA.ShainNencho = shainB.ShainNencho;
            }
            if ((type & ShainAcquireType.ShainNenchoMeisai) != 0)
            {
                shainA.ShainNenchoMeisai = shainB.ShainNenchoMeisai;
            }
            if ((type & ShainAcquireType.ShainKoyo) != 0)
            {
                shainA.ShainKoyo = shainB.ShainKoyo;
            }
            if ((type & ShainAcquireType.ShainShaho) != 0)
            {
                shainA.ShainShaho = shainB.ShainShaho;
            }
            if ((type & ShainAcquireType.ShainShiharai) != 0)
            {
                shainA.ShainShiharai = shainB.ShainShiharai;
            }
            if ((type & ShainAcquireType.ShainShogaiBiko) != 0)
            {
                shainA.ShainShogaiBiko = shainB.ShainShogaiBiko;
            }
            if ((type & ShainAcquireType.ShainTekiyo) != 0)
            {
                shainA.ShainTekiyo = shainB.ShainTekiyo;
            }
            if ((type & ShainAcquireType.ShainTsukinhi) != 0)
            {
                shainA.ShainTsukinhi = shainB.ShainTsukinhi;
            }
            if ((type & ShainAcquireType.Yukyu) != 0)
            {
                shainA.Yukyu = shainB.Yukyu;
            }
        }
        /// <summary>
        /// 年齢を算出します。
        /// </summary>
        /// <param name="kijunbi">基準日</param>
        /// <param name="birthday">生年月日</param>
        /// <param name="standardDate">基準日が未指定の場合の補完基準日</param>
        /// <returns>年齢</returns>
        public static int CalcAge(IntDate kijunbi, IntDate birthday, IntDate standardDate)
        {
            // An empty or invalid birthday returns -1. GetFuyouCountByAge counts such dependents
            // as they are, and CalcFuyouNinzuTotal treats the -1 as under 16.
            if (birthday == IntDate.Empty || !IntDate.Validate(birthday))
            {
                return -1;
            }

            // 基準日が未指定の場合は補完基準日を設定する
            if (kijunbi == IntDate.Empty || !IntDate.Validate(kijunbi))
            {
                // The fallback standardDate is used as given, without the empty and validity
                // checks applied to kijunbi.
                kijunbi = standardDate;
            }

            return AgeCalcEngine.Calculate(kijunbi, birthday, true);
        }
        /// <summary>
        /// 社保で70歳以上か判定します。
        /// </summary>
        /// <param name="kenpoShutokubi">健康保険取得日</param>
        /// <param name="konenShutokubi">介護保険取得日</param>
        /// <param name="birthday">生年月日</param>
        /// <remarks>国保の場合は判定できません。</remarks>
        /// <returns>社保で70歳以上であるならば真。そうでないならば偽。</returns>
        public static bool IsShahoAge70(IntDate kenpoShutokubi, IntDate konenShutokubi, IntDate birthday)
        {
            // The health insurance acquisition date takes priority; the second date is used only
            // when the first is empty.
            IntDate standardDate = kenpoShutokubi != IntDate.Empty ? kenpoShutokubi : konenShutokubi;

            // False comes back when both acquisition dates are empty or the birthday is empty;
            // unlike CalcAge, this method does not validate the dates. A person who is exactly 70
            // on the chosen date counts.
            if (standardDate != IntDate.Empty && birthday != IntDate.Empty && 70 <= AgeCalcEngine.Calculate(standardDate, birthday, true))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 再雇用で本資格喪失したときに、年齢が70歳か判定します。
        /// </summary>
        /// <param name="shain">社員。</param>
        /// <param name="shahoSoshitsuGeninType">社保資格喪失事由区分。</param>
        /// <param name="birthday">生年月日。</param>
        /// <param name="taishokuDate">退職日。</param>
        /// <param name="shiboDate">死亡日。</param>
        /// <returns>70歳以上ならば真。そうでないならば偽。</returns>
        public static bool IsAge70Fugaito(
            BEShain shain,
            ShahoSoshitsuGeninType shahoSoshitsuGeninType,
            IntDate birthday,
            IntDate taishokuDate,
            IntDate shiboDate)
        {
            IntDate fugaitoKijunbi;
            // Calls the full overload and discards the reference date it chose.
            return IsAge70Fugaito(shain, shahoSoshitsuGeninType, birthday, taishokuDate, shiboDate, out fugaitoKijunbi);
        }
        /// <summary>
        /// 再雇用で本資格喪失したときに、年齢が70歳か判定するときの基準日を取得します。
        /// </summary>
        /// <param name="shain">社員。</param>
        /// <param name="shahoSoshitsuGeninType">社保資格喪失事由区分。</param>
        /// <param name="birthday">生年月日。</param>
        /// <param name="taishokuDate">退職日。</param>
        /// <param name="shiboDate">死亡日。</param>
        /// <param name="fugaitoKijunbi">基準日。</param>
        /// <returns>70歳以上ならば真。そうでないならば偽。</returns>
        public static bool IsAge70Fugaito(
            BEShain shain,
            ShahoSoshitsuGeninType shahoSoshitsuGeninType,
            IntDate birthday,
            IntDate taishokuDate,
            IntDate shiboDate,
            out IntDate fugaitoKijunbi)
        {
            // The out value is cleared first, so every early return before a date is chosen leaves
            // it empty. Once a date is chosen, it stays set even when the age test then fails.
            fugaitoKijunbi = IntDate.Empty;

            // Only employees whose employment status is Taishoku are considered; a null shain
            // throws here.
            if (shain.Shurojokyo != Shurojokyo.Taishoku || birthday == IntDate.Empty)
            {
                return false;
            }

            // The loss reason picks the reference date: the retirement date for t70over and the
            // death date for sibo. Any other reason returns false and leaves the out value empty.
            if (shahoSoshitsuGeninType == ShahoSoshitsuGeninType.t70over)
            {
                fugaitoKijunbi = taishokuDate;
            }
            else if (shahoSoshitsuGeninType == ShahoSoshitsuGeninType.sibo)
            {
                fugaitoKijunbi = shiboDate;
            }
            else
            {
                return false;
            }

            if(fugaitoKijunbi == IntDate.Empty)
            {
                return false;
            }

            // Age is measured on the chosen date, and exactly 70 counts as true.
            return 70 <= AgeCalcEngine.Calculate(fugaitoKijunbi, birthday, true);
        }
        /// <summary>
        /// 月次扶養計算推移表用の扶養合計を算出します。
        /// </summary>
        /// <param name="beShainInformation">社員情報。</param>
        /// <param name="beKaisha">会社情報。</param>
        /// <param name="getsujiFuyouCalcEngine">月次扶養計算エンジン。</param>
        /// <returns>扶養合計人数。</returns>
        public static int CalcFuyouNinzuTotal(BEShainInformation beShainInformation, BEKaisha beKaisha, GetsujiFuyouCalcEngine getsujiFuyouCalcEngine)
        {
            /// 源泉所得税用の非参照計算用算出
            BEShainNencho backupShainNencho = beShainInformation.ShainNencho.Clone();
            // Two clones are made: one is rewritten and shown to the engine, and the other is put
            // back afterwards. After the call, ShainNencho therefore refers to the backup clone,
            // not to the object it held on entry.
            BEShainNencho newShainNencho = beShainInformation.ShainNencho.Clone();
            // nenshoShainFuyous holds the entries relabeled from nensho to ippan. nenshoBirthDay
            // maps each FuyouNo to the birthday blanked during the engine call. Because entries
            // are keyed by FuyouNo, two entries with the same number both get back the birthday
            // stored last.
            List<BEShainFuyou> nenshoShainFuyous = new List<BEShainFuyou>();
            Dictionary<short, IntDate> nenshoBirthDay = new Dictionary<short, IntDate>();
            // Counts are rebuilt from the dependent list only when FuyouCalc is set. Otherwise the
            // engine sees the copied year-end counts, changed only by the pre-2011 merge below.
            if (beShainInformation.ShainNencho.FuyouCalc)
            {
                // 本人の障害を求める
                BEShainFuyou honninFuyou = beShainInformation.ShainFuyou.Find(item => item.FuyouNo == 0);
                // Dependent number 0 is the employee, and that entry's disability flag is mapped
                // onto HaigushaShogaiKubun. With no entry 0, or a flag outside the four cases, the
                // cloned value stays.
                if (honninFuyou != null)
                {
                    switch (honninFuyou.ShogaiFlg)
                    {
                        case ShogaiType.tokubetsu:
                            newShainNencho.HaigushaShogaiKubun = HaigushaShogaiKubunType.tokushu;
                            break;
                        case ShogaiType.futsu:
                            newShainNencho.HaigushaShogaiKubun = HaigushaShogaiKubunType.futsu;
                            break;
                        case ShogaiType.dokyo:
                            newShainNencho.HaigushaShogaiKubun = HaigushaShogaiKubunType.dokyo;
                            break;
                        case ShogaiType.nashi:
                            newShainNencho.HaigushaShogaiKubun = HaigushaShogaiKubunType.nashi;
                            break;
                    }
                }

                // 一般扶養、特定扶養、同居老親等、その他、年少の扶養人数を非参照年調年末調整等所得情報に設定する。
                newShainNencho.FuyouIppan = GetFuyouCount(beShainInformation.ShainFuyou, FuyouType.ippan);
                // These are exact category matches with no age check.
                newShainNencho.FuyouTokutei = GetFuyouCount(beShainInformation.ShainFuyou, FuyouType.tokutei);
                newShainNencho.FuyouDokyo = GetFuyouCount(beShainInformation.ShainFuyou, FuyouType.dokyo);
                newShainNencho.FuyouSonota = GetFuyouCount(beShainInformation.ShainFuyou, FuyouType.sonota);
                newShainNencho.FuyouNensho = GetFuyouCount(beShainInformation.ShainFuyou, FuyouType.nensho);

                // 障害者をカウントして設定する。
                newShainNencho.FuyouShogai = GetShogaiCount(beShainInformation.ShainFuyou, ShogaiType.futsu);
                // Entries whose category is nashi, dokusha or dokushotsu are left out of these
                // counts.
                newShainNencho.FuyouTokuShogai = GetShogaiCount(beShainInformation.ShainFuyou, ShogaiType.tokubetsu);
                newShainNencho.FuyouDokyoShogai = GetShogaiCount(beShainInformation.ShainFuyou, ShogaiType.dokyo);
            }

            // The reference date is December 31 of the fiscal year in Nendo. A Nendo outside
            // DateTime's year range makes the DateTime constructor throw.
            IntDate standardDate = new IntDate(new DateTime((int)beKaisha.Nendo, 12, 31));
            // For Nendo 2010 or earlier, the nensho count is folded into ippan; for example, 2
            // ippan plus 1 nensho becomes 3 ippan and 0 nensho. Each nensho entry in the caller's
            // list is also relabeled ippan, so the engine sees a matching list.
            if (beKaisha.Nendo <= 2010) // 2011年以前
            {
                // 年少扶養は一般扶養として算出する
                newShainNencho.FuyouIppan += newShainNencho.FuyouNensho;
                newShainNencho.FuyouNensho = 0;
                beShainInformation.ShainFuyou.ForEach(item =>
                {
                    if (item.FuyouFlg == FuyouType.nensho)
                    {
                        item.FuyouFlg = FuyouType.ippan;
                        nenshoShainFuyous.Add(item);
                    }
                    // 16歳未満の生年月日は計算の間だけ空にしておく
                    if (CalcAge(IntDate.Empty, item.Birthday, standardDate) < 16)
                    {
                        // An empty or invalid birthday gives an age of -1, which is below 16, so
                        // those entries are stored and blanked as well. Their values are restored
                        // after the call.
                        nenshoBirthDay[item.FuyouNo] = item.Birthday;
                        item.Birthday = IntDate.Empty;
                    }
                });
            }
            else  // 2012年以降
            {
                // When Nendo is above 2010, categories are left alone and only the birthdays of
                // dependents under 16 are hidden.
                beShainInformation.ShainFuyou.ForEach(item =>
                {
                    // 16歳未満の生年月日は計算の間だけ空にしておく
                    if (CalcAge(IntDate.Empty, item.Birthday, standardDate) < 16)
                    {
                        nenshoBirthDay[item.FuyouNo] = item.Birthday;
                        item.Birthday = IntDate.Empty;
                    }
                });
            }
            // The rewritten clone is in place only for the engine call. If the engine throws, the
            // steps below do not run, and the record keeps the rewritten clone, the relabeled
            // categories and the blanked birthdays.
            beShainInformation.ShainNencho = newShainNencho;
            // The engine returns a short, which is widened to int on return.
            short fuyouNinzuTotal = getsujiFuyouCalcEngine.CalculateIgnoreGetsujiFuyouCalcFlag(beShainInformation);
            beShainInformation.ShainNencho = backupShainNencho;

            // If any entries were relabeled, which can happen only when Nendo is 2010 or earlier,
            // both the category and the birthday are restored by FuyouNo. Otherwise only birthdays
            // need restoring.
            if (0 < nenshoShainFuyous.Count)
            {
                beShainInformation.ShainFuyou.ForEach(item =>
                {
                    if (nenshoShainFuyous.Exists(nensho => nensho.FuyouNo == item.FuyouNo))
                    {
                        item.FuyouFlg = FuyouType.nensho;
                    }
                    if (nenshoBirthDay.ContainsKey(item.FuyouNo))
                    {
                        item.Birthday = nenshoBirthDay[item.FuyouNo];
                    }
                });
                return fuyouNinzuTotal;
            }

            // Restores birthdays only, for runs with nothing relabeled.
            beShainInformation.ShainFuyou.ForEach(item =>
            {
                if (nenshoBirthDay.ContainsKey(item.FuyouNo))
                {
                    item.Birthday = nenshoBirthDay[item.FuyouNo];
                }
            });

            return fuyouNinzuTotal;
        }

        /// <summary>
        /// 障害、障害者扶養の人数の取得
        /// </summary>
        /// <param name="shainFuyouList"></param>
        /// <param name="shogaiType"></param>
        /// <returns></returns>
        public static short GetShogaiCount(List<BEShainFuyou> shainFuyouList, ShogaiType shogaiType)
        {
            // A null list counts as zero.
            if (shainFuyouList == null)
            {
                return 0;
            }

            // Counts entries with the given disability flag, leaving out those whose dependent
            // category is nashi, dokusha or dokushotsu.
            return (short)shainFuyouList.Count(item => item.FuyouFlg != FuyouType.nashi
                                                      && item.FuyouFlg != FuyouType.dokusha
                                                      && item.FuyouFlg != FuyouType.dokushotsu
                                                      && item.ShogaiFlg == shogaiType);
        }

        /// <summary>
        /// 指定した扶養人数を取得する。
        /// </summary>
        /// <param name="shainFuyouList"></param>
        /// <param name="fuyouType"></param>
        /// <param name="nensho"></param>
        /// <param name="beKaisha"></param>
        /// <returns></returns>
        public static short GetFuyouCount(List<BEShainFuyou> shainFuyouList, FuyouType fuyouType, bool nensho, BEKaisha beKaisha)
        {
            // nensho false gives a plain category count. nensho true uses the age-aware count,
            // which reads beKaisha.Nendo.
            if (!nensho)
            {
                return GetFuyouCount(shainFuyouList, fuyouType);
            }

            return GetFuyouCountByAge(shainFuyouList, fuyouType, beKaisha);
        }
        /// <summary>
        /// 指定した扶養人数を取得する。
        /// </summary>
        /// <param name="shainFuyouList"></param>
        /// <param name="fuyouType"></param>
        /// <returns></returns>
        public static short GetFuyouCount(List<BEShainFuyou> shainFuyouList, FuyouType fuyouType)
        {
            // A null list counts as zero.
            if (shainFuyouList == null)
            {
                return 0;
            }

            return (short)shainFuyouList.Count(item => item.FuyouFlg == fuyouType);
        }
        /// <summary>
        /// 指定した扶養人数を取得する。(2011年以前で老人を計算する場合、16歳未満を則る
        /// </summary>
        /// <param name="shainFuyouList"></param>
        /// <param name="fuyouType"></param>
        /// <param name="beKaisha"></param>
        /// <returns></returns>
        public static short GetFuyouCountByAge(List<BEShainFuyou> shainFuyouList, FuyouType fuyouType, BEKaisha beKaisha)
        {
            if (shainFuyouList == null)
            {
                return 0;
            }

            short fuyouCount = 0;
            // For Nendo 2010 or earlier, no ages are checked. ippan also counts nensho entries, so
            // 3 ippan plus 2 nensho gives 5. nensho gives 0, and other categories are plain
            // counts.
            if (beKaisha.Nendo <= 2010) // 2011年以前
            {
                fuyouCount = GetFuyouCount(shainFuyouList, fuyouType);
                if (fuyouType == FuyouType.ippan) // 一般老人扶養
                {
                    fuyouCount += GetFuyouCount(shainFuyouList, FuyouType.nensho);
                }
                else if (fuyouType == FuyouType.nensho) // 一般扶養は含まないので
                {
                    fuyouCount = 0;
                }
            }
            else // 2012年以降
            {
                // For Nendo above 2010, each matching entry's age is taken as of December 31 of
                // Nendo. Entries in other categories are never counted.
                IntDate standardDate = new IntDate(new DateTime((int)beKaisha.Nendo, 12, 31));
                fuyouCount = (short)shainFuyouList.Count(item =>
                {
                    if (item.FuyouFlg == fuyouType)
                    {
                        int age = CalcAge(IntDate.Empty, item.Birthday, standardDate);
                        if (0 <= age)
                        {
                            // A nensho entry counts only under 16, and any other category only at
                            // 16 or over. For example, an ippan entry aged 15 and a nensho entry
                            // aged 16 are both dropped.
                            if (fuyouType == FuyouType.nensho) // 年少扶養は16歳未満のみ数える
                            {
                                if (age < 16)
                                {
                                    return true;
                                }
                            }
                            else if (16 <= age) // それ以外は16歳以上のみ数える
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true; // 生年月日が入力されていない場合はそのまま数える
                        }
                    }
                    return false;
                });
            }
            return fuyouCount;
        }

        /// <summary>
        /// マイナンバー取り込みの為連携用に確認事項の理由を出力しておく変数を返す。
        /// 内容としてはややこしい条件を返す為かけあわせて返しているので用途以外で汎用的に読んでしまうと危険。
        /// </summary>
        /// <param name="kenkoHokenshoNo"></param>
        /// <param name="isKanyuKoseiNenkin"></param>
        /// <param name="koseiNenkinSeiriNo"></param>
        /// <returns></returns>
        public static bool IsCopyKenkoHokenshoNo(string kenkoHokenshoNo, bool isKanyuKoseiNenkin, string koseiNenkinSeiriNo)
        {
            // Returns true only when the number parses as an int, the employee is in the pension
            // scheme, and the pension number is empty. Parsing rejects null, non-digit text and
            // values beyond the int range, such as a 12-digit number, while "00123" passes.
            int i = 0;
            // 健康保険証番号が整数として読めないもの(NULL含む)はコピーしない
            if (!int.TryParse(kenkoHokenshoNo, out i))
            {
                return false;
            }

            // 厚生年金非加入 または 厚生年金整理番号が入力済みのもの はコピーしない 。
            if (!isKanyuKoseiNenkin || !String.IsNullOrEmpty(koseiNenkinSeiriNo))
            {
                return false;
            }

            return true;

        }
    }
}
