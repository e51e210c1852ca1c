/*
 * Exercises SiCASDongle when every CodeMeter access fails: finding boxes, unlocking, firmware
 * version checks, reading information, key activation and the file buffer. Each test builds a
 * dongle and asserts the empty, false or zero result.
 */
using System;
using NASDongle;
using Xunit;

namespace Dongle.Tests
{
  // The CodeMeter stand-in refuses every access: no handle, no box, no entry.
  public class SiCASDongleTests
  {
    private const uint FirmCode = 101512;

    [Fact]
    public void GetBoxesFindsNoDongle()
    {
      Assert.Empty(new SiCASDongle(FirmCode).getBoxes(true, 100617));
    }

    [Fact]
    public void CheckDongleFACLeavesTheDongleUnlocked()
    {
      // The dongle starts locked so the check must clear the flag.
      var dongle = new SiCASDongle(0x1234, 3000001) { IsLocked = true };
      dongle.CheckDongleFAC();
      Assert.False(dongle.IsLocked);
    }

    [Fact]
    public void CheckDongleFirmwareVersionTakesAnUnreadableVersionAsZero()
    {
      var dongle = new SiCASDongle(FirmCode);
      // Versions 1.0 and 0.0 lie on either side of a version read as zero, so the two results
      // differ.
      Assert.True(dongle.CheckDongleFirmwareVersion(new Version(1, 0)));
      Assert.False(dongle.CheckDongleFirmwareVersion(new Version(0, 0)));
    }

    [Fact]
    public void FillDongleInformationsStoresAnEmptyItem()
    {
      var dongle = new SiCASDongle(FirmCode);
      dongle.FillDongleInformations(FirmCode, false);
      Assert.Empty(dongle.FirmCodeItems.Products);
      // The stored firm code is 0, not the one passed, since nothing could be read.
      Assert.Equal(0, dongle.FirmCodeItems.FirmCode);
      Assert.False(dongle.IsLocked);
    }

    [Fact]
    public void DoActivateKeyWritesNothing()
    {
      Assert.False(new SiCASDongle(FirmCode).doActivateKey("<opf/>"));
    }

    [Fact]
    public void GetFileBufferIsEmpty()
    {
      Assert.Equal(string.Empty, new SiCASDongle(0x1234, 3000001).getFileBuffer(new uint[] { FirmCode }));
    }
  }
}
