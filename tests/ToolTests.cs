using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools;
using Xunit;

namespace PayTests
{
    public class ToolTests
    {
        [Fact]
        public void KikanVerbPrintsPeriodStrings()
        {
            var text = HostRun.Verb("kikan", HostRun.SampleData, "K-Z1", "K-T3", "K-T12");
            Assert.Contains("前年 1回目～当年12回目(個別)", text);
            Assert.Contains("令和7年 1回目 ～ 令和8年12回目", text);
        }

        [Fact]
        public void KikanStringRulesForWholeYearContiguousAndMixedRanges()
        {
            var kaisha = new BEKaisha { Nendo = 2026, Kyuyo13Kai = false };
            var creater = new PayKikanStringCreater(kaisha, null);
            var all = new List<PayKikanInfo>();
            for (short i = 1; i <= 12; i++)
            {
                all.Add(new PayKikanInfo { KyuSho = KyuSho.Kyuyo, ZennenTonen = ZennenTonen.Tonen, Kaisu = i });
            }
            Assert.Equal("当年全範囲", creater.GetKikanString(all, KyuSho.Kyuyo, true));
            Assert.Equal("当年 1回目～当年12回目", creater.GetKikanString(all, KyuSho.Kyuyo, false));
            // Removing index 5 drops round 6. The range keeps the same ends but is no longer
            // contiguous, so the whole-year flag yields "(個別)".
            all.RemoveAt(5);
            Assert.Equal("当年 1回目～当年12回目(個別)", creater.GetKikanString(all, KyuSho.Kyuyo, true));
            Assert.Equal("指定なし", creater.GetKikanString(new List<PayKikanInfo>(), KyuSho.Kyuyo, true));

            // After the removal the list holds 11 rounds, so index 10 is round 12.
            var kyuyo12 = new List<PayKikanInfo> { all[10] };
            var shoyo1 = new List<PayKikanInfo> { new PayKikanInfo { KyuSho = KyuSho.Shoyo, ZennenTonen = ZennenTonen.Tonen, Kaisu = 1 } };
            Assert.Equal("当年12回目(給与)～当年 1回目(賞与)", creater.GetKyuShoKikanString(kyuyo12, shoyo1));
            // With 0 passed, this overload returns an empty string even for a non-empty list.
            Assert.Equal(string.Empty, creater.GetKikanString(all, KyuSho.Kyuyo, 0, KoyomiMode.Wareki));
        }

        [Fact]
        public void SikyukaiVerbPrintsOneLabelPerRound()
        {
            // Splitting on '\n' leaves a trailing '\r' on CRLF output, hence TrimEnd('\r') on each
            // compared line.
            var lines = HostRun.Verb("sikyukai", HostRun.SampleData).TrimEnd().Split('\n');
            Assert.Equal(20, lines.Length);
            Assert.Equal("給与     2回目  2月分 ○  承認 ×", lines[1].TrimEnd('\r'));
            Assert.Equal("一時払い 1回目 12月分 ×  承認 ×", lines[13].TrimEnd('\r'));
        }

        [Fact]
        public void SikyuGatsubunTextForEmptyMixedAndUnsetLists()
        {
            // An empty list gives the "**" placeholder rather than blanks.
            Assert.Equal(" **月分", PaySikyubiTools.GetSikyuGatsubunText(ShikyukaiIndex.Tsuki1, new List<BESikyubi>()));
            var a = new BESikyubi();
            var b = new BESikyubi();
            a.GetKyuyo(1).Gatsubun = 1;
            b.GetKyuyo(1).Gatsubun = 12;
            // The two entries disagree on the month for Tsuki1, so the text is blank, padded to
            // the same width.
            Assert.Equal("       ", PaySikyubiTools.GetSikyuGatsubunText(ShikyukaiIndex.Tsuki1, new List<BESikyubi> { a, b }));
            // Neither entry sets Tsuki2, which reads as unset.
            Assert.Equal(" 未設定", PaySikyubiTools.GetSikyuGatsubunText(ShikyukaiIndex.Tsuki2, new List<BESikyubi> { a, b }));
            // A previous-year round is only rendered when the trailing flag is true. Without it
            // the result is empty.
            Assert.Equal("  1月分", PaySikyubiTools.GetSikyuGatsubunText(ShikyukaiIndex.Zennen_Tsuki1, new List<BESikyubi> { a }, true));
            Assert.Equal(string.Empty, PaySikyubiTools.GetSikyuGatsubunText(ShikyukaiIndex.Zennen_Tsuki1, new List<BESikyubi> { a }));
            Assert.Equal(1, PaySikyubiTools.GetTsukiCode(ShikyukaiIndex.Shoyo1));
            // With arguments 1, 12 and 2026 the year moves one back, to 2025.
            Assert.Equal(2025, PaySikyubiTools.AdjastGatsubunYear(1, 12, 2026));
            Assert.False(PaySikyubiTools.IsValidShikyukai(7, KyuSho.Shoyo));
        }

