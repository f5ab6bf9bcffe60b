using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools;

namespace PayHost
{
    /// <summary>Jobs of the foundation tools: periods, payment rounds, images, staff age.</summary>
    public static class ToolJobs
    {
        /// <summary>kikan: PayKikanStringCreater for the rounds named on the command line.</summary>
        public static int Kikan(HostContext host, string[] args)
        {
            var creater = new PayKikanStringCreater(host.Data.Kaisha, host.Data.ZennenKaisha);
            // Each argument looks like "K-T1"; one without '-', or with an empty or non-numeric
            // round, throws.
            var infos = args.Select(ParseKikan).ToList();
            var kyuyo = infos.Where(i => i.KyuSho == KyuSho.Kyuyo).ToList();
            var shoyo = infos.Where(i => i.KyuSho == KyuSho.Shoyo).ToList();
            short nendo = host.Data.Kaisha.Nendo;
            // When both kinds are given, the combined string is used. Otherwise Shoyo is used when
            // any Shoyo is given, and Kyuyo in every other case, including when no argument is
            // given.
            if (kyuyo.Count > 0 && shoyo.Count > 0)
            {
                host.Output.WriteLine(creater.GetKyuShoKikanString(kyuyo, shoyo));
                host.Output.WriteLine(creater.GetKyuShoKikanString(kyuyo, shoyo, nendo, KoyomiMode.Wareki));
            }
            else
            {
                var kyuSho = shoyo.Count > 0 ? KyuSho.Shoyo : KyuSho.Kyuyo;
                host.Output.WriteLine(creater.GetKikanString(infos, kyuSho, true));
                host.Output.WriteLine(creater.GetKikanString(infos, kyuSho, nendo, KoyomiMode.Wareki));
            }
            return 0;
        }

        private static PayKikanInfo ParseKikan(string text)
        {
            // K-T1 = 給与 当年 1回目, S-Z2 = 賞与 前年 2回目
            var parts = text.Split('-');
            return new PayKikanInfo
            {
                KyuSho = parts[0] == "S" ? KyuSho.Shoyo : KyuSho.Kyuyo,
                ZennenTonen = parts[1][0] == 'Z' ? ZennenTonen.Zennen : ZennenTonen.Tonen,
                Kaisu = short.Parse(parts[1].Substring(1)),
            };
        }

        /// <summary>sikyukai: PaySikyubiTools.GetSikyuKaiTextAll for each round the company uses.</summary>
        public static int Sikyukai(HostContext host, string[] args)
        {
            var kaisha = host.Data.Kaisha;
            var rounds = new List<ShikyukaiIndex>();
            for (var i = ShikyukaiIndex.Tsuki1; i <= ShikyukaiIndex.Tsuki13; i++)
            {
                // Tsuki13 is listed only when Kyuyo13Kai is set.
                if (i != ShikyukaiIndex.Tsuki13 || kaisha.Kyuyo13Kai)
                {
                    rounds.Add(i);
                }
            }
            // IchijiShiyoKubun needs at least five entries. Entry i maps to Ichiji1 + i, so the
            // five Ichiji values must be consecutive.
            for (int i = 0; i < 5; i++)
            {
                if (kaisha.IchijiShiyoKubun[i])
                {
                    rounds.Add(ShikyukaiIndex.Ichiji1 + i);
                }
            }
            // All six Shoyo rounds are always listed.
            for (var i = ShikyukaiIndex.Shoyo1; i <= ShikyukaiIndex.Shoyo6; i++)
            {
                rounds.Add(i);
            }
            foreach (var round in rounds)
            {
                // Keisanzumi and Shoninzumi are matched by the round's enum name.
                host.Output.WriteLine(PaySikyubiTools.GetSikyuKaiTextAll(round, host.Data.Sikyubi,
                    host.Data.Keisanzumi.Contains(round.ToString()), host.Data.Shoninzumi.Contains(round.ToString())));
            }
            return 0;
        }

        /// <summary>image: PayImageConverter.ResizeImage of a file; writes the JPEG it returns.</summary>
        public static int Image(HostContext host, string[] args)
        {
            if (args.Length == 0)
            {
                host.Output.WriteLine("image: give an image file");
                return 1;
            }
            ResizeImageResult result;
            try
            {
                // "saas" is looked for in every argument, the file name included.
                result = PayImageConverter.ResizeImage(args[0], args.Contains("saas"));
            }
            catch (IOException ex)
            {
                host.Output.WriteLine("error: " + ex.Message);
                return 2;
            }
            host.Output.WriteLine("state: " + result.State);
            if (result.Target != null)
            {
                // Written next to the input, overwriting any earlier result.
                var path = args[0] + ".resized.jpg";
                File.WriteAllBytes(path, result.Target);
                host.Output.WriteLine("wrote {0} ({1} bytes, from {2} bytes)", path, result.Target.Length, new FileInfo(args[0]).Length);
            }
            return 0;
        }

        /// <summary>shain-age: PayShainTool.CalcAge and IsShahoAge70 for the staff of the data file.</summary>
        public static int ShainAge(HostContext host, string[] args)
        {
            // Without an argument the reference date is today; a non-numeric argument throws.
            var kijunbi = args.Length > 0 ? new IntDate(int.Parse(args[0])) : new IntDate(DateTime.Today);
            foreach (var info in host.Data.Shain)
            {
                var shaho = info.ShainShaho;
                int age = PayShainTool.CalcAge(kijunbi, info.Shain.Birthday, kijunbi);
                // Staff without a ShainShaho record always count as not 70+.
                bool age70 = shaho != null && PayShainTool.IsShahoAge70(shaho.KenkoHokenShutokubi, shaho.KoseiNenkinShutokubi, info.Shain.Birthday);
                host.Output.WriteLine("{0} {1}: age {2} at {3}, shaho 70+: {4}", info.Shain.Code, info.Shain.Name, age, kijunbi, age70 ? "yes" : "no");
            }
            return 0;
        }
    }
}
