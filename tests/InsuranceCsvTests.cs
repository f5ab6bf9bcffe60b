using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClTools.DenshiShinsei;
using Xunit;

namespace PayTests
{
    /// <summary>
    /// Checks the CSV content for electronic application, both through the shaho-csv and koyo-csv
    /// verbs and by calling DenshiShinseiData directly.
    /// </summary>
    public class InsuranceCsvTests
    {
        /// <summary>
        /// Written into every FD header as the creation date, e.g. "13,01,ｱｲｳ,007,20261210,22223".
        /// </summary>
        private static readonly IntDate CreateDate = new IntDate(20261210);

        [Fact]
        public void ShahoCsvVerbPrintsEachTeishutsuModeAndSkipsStaffWithErrors()
        {
            var text = HostRun.Verb("shaho-csv", HostRun.SampleData);
            // Dropping "\r" makes the line comparisons independent of CRLF or LF output.
            var lines = text.Replace("\r", string.Empty).Split('\n').ToList();

            // Right after a section header come the skipped staff, each as "!" lines with code and
            // name and then the message. They come before the FD header.
            int shaho = lines.IndexOf("== 資格取得届 Shaho: FD通番 007 データ件数 2");
            Assert.True(shaho >= 0, text);
            Assert.Equal("! 0103 小林　四郎", lines[shaho + 1]);
            Assert.Equal("! 　「生年月日」が設定されていません。", lines[shaho + 2]);
            // Searching from the section header finds this section's FD header and not one from an
            // earlier section.
            int fd = lines.IndexOf("13,01,ｱｲｳ,007,20261210,22223", shaho);
            Assert.Equal("[kanri]", lines[fd + 1]);
            Assert.Equal(",001,13,01,ｱｲｳ,12345,100,0001,東京都千代田区千代田１－１,トルメト商事株式会社,高橋　健一,03,1234,5678", lines[fd + 2]);
            Assert.Equal("[data]", lines[fd + 3]);
            // 70歳以上被用者は種別・取得区分が空で、最後の項目が 1
            Assert.StartsWith("2200700,13,01,ｱｲｳ,12345,,ヤマモト サブロウ,山本　三郎,5,300601,,,,", lines[fd + 5]);
            Assert.EndsWith(",1", lines[fd + 5]);
            // A staff with errors appears only in "!" lines and never in the records.
            Assert.DoesNotContain(lines, line => line.Contains("小林　四郎") && !line.StartsWith("!"));

            Assert.Contains("== 資格喪失届 Kenpo: FD通番 007 データ件数 1", lines);
            Assert.Contains("1234,007,20261210,,ｿｳｼﾂ,,,", lines);
            Assert.Contains("== 資格取得届 Kikin: FD通番 007 データ件数 2", lines);
            Assert.Contains("== 70歳到達届: FD通番 007 データ件数 1", lines);
        }

        [Fact]
        public void KoyoCsvVerbPrintsItemNamesAndRecords()
        {
            var lines = HostRun.Verb("koyo-csv", HostRun.SampleData).Replace("\r", string.Empty).Split('\n').ToList();

            int shutoku = lines.IndexOf("== 雇用保険 資格取得届: FD通番 007 データ件数 2");
            // These offsets assume a fixed number of lines between the section header and the FD,
            // office and data lines. Adding a line shifts all of them.
            Assert.Equal("01,ｱｲｳ,007,20261210,22223,0200,無", lines[shutoku + 5]);
            Assert.Equal(",001,01,ｱｲｳ,12345,100,0001,東京都千代田区千代田１－１,トルメト商事株式会社,代表取締役　高橋　健一,03-1234-5678,1301,123456,7", lines[shutoku + 8]);
            Assert.Equal("[data]", lines[shutoku + 9]);
            // The item-name line and the first record must have the same number of fields.
            Assert.Equal(lines[shutoku + 10].Split(',').Length, lines[shutoku + 11].Split(',').Length);
            Assert.StartsWith("10101,,123456789012,,,,1,田中　次郎,タナカ ジロウ,,,1,平成,10,06,20,1301,123456,7,令和,08,04,01,1,1,260,7,03,4,,,40,00,無,", lines[shutoku + 11]);

            int soshitsu = lines.IndexOf("== 雇用保険 資格喪失届: FD通番 007 データ件数 1");
            // The soshitsu error sits two lines below the section header, after the "!" line with
            // the staff's code and name.
            Assert.Equal("! 　「社員情報の登録」で雇用保険の「被保険者番号」が設定されていません。", lines[soshitsu + 2]);
            Assert.StartsWith("10191,,210987654321,1301,234567,8,1301,123456,7,平成,22,04,01,令和,08,11,30,2,1,,伊藤　美咲,イトウ ミサキ,2,昭和,60,03,10,", lines.Last(line => line.StartsWith("10191")));
        }

