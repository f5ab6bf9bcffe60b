using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools;
using TORMETO.UITools;
using Xunit;

namespace PayTests
{
    public class MasterLoadTests
    {
        [Fact]
        public void LoadHelpersVerbFillsTheHolderAndShowsTheErrorBoxOfAMissingMaster()
        {
            var text = HostRun.Verb("load-helpers", HostRun.SampleData);
            Assert.Contains("Kaisha: トルメト商事 (2026)", text);
            Assert.Contains("Bumon 3: 本社, 営業部, 営業一課", text);
            Assert.Contains("Yakushoku 2: 部長, 一般", text);
            Assert.Contains("KyuyoTaikei 1: 01", text);
            Assert.Contains("Sikyubi 2: 月給, 日給", text);
            Assert.Contains("Shain 3: 山田 太郎, 佐藤 花子, 鈴木 一郎", text);
            Assert.Contains("BankAccountInformation 2: みずほ銀行 東京営業部 1234567, 三菱ＵＦＪ銀行 本店 7654321", text);
            Assert.Contains("[Error] : BEYubin が登録されていません。", text);
            Assert.Contains("Yubin: not loaded", text);
        }

        [Fact]
        public void RunDataLoadStopsAtTheFirstErrorAndLeavesTheLaterHelpersUnset()
        {
            // The Pay server is process-wide, so rows left by other tests are cleared before this
            // one sets up its own.
            PayServer.Reset();
            PayServer.Table<BEBumon>().Create(new BEBumon { Code = "100", Name = "本社" });
            // No Yubin row is created, so the second helper is the one that fails.
            PayServer.Table<BEYakushoku>().Create(new BEYakushoku { Code = "10", Name = "部長" });
            var holder = new BEMasterInformation();
            var shown = new List<ShownMessageEventArgs>();
            EventHandler<ShownMessageEventArgs> record = (s, e) => shown.Add(e);
            // Boxes are recorded through a static event; the handler is removed in finally so a
            // failing assertion does not leave it recording later tests.
            MessageBoxRecord.Shown += record;
            try
            {
                // The order matters: Bumon loads, Yubin fails, and Yakushoku after it must never
                // run.
                var helpers = new List<IDataLoadHelper>
                {
                    new BumonLoadHelper(holder, "T"),
                    new YubinLoadHelper(holder, "T"),
                    new YakushokuLoadHelper(holder, "T"),
                };
                Assert.False(helpers.RunDataLoad(null));
            }
            finally
            {
                MessageBoxRecord.Shown -= record;
            }
            Assert.Equal(new[] { "本社" }, holder.BumonList.Select(b => b.Name));
            Assert.Empty(holder.YakushokuList);
            Assert.Null(holder.Yubin);
            // Exactly one box: the run stopped at the first error and showed only that error.
            var box = Assert.Single(shown);
            Assert.Equal(ShownMessageKind.Error, box.Kind);
            Assert.Contains("BEYubin", box.Text);
        }

        [Fact]
        public void KyuyoTaikeiMinimizeLoadKeepsUnchangedSystemsAndFetchesChangedAndNewOnes()
        {
            PayServer.Reset();
            var table = PayServer.Table<BEKyuyoTaikei>();
            table.Create(NewTaikei("01", "F1"));
            table.Create(NewTaikei("02", "F2"));
            table.Create(NewTaikei("04", "F4"));
            // Keisan tables are not among the flags, which is why they stay null after the load.
            var flags = KyuyoTaikeiAcquireFlags.Keisanshiki | KyuyoTaikeiAcquireFlags.Koumoku;

            // 最初の読込は給与体系を丸ごと取得します
            var first = new KyuyoTaikeiLoadFunction(flags, false, true, null);
            Assert.Equal(BusinessStatus.Success, first.EndLoad(first.BeginLoad("T", LoadMasterState.Standard)).Status);
            // This list is handed to the second load as the one the screen already holds.
            var last = (List<BEKyuyoTaikei>)first.LoadedEntity;
            Assert.Equal(3, last.Count);

            // 画面が持っている計算式に印を付けておき、サーバーでは 02 を変更し 03 を追加し 04 を削除します
            last.ForEach(t => t.Keisanshikis[0].Code = "cached");
            // Ids follow creation order here (01 is 1, 02 is 2, 04 is 3), so row 2 is 02 and the
            // erased row 3 is 04.
            var changed = table.Get(2);
            changed.Keisanshikis[0].Code = "F2b";
            Assert.Equal(BusinessStatus.Success, table.Modify(changed, out _));
            table.Create(NewTaikei("03", "F3"));
            table.Erase(3);

            // The previous list lets the load keep unchanged systems: 01 still has the "cached"
            // mark, while 02 (changed) and 03 (new) come from the server.
            var second = new KyuyoTaikeiLoadFunction(flags, false, true, last);
            Assert.Equal(BusinessStatus.Success, second.EndLoad(second.BeginLoad("T", LoadMasterState.Standard)).Status);
            // Single() relies on NewTaikei giving each system exactly one Keisanshiki.
            var loaded = ((List<BEKyuyoTaikei>)second.LoadedEntity).ToDictionary(t => t.TaikeiKihon.Code, t => t.Keisanshikis.Single().Code);
            Assert.Equal("cached", loaded["01"]);
            Assert.Equal("F2b", loaded["02"]);
            Assert.Equal("F3", loaded["03"]);
            Assert.False(loaded.ContainsKey("04"));
            // 取得しなかった部分（計算テーブル）は、取得フラグがなければ作りません
            Assert.All((List<BEKyuyoTaikei>)second.LoadedEntity, t => Assert.Null(t.KeisanTables));
        }

        [Fact]
        public void DemandConditionHandlerNarrowsTheQueryOfALoadFunction()
        {
            PayServer.Reset();
            var table = PayServer.Table<BEBumon>();
            table.Create(new BEBumon { Code = "100", Name = "本社" });
            // Greater than the update time of 110 leaves only 120, so rows are expected to get
            // increasing update times in creation order.
            var since = table.Create(new BEBumon { Code = "110", Name = "営業部" }).UpdateTime;
            table.Create(new BEBumon { Code = "120", Name = "総務部" });

            var function = new BumonLoadFunction(true);
            DemandConditionEventArgs demanded = null;
            // The handler changes the condition it is handed, and the load runs with those
            // changes.
            function.DemandCondition += (s, e) =>
            {
                demanded = e;
                var condition = (BEBumonCondition)e.Condition;
                condition.UpdateTime = since;
                condition.UpdateTimeOperator = WhereQueryOperator.Greater;
            };
            Assert.Equal(BusinessStatus.Success, function.EndLoad(function.BeginLoad("T", LoadMasterState.Sync)).Status);

            Assert.Equal(new[] { "総務部" }, ((List<BEBumon>)function.LoadedEntity).Select(b => b.Name));
            Assert.Equal(LoadMasterType.Bumon, demanded.LoadMasterType);
            Assert.Equal(LoadMasterState.Sync, demanded.State);
            // The handler never sets Children, so its true value was already in the condition
            // before the handler ran.
            Assert.True(((BEBumonCondition)demanded.Condition).Children);
        }

        private static BEKyuyoTaikei NewTaikei(string code, string keisanshiki)
        {
            return new BEKyuyoTaikei
            {
                TaikeiKihon = new BETaikeiKihon { Code = code },
                Keisanshikis = new List<BEKeisanshiki> { new BEKeisanshiki { Code = keisanshiki } },
            };
        }
    }
}
