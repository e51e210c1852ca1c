/*
 * Checks that CmReader.Create throws CmReaderInitializationException on a machine without a
 * CodeMeter runtime, giving the runtime's error text after a fixed prefix.
 */
using Evvovik.DentalPortal.Common.Tools.WibuCodeMeterReader;
using Xunit;

namespace Dongle.Tests
{
  public class CmReaderTests
  {
    [Fact]
    public void CreateFailsWithTheRuntimesErrorText()
    {
      var e = Assert.Throws<CmReaderInitializationException>(() => CmReader.Create());
      Assert.Equal("CmReader initialization failed: No CodeMeter runtime is installed on this machine, so no CmContainer can be accessed.", e.Message);
    }
  }
}