        [Fact]
        public void OfficeErrorsStopTheWholeFile()
        {
            // An office error stops the whole file. DataCount is 0 and Data is empty even though
            // the staff is valid. The first error line is the label "届出事業所", then one line per
            // office error.
            var condition = ShutokuCondition(TeishutsuModes.Shaho, Shutoku(NewShain(1)));
            // "千代田区" has no prefecture name, and a NenkinJigyoshoNum of 0 counts as not set.
            condition.ShakaiHoken.ShakaiHokenJoho.Address1 = "千代田区";
            condition.ShakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum = 0;

            var result = DenshiShinseiData.CreateShahoShutoku(condition, CreateDate);

            Assert.Equal(0, result.DataCount);
            Assert.Equal(string.Empty, result.Data);
            Assert.Equal("届出事業所", result.ErrorList[0]);
            Assert.Contains("　「社会保険の登録」で届出事業所の「住所１」に都道府県名が設定されていません。", result.ErrorList);
            Assert.Contains("　「社会保険の登録」で厚生年金保険の「事業所番号」が設定されていません。", result.ErrorList);
        }

        [Fact]
        public void AddressReasonFlagsWithoutMyNumber()
        {
            // 海外在留：郵便番号 999-9999 と国名カナ、理由 1
            var kaigai = Shutoku(NewShain(1));
            // An empty BEShainName clears the address, so the reason flag decides what is written.
            kaigai.ShainName = new BEShainName();
            kaigai.ShikakuShutoku.ShahoRiyuFlag = ShahoRiyuFlags.Kokunai;
            kaigai.ShikakuShutoku.ShahoKokumeiKana = "ｱﾒﾘｶ";
            // その他：理由 3、理由の文章は備考へ。文章がなければエラー
            var sonota = Shutoku(NewShain(2));
            sonota.ShainName = new BEShainName();
            sonota.ShikakuShutoku.ShahoRiyuFlag = ShahoRiyuFlags.Mynumber;
            sonota.ShikakuShutoku.ShahoRiyu = "住民票住所と居所が異なるため";
            var noReason = Shutoku(NewShain(3));
            noReason.ShainName = new BEShainName();
            noReason.ShikakuShutoku.ShahoRiyuFlag = ShahoRiyuFlags.Mynumber;
            var condition = ShutokuCondition(TeishutsuModes.Shaho, kaigai, sonota, noReason);
            // No staff has a My Number, so each one without an address needs a reason.
            condition.MyNumberDict = new Dictionary<int, string>();

            var result = DenshiShinseiData.CreateShahoShutoku(condition, CreateDate);

            Assert.Equal(new[] { 1, 2 }, result.ShainIdList);
            Assert.Equal(new[] { "0003 社員　三", "　「住所を記載しない理由」を記載してください。" }, result.ErrorList);
            var records = DataLines(result);
            // Field 13 is the reason code and field 14 the reason text. Fields 28 to 31 are the
            // postal code in two parts, the country kana and an empty field.
            Assert.Equal("1", records[0][13]);
            Assert.Equal(new[] { "999", "9999", "ｱﾒﾘｶ", string.Empty }, records[0].Skip(28).Take(4));
            Assert.Equal("3", records[1][13]);
            Assert.Equal("住民票住所と居所が異なるため", records[1][14]);
        }

