/*
 * Checks the rules that the jobs' results depend on: detection limited to selected product codes,
 * uncatalogued products of a group, the version check, protection of the package cache root, and
 * manager log events. Some tests go through the window; the others construct EvvovikProductManager
 * directly after Machine.Reset, which writes the shell folders that the manager's constructor
 * reads.
 */
using System.Collections.Generic;
using System.IO;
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
            // Only the inLab code is selected, so the installed CEREC product must not be listed.
            Program.ReadArguments(new[] { "-adminmode", "-productcodes:{E7A00006-0000-4000-8000-000000000006}" });
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                Machine.Call(form, "StartFindClick", null, null);
                Machine.Wait(form);
                Assert.Equal(new[] { "inLab SW 22.0.0.5" }, Machine.Get<BetterListView>(form, "ProductsBLV").Items.Select(i => i.Text));
            }
        }

        [Fact]
        public void DetectionAddsUncataloguedProductsOfTheGroup()
        {
            string root = Machine.Reset("generic");
            // Installed under a product code that the test expects the catalog not to contain.
            Machine.Install("{E7A0AAAA-0000-4000-8000-00000000AAAA}", "CEREC Guide SW 2.0.0.7", root, "CEREC Guide", "CEREC Guide");
            // Restricts detection to the CEREC group, to which this product must be added.
            Program.ReadArguments(new[] { "-adminmode", "-productgroup:CEREC" });
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                Machine.Call(form, "StartFindClick", null, null);
                Machine.Wait(form);
                BetterListViewItem row = Assert.Single(Machine.Get<BetterListView>(form, "ProductsBLV").Items);
                Assert.Equal(new[] { "CEREC Guide SW 2.0.0.7", "2.0.0" }, new[] { 0, 3 }.Select(i => row.SubItems[i].Text));
                // Mono's registry gives subkey names in lower case.
                Assert.Equal("{E7A0AAAA-0000-4000-8000-00000000AAAA}", row.SubItems[2].Text, ignoreCase: true);
            }
        }

        [Fact]
        public void TheVersionCheckFindsTheInstalledVersionAndKeepsTheCatalog()
        {
            string root = Machine.Reset("version");
            Machine.Install("{E7A00001-0000-4000-8000-000000000001}", "CEREC SW 5.3.1.123", root, "CEREC", "CEREC");
            EvvovikProductManager spm = new EvvovikProductManager();
            Assert.True(spm.IsProductVersionInstalled("CEREC SW", "5.3.1"));
            // The definition must still be found by its code after the version check.
            Assert.NotNull(spm.GetProductDefinition("{E7A00001-0000-4000-8000-000000000001}"));
        }

        [Fact]
        public void ThePackageCacheRootIsNeitherDeletedNorDeletable()
        {
            Machine.Reset("cache");
            // Mixed separators; with MONO_IOMAP mapping backslashes this names the folder created
            // by Machine's static constructor.
            string cache = Machine.Root + "/ProgramData\\Package Cache";
            // Even a recursive delete of the cache root must leave the folder in place.
            EvvovikProductManager.DeleteDirectory(cache, true);
            Assert.True(Directory.Exists(Machine.Root + "/ProgramData/Package Cache"));
            Assert.False(new EvvovikProductManager().IsNoSystemDirectory(cache));
        }

        [Fact]
        public void ManagerLogEntriesReachItsListeners()
        {
            Machine.Reset("log");
            Assert.Contains(LogEntriesOfAFailedLookup(), e => e.Contains("SPM1004"));
        }

        /// <summary>
        /// Kept apart from the test so the manager's static folders are read after Machine set
        /// them (Mono may initialise a type when it compiles the method that uses it).
        /// </summary>
        private static List<string> LogEntriesOfAFailedLookup()
        {
            List<string> entries = new List<string>();
            EvvovikProductManager.LogUpdate listener = entries.Add;
            // The listener is a static event, so it hears every manager in the process.
            EvvovikProductManager.OnLogUpdate += listener;
            try
            {
                // A lookup the test expects to fail, which should log an SPM1004 entry.
                new EvvovikProductManager().CheckProductDefinitions("{00000000-0000-0000-0000-000000000000}");
            }
            finally
            {
                // Unsubscribed in finally so that later managers cannot write into this list, even
                // if the check throws.
                EvvovikProductManager.OnLogUpdate -= listener;
            }
            return entries;
        }
    }
}
