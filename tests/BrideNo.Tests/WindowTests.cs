/*
 * Opens the window in detect mode and checks the shipped state: the product definitions and their
 * order, the product code of the first definition's update, the startup log, and the shell open
 * command registered for backup files.
 */
using System.Linq;
using BrideNo;
using Xunit;

namespace BrideNo.Tests
{
    public class WindowTests
    {
        [Fact]
        public void WindowOpensWithTheShippedDefinitions()
        {
            Machine.Reset("open");
            // Parsed after Reset, so detect mode is already on when the window's Load runs its
            // start mode.
            Program.ReadArguments(new[] { "-adminmode", "-detectmode" });
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                var spm = Machine.Get<EvvovikProductManager>(form, "SPM");
                string[] groups = { "CEREC", "EvvovikConnect", "CERECOrtho", "CERECPremium", "CERECPremiumCAM", "inLab", "inLabCAM", "EvvovikConnectCenter", "LicenseManager", "SiConfig", "EvvovikCert", "DrOmni", "OmnicamHeater", "OmnicamNetworkConfigurator", "DXD COM Converter (SiRSTConvSrv)", "CodeMeter", "CADCAMDrivers", "IDSUEye" };
                // Assert.Equal compares the sequences in order, so the definitions must appear
                // exactly in this order.
                Assert.Equal(groups, spm.EvvovikProductDefinitions.Select(d => d.AppProductName));
                // An update entry keeps its own product code.
                Assert.Equal("{E7A0FF01-0000-4000-8000-00000000FF01}", spm.EvvovikProductDefinitions[0].EvvovikProductUpdateDefinitions.Single().ProductCode);
                Assert.Contains("DetectMode: True", Machine.Log(form));
                // No SPM1003 entry may appear in the startup log.
                Assert.DoesNotContain("SPM1003", Machine.Log(form));
                // Opening a backup starts this executable; its path is quoted, spaces and all.
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Classes\EvvovikProductManager\shell\open\command"))
                    Assert.Equal("\"" + System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName + "\" -restorefile:\"%1\"", key.GetValue(string.Empty));
            }
        }
    }
}