        [Fact]
        public void Age70FugaitoOnDeathOfA70PlusEmployee()
        {
            var shain = NewShain(1);
            shain.Shain.Shurojokyo = Shurojokyo.Taishoku;
            // Born 19500101, the staff is 76 on the death date 20261115, so the 70-plus fields are
            // filled.
            shain.Shain.Birthday = new IntDate(19500101);
            var soshitsu = new BEShikakuSoshitsuShain
            {
                Shain = shain.Shain,
                ShainShaho = shain.ShainShaho,
                ShainName = shain.ShainName,
                ShikakuSoshitsu = new BEShikakuSoshitsu { ShahoSoshitsuGenin = ShahoSoshitsuGeninType.sibo, Deathday = new IntDate(20261115) },
            };
            // The health-insurance loss date is the day after death.
            soshitsu.ShainShaho.KenkoHokenSoshitsubi = new IntDate(20261116);
            var condition = new DenshiShinseiShikakuSoshitsuCondition { ShikakuSoshitsuShain = new List<BEShikakuSoshitsuShain> { soshitsu } };
            Fill(condition, TeishutsuModes.Shaho);

            var shaho = DataLines(DenshiShinseiData.CreateShahoSoshitsu(condition, CreateDate))[0];
            // The same condition is reused, so only the mode differs between the two records.
            condition.TeishutuMode = TeishutsuModes.Kenpo;
            var kenpo = DataLines(DenshiShinseiData.CreateShahoSoshitsu(condition, CreateDate))[0];

            // 喪失原因 5（死亡）、死亡年月日、70歳以上被用者不該当と不該当年月日（健保組合へは出さない）
            Assert.Equal(new[] { "5", "9", "081115" }, shaho.Skip(15).Take(3));
            // The not-applicable date ends in 1115, the month and day of the death date.
            Assert.Equal(new[] { "1", "7", "381115" }, shaho.Skip(23).Take(3));
            Assert.Equal(new[] { string.Empty, string.Empty, string.Empty }, kenpo.Skip(23).Take(3));
        }

        [Fact]
        public void LossNoticeChecksThePensionOfficeAndWritesTheSocietysWholeOfficeNumber()
        {
            var shain = NewShain(1);
            var soshitsu = new BEShikakuSoshitsuShain
            {
                Shain = shain.Shain,
                ShainShaho = shain.ShainShaho,
                ShainName = shain.ShainName,
                ShikakuSoshitsu = new BEShikakuSoshitsu { ShahoSoshitsuGenin = ShahoSoshitsuGeninType.sibo, Deathday = new IntDate(20261115) },
            };
            soshitsu.ShainShaho.KenkoHokenSoshitsubi = new IntDate(20261116);
            var condition = new DenshiShinseiShikakuSoshitsuCondition { ShikakuSoshitsuShain = new List<BEShikakuSoshitsuShain> { soshitsu } };
            Fill(condition, TeishutsuModes.Shaho);
            // The Shaho mode refuses a pension office number of 0. The Kenpo mode does not check
            // it and uses KenkoJigyoshoNum instead.
            condition.ShakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum = 0;

            var shaho = DenshiShinseiData.CreateShahoSoshitsu(condition, CreateDate);
            condition.TeishutuMode = TeishutsuModes.Kenpo;
            condition.ShakaiHoken.ShakaiHokenJoho.KenkoJigyoshoNum = "123456";
            var kenpo = DenshiShinseiData.CreateShahoSoshitsu(condition, CreateDate);

            Assert.Equal(0, shaho.DataCount);
            Assert.Contains("　「社会保険の登録」で厚生年金保険の「事業所番号」が設定されていません。", shaho.ErrorList);
            Assert.Equal(1, kenpo.DataCount);
            // The record starts with the society's whole office number and the FD number: FdNum 3
            // from Fill is written as "003".
            Assert.Contains(kenpo.Data.Split(new[] { "\r\n" }, System.StringSplitOptions.None), line => line.StartsWith("123456,003,"));
        }

