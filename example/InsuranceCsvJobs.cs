using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace PayHost
{
    /// <summary>Jobs of the electronic-application CSV records: social insurance and employment insurance.</summary>
    public static class InsuranceCsvJobs
    {
        /// <summary>shaho-csv: 資格取得届・資格喪失届 of each 提出先 (or the ones named), then the 70歳到達届 checks.</summary>
        public static int ShahoCsv(HostContext host, string[] args)
        {
            // Each argument must be a TeishutsuModes name as declared, since Enum.Parse is
            // case-sensitive here. An unknown name throws ArgumentException before any report is
            // made. With no arguments, every mode runs in declaration order.
            var modes = args.Length > 0 ? args.Select(arg => (TeishutsuModes)Enum.Parse(typeof(TeishutsuModes), arg)).ToList()
                : Enum.GetValues(typeof(TeishutsuModes)).Cast<TeishutsuModes>().ToList();
            var data = host.Data;
            // The staff lists are read once and shared by every mode, so each mode's reports cover
            // the same staff.
            var shutokuShain = data.GetShikakuShutokuShainList();
            var soshitsuShain = data.GetShikakuSoshitsuShainList(data.DenshiShinsei.ShikakuSoshitsu);
            foreach (var mode in modes)
            {
                // Each mode gets a new condition because Fill overwrites every field it sets; only
                // the staff list is shared.
                var shutoku = new DenshiShinseiShikakuShutokuCondition { ShikakuShutokuShainList = shutokuShain };
                Fill(shutoku, data, mode, shutokuShain.Select(item => (item.Shain, item.ShainShaho)));
                Print(host, "資格取得届 " + mode, DenshiShinseiData.CreateShahoShutoku(shutoku, data.DenshiShinsei.CreateDate));

                var soshitsu = new DenshiShinseiShikakuSoshitsuCondition { ShikakuSoshitsuShain = soshitsuShain };
                Fill(soshitsu, data, mode, soshitsuShain.Select(item => (item.Shain, item.ShainShaho)));
                Print(host, "資格喪失届 " + mode, DenshiShinseiData.CreateShahoSoshitsu(soshitsu, data.DenshiShinsei.CreateDate));
            }

            var turn70Shain = data.GetShikakuSoshitsuShainList(data.DenshiShinsei.Turn70);
            var turn70 = new DenshiShinseiShikakuSoshitsuCondition { ShikakuSoshitsuShain = turn70Shain };
            // The 70歳到達届 uses the Shaho mode and an empty list, so its Age70HiyoShaShainIdList is
            // always empty; it is also built without the create date.
            Fill(turn70, data, TeishutsuModes.Shaho, Enumerable.Empty<(BEShain, BEShainShaho)>());
            Print(host, "70歳到達届", DenshiShinseiData.CreateShaho70Totatsu(turn70));
            return 0;
        }

        /// <summary>koyo-csv: 雇用保険の資格取得届（10101）と資格喪失届（10191）.</summary>
        public static int KoyoCsv(HostContext host, string[] args)
        {
            var data = host.Data;
            var setting = data.DenshiShinsei;
            // The employment-insurance reports take the settings as arguments instead of a
            // condition, and they run once, with no mode loop.
            Print(host, "雇用保険 資格取得届", DenshiShinseiData.CreateKoyoShutoku(setting.FdNum, setting.CreateDate, data.ShakaiHoken, data.KoyoHoken,
                data.GetShikakuShutokuShainList(), setting.MyNumbers, setting.RenkishikiKoumokuVersion, setting.CheckDataMode));
            Print(host, "雇用保険 資格喪失届", DenshiShinseiData.CreateKoyoSoshitsu(setting.FdNum, setting.CreateDate, data.ShakaiHoken, data.KoyoHoken,
                data.GetShikakuSoshitsuShainList(setting.ShikakuSoshitsu), setting.MyNumbers, setting.RenkishikiKoumokuVersion, setting.CheckDataMode));
            return 0;
        }

        /// <summary>The Pay program's part: the condition of a report, with the 70歳以上被用者 found by PayShainTool.</summary>
        private static void Fill(DenshiShinseiConditionBase condition, HostData data, TeishutsuModes mode, IEnumerable<(BEShain Shain, BEShainShaho Shaho)> shainList)
        {
            condition.FdNum = data.DenshiShinsei.FdNum;
            condition.TeishutuMode = mode;
            condition.Kaisha = data.Kaisha;
            condition.ShakaiHoken = data.ShakaiHoken;
            condition.MyNumberDict = data.DenshiShinsei.MyNumbers;
            condition.ShahoFdKoyuKoumokuList = data.DenshiShinsei.KoyuKoumoku;
            condition.DenshiShinseiCheckDataMode = data.DenshiShinsei.CheckDataMode;
            // Only staff for whom PayShainTool.IsShahoAge70 holds, judged from the health and
            // pension acquisition dates and the birthday, are listed, by staff id.
            condition.Age70HiyoShaShainIdList = shainList
                .Where(item => PayShainTool.IsShahoAge70(item.Shaho.KenkoHokenShutokubi, item.Shaho.KoseiNenkinShutokubi, item.Shain.Birthday))
                .Select(item => item.Shain.Id).ToList();
        }

        private static void Print(HostContext host, string title, DenshiShinseiData result)
        {
            // {1:D3} pads the FD serial number to three digits; for example, 7 prints as 007.
            // Errors come before the data, each line starting with "! ".
            host.Output.WriteLine("== {0}: FD通番 {1:D3} データ件数 {2}", title, result.SerialNumber, result.DataCount);
            foreach (var error in result.ErrorList)
            {
                host.Output.WriteLine("! " + error);
            }
            // Write, not WriteLine, so the data ends exactly as the result gives it.
            host.Output.Write(result.Data);
        }
    }
}
