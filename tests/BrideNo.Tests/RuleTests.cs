using System.Collections.Generic;
using System.Linq;
using BrideNo;
using ComponentOwl.BetterListView;
using Xunit;

namespace BrideNo.Tests
{
    /// <summary>
    /// Rules the jobs' results rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void DetectionChecksOnlyTheSelectedProductCodes()
        {
            string root = Machine.Reset("selected");
            Machine.Install("{E7A00001-0000-4000-8000-000000000001}", "CEREC SW 5.3.1.123", root, "CEREC", "CEREC");
            Machine.Install("{E7A00006-0000-4000-8000-000000000006}", "inLab SW 22.0.0.5", root, "inLab", "inLab");
            Program.ReadArguments(new[] { "-adminmode", "-productcodes:{E7A00006-0000-4000-8000-000000000006}" });
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                Machine.Call(form, "StartFindClick", null, null);
                Machine.Wait(form);
                Assert.Equal(new[] { "inLab SW 22.0.0.5" }, Machine.Get<BetterListView>(form, "ProductsBLV").Items.Select(i => i.Text));
            }
        }

        [Fact]
        public void ManagerLogEntriesReachItsListeners()
        {
            Machine.Reset("log");
            List<string> entries = new List<string>();
            EvvovikProductManager.LogUpdate listener = entries.Add;
            EvvovikProductManager.OnLogUpdate += listener;
            try
            {
                new EvvovikProductManager().CheckProductDefinitions("{00000000-0000-0000-0000-000000000000}");
            }
            finally
            {
                EvvovikProductManager.OnLogUpdate -= listener;
            }
            Assert.Contains(entries, e => e.Contains("SPM1004"));
        }
    }
}