        [Fact]
        public void KoyoReacquisitionNeedsTheInsuredNumberAndWritesTheChangedName()
        {
            var saishutoku = Shutoku(NewShain(1));
            saishutoku.ShikakuShutoku.KoyoHokenShutoku = KoyoShutokuType.KyuShimeiOutput;
            saishutoku.ShikakuShutoku.KyuShimeiOutput = true;
            saishutoku.ShainName.Kyusei = "旧姓";
            saishutoku.ShainName.KyuseiKana = "キュウセイ";
            var noNumber = Shutoku(NewShain(2));
            noNumber.ShikakuShutoku.KoyoHokenShutoku = KoyoShutokuType.KyuShimeiOutput;
            // Only the first staff gets an insured number. The second, also KyuShimeiOutput, must
            // fail with the missing-number error.
            saishutoku.ShainKoyo.KoyoHihokenshaNo = "1301-000001-2";

            var result = DenshiShinseiData.CreateKoyoShutoku(3, CreateDate, SampleShakaiHoken(), SampleKoyoHoken(),
                new List<BEShikakuShutokuShain> { saishutoku, noNumber }, new Dictionary<int, string>(), "0200", ShahoDenshiShinseiCheckDataMode.EGov);

            Assert.Equal(new[] { 1 }, result.ShainIdList);
            Assert.Equal(new[] { "0002 社員　二", "　「社員情報の登録」で雇用保険の「被保険者番号」が設定されていません。" }, result.ErrorList);
            var record = DataLines(result).Last();
            Assert.Equal(new[] { "1301", "000001", "2", "2", "旧姓　一", "キュウセイ イチ", "社員　一", "シャイン イチ", "1" }, record.Skip(3).Take(9));
        }

        [Fact]
        public void Turn70ChecksCountOnlyStaffWithoutErrors()
        {
            var ok = new BEShikakuSoshitsuShain { Shain = NewShain(1).Shain, ShainShaho = NewShain(1).ShainShaho };
            var noKana = new BEShikakuSoshitsuShain { Shain = NewShain(2).Shain, ShainShaho = NewShain(2).ShainShaho };
            noKana.Shain.MeiKana = string.Empty;
            var condition = new DenshiShinseiShikakuSoshitsuCondition { ShikakuSoshitsuShain = new List<BEShikakuSoshitsuShain> { ok, noKana } };
            Fill(condition, TeishutsuModes.Shaho);

            // DataCount counts only staff without errors: one of the two here, while Data stays
            // empty. The staff without MeiKana shows up in ErrorList as code and name, then the
            // message.
            var result = DenshiShinseiData.CreateShaho70Totatsu(condition);

            Assert.Equal(1, result.DataCount);
            Assert.Equal(string.Empty, result.Data);
            Assert.Equal(new[] { "0002 社員　二", "　「フリガナ」が設定されていません。姓と名を両方入力してください。" }, result.ErrorList);
        }

        private static List<string[]> DataLines(DenshiShinseiData result)
        {
            // RemoveEmptyEntries keeps line[0] from failing on empty lines. Only digit-led lines
            // after "[data]" are records, so item-name lines are skipped. If "[data]" is missing,
            // IndexOf gives -1 and every digit-led line is taken.
            var lines = result.Data.Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            return lines.Skip(lines.IndexOf("[data]") + 1).Where(line => char.IsDigit(line[0])).Select(line => line.Split(',')).ToList();
        }

        /// <summary>
        /// Indexed by staff id, so NewShain only accepts ids 0 to 3.
        /// </summary>
        private static readonly string[] s_Kanji = { "〇", "一", "二", "三" };
        private static readonly string[] s_Kana = { "ゼロ", "イチ", "ニ", "サン" };

        private static BEShainInformation NewShain(int id)
        {
            return new BEShainInformation
            {
                Shain = new BEShain
                {
                    Id = id, Code = id.ToString("0000"), Name = "社員　" + s_Kanji[id], Sei = "社員", Mei = s_Kanji[id], SeiKana = "シャイン", MeiKana = s_Kana[id],
                    Seibetsu = Seibetsu.Man, Birthday = new IntDate(19900101), NyushaDate = new IntDate(20260401),
                },
                ShainShaho = new BEShainShaho
                {
                    KenkoHokenShutokubi = new IntDate(20260401), KoseiNenkinShutokubi = new IntDate(20260401), KenkoHokenshoNo = id.ToString(),
                    KoseiNenkinSeiriNo = id.ToString(), KisoNenkinNo = "1234567890", ShahoShubetsu = ShubetsuType.Danshi,
                },
                ShainName = new BEShainName { YubinNo = "100-0001", Address1 = "東京都千代田区", Address2 = "千代田１", Address1Kana = "ﾄｳｷｮｳﾄ" },
                ShainKoyo = new BEShainKoyo { KoyoShutokubi = new IntDate(20260401), ShoteirodoJikan1Week = "04000" },
            };
        }