        [Fact]
        public void ImageVerbShrinksLargeImageAndKeepsSmallOne()
        {
            var dir = Path.Combine(Path.GetTempPath(), "payhost-image-test");
            Directory.CreateDirectory(dir);
            var large = Path.Combine(dir, "large.bmp");
            using (var bitmap = new Bitmap(1200, 1000))
            {
                for (int y = 0; y < bitmap.Height; y += 7)
                {
                    for (int x = 0; x < bitmap.Width; x += 3)
                    {
                        bitmap.SetPixel(x, y, Color.FromArgb(x % 256, y % 256, (x * y) % 256));
                    }
                }
                bitmap.Save(large, ImageFormat.Bmp);
            }
            var text = HostRun.Verb("image", large, "saas");
            Assert.Contains("state: Success", text);
            // LimitFileSizeSaaS is compared with a byte length after multiplying by 1024, so it is
            // held in KB.
            Assert.True(new FileInfo(large + ".resized.jpg").Length <= PayImageConverter.LimitFileSizeSaaS * 1024);

            var small = Path.Combine(dir, "small.png");
            using (var bitmap = new Bitmap(20, 20))
            {
                bitmap.Save(small, ImageFormat.Png);
            }
            // A 20x20 image is already within the limit and is left unchanged.
            Assert.Contains("state: NoChange", HostRun.Verb("image", small));

            var text2 = Path.Combine(dir, "not-image.txt");
            File.WriteAllText(text2, "not an image at all, just text");
            Assert.Contains("state: NoImage", HostRun.Verb("image", text2));

            var missing = HostRun.Verb(out int code, "image", Path.Combine(dir, "missing.png"));
            // A missing file exits with 2, distinct from the 1 used for an unknown verb.
            Assert.Equal(2, code);
            Assert.Contains("error:", missing);
        }

        [Fact]
        public void ShainAgeVerbPrintsAgeAnd70Check()
        {
            var text = HostRun.Verb("shain-age", HostRun.SampleData, "20261210");
            Assert.Contains("0001 山田 太郎: age 71 at 20261210, shaho 70+: yes", text);
            Assert.Contains("0002 佐藤 花子: age 36 at 20261210, shaho 70+: no", text);
        }

        [Fact]
        public void ShainToolAgeRulesAndFuyouCounts()
        {
            // An empty birthday yields -1 rather than an age.
            Assert.Equal(-1, PayShainTool.CalcAge(new IntDate(20260101), IntDate.Empty, IntDate.Empty));
            // 基準日が空なら補完基準日、誕生日の前日に加齢
            Assert.Equal(70, PayShainTool.CalcAge(IntDate.Empty, new IntDate(19560402), new IntDate(20260401)));
            // With both base dates empty the check is false, even for a 1950 birthday.
            Assert.False(PayShainTool.IsShahoAge70(IntDate.Empty, IntDate.Empty, new IntDate(19500101)));

            var center = new BEShain { Shurojokyo = Shurojokyo.Taishoku };
            // Only a retired staff member with the t70over reason counts. Another reason, or a
            // default staff member, does not.
            Assert.True(PayShainTool.IsAge70Fugaito(center, ShahoSoshitsuGeninType.t70over, new IntDate(19560101), new IntDate(20260101), IntDate.Empty));
            Assert.False(PayShainTool.IsAge70Fugaito(center, ShahoSoshitsuGeninType.sibo, new IntDate(19560101), new IntDate(20260101), IntDate.Empty));
            Assert.False(PayShainTool.IsAge70Fugaito(new BEShain(), ShahoSoshitsuGeninType.t70over, new IntDate(19560101), new IntDate(20260101), IntDate.Empty));

            var fuyou = new List<BEShainFuyou>
            {
                new BEShainFuyou { FuyouNo = 1, FuyouFlg = FuyouType.nensho, Birthday = new IntDate(20200101) },
                new BEShainFuyou { FuyouNo = 2, FuyouFlg = FuyouType.ippan, Birthday = new IntDate(20000101), ShogaiFlg = ShogaiType.futsu },
                new BEShainFuyou { FuyouNo = 3, FuyouFlg = FuyouType.nashi, ShogaiFlg = ShogaiType.futsu },
            };
            // Two entries carry futsu, yet the count is 1.
            Assert.Equal(1, PayShainTool.GetShogaiCount(fuyou, ShogaiType.futsu));
            // Counts go by age in the company's Nendo, not by the stored flag. In 2010 the entry
            // flagged nensho counts as ippan, in 2026 as nensho, and the nashi entry counts in
            // neither.
            Assert.Equal(2, PayShainTool.GetFuyouCountByAge(fuyou, FuyouType.ippan, new BEKaisha { Nendo = 2010 }));
            Assert.Equal(0, PayShainTool.GetFuyouCountByAge(fuyou, FuyouType.nensho, new BEKaisha { Nendo = 2010 }));
            Assert.Equal(1, PayShainTool.GetFuyouCountByAge(fuyou, FuyouType.nensho, new BEKaisha { Nendo = 2026 }));

            var info = new BEShainInformation { ShainFuyou = fuyou };
            info.ShainNencho.FuyouCalc = true;
            PayShainTool.CalcFuyouNinzuTotal(info, new BEKaisha { Nendo = 2026 }, new TORMETO.Pay.CalcTools.GetsujiFuyouCalcEngine());
            // The total is calculated without rewriting the entries' birthday or flag.
            Assert.Equal(new IntDate(20200101), fuyou[0].Birthday);
            Assert.Equal(FuyouType.nensho, fuyou[0].FuyouFlg);
        }

        [Fact]
        public void UnknownVerbPrintsUsage()
        {
            var text = HostRun.Verb(out int code, "no-such-verb");
            Assert.Equal(1, code);
            Assert.Contains("usage:", text);
        }
    }
}