        private static BEShikakuShutokuShain Shutoku(BEShainInformation info)
        {
            return new BEShikakuShutokuShain
            {
                Shain = info.Shain,
                ShainShaho = info.ShainShaho,
                ShainName = info.ShainName,
                ShainKoyo = info.ShainKoyo,
                ShikakuShutoku = new BEShikakuShutoku
                {
                    ShahoShutoku = ShahoShutokuType.TenkanKu, HifuyoshaTenpu = UmuMode.Mu, Tsuka = 200000,
                    KoyoHokenShutoku = KoyoShutokuType.Shutoku, HihokenshaGenin = KoyoShutokuGeninType.Koyo, Chingin = KoyoChinginType.Getsugaku,
                    ChinginGetsugaku = 200, KoyoKeitai = KoyoKeitaiType.FullTime, Shokushu = KoyoShokushuType.Gyomu,
                    ShushokuKeiro = KoyoShushokuKeiroType.Sonota, KeiyakuKikan = UmuMode.Mu,
                },
            };
        }

        private static DenshiShinseiShikakuShutokuCondition ShutokuCondition(TeishutsuModes mode, params BEShikakuShutokuShain[] shainList)
        {
            var condition = new DenshiShinseiShikakuShutokuCondition { ShikakuShutokuShainList = shainList.ToList() };
            Fill(condition, mode);
            return condition;
        }

        private static void Fill(DenshiShinseiConditionBase condition, TeishutsuModes mode)
        {
            // Every FD number written for these conditions is "003".
            condition.FdNum = 3;
            condition.TeishutuMode = mode;
            condition.ShakaiHoken = SampleShakaiHoken();
            condition.MyNumberDict = new Dictionary<int, string>();
            condition.Age70HiyoShaShainIdList = new List<int>();
            condition.ShahoFdKoyuKoumokuList = new List<BEShahoFdKoyukoumoku>();
            condition.DenshiShinseiCheckDataMode = ShahoDenshiShinseiCheckDataMode.EGov;
        }

        private static BEShakaiHoken SampleShakaiHoken()
        {
            var shakaiHoken = new BEShakaiHoken();
            var joho = shakaiHoken.ShakaiHokenJoho;
            joho.FdJigyoshoKigo1 = "01";
            joho.FdJigyoshoKigo2 = "ｱｲｳ";
            joho.NenkinJigyoshoNum = 12345;
            joho.KenkoJigyoshoNum = "1234";
            joho.ZipCode = "100-0001";
            joho.Address1 = "東京都千代田区";
            joho.Address2 = "千代田１";
            joho.JigyoshoMei = "トルメト商事";
            joho.EmployerSei = "高橋";
            joho.EmployerMei = "健一";
            joho.Tel = "03-1234-5678";
            return shakaiHoken;
        }

        private static BEKoyoHoken SampleKoyoHoken()
        {
            var koyoHoken = new BEKoyoHoken();
            var joho = koyoHoken.KoyoHokenJoho;
            joho.Anteisho = "飯田橋";
            joho.JigyoshoMei = "トルメト商事";
            joho.ZipCode = "100-0001";
            joho.Tel = "03-1234-5678";
            joho.KoyoJigyoshoNum1 = "1301";
            joho.KoyoJigyoshoNum2 = "123456";
            joho.KoyoJigyoshoNum3 = "7";
            joho.DenshiBaitaiAddress = "東京都千代田区千代田１";
            joho.DenshiBaitaiJigyoshoMei = "トルメト商事";
            joho.DenshiBaitaiEmployerName = "高橋　健一";
            return koyoHoken;
        }
    }
}
