// Stand-in for the CodeMeter runtime API (a third-party licence runtime that is not served).
// It is a licence runtime with no runtime, no box and no licence behind it: it always refuses,
// never grants an access handle, lists no box and no entry, and its last error says why.
using System;

namespace CodeMeter
{
  public enum CmAccessOption : uint
  {
    Local = 0,
    Lan = 1,
    LocalLan = 2
  }

  public class CmAccess
  {
    [Flags]
    public enum Option : uint
    {
      None = 0,
      CMAC_NO_USER_NOTIFICATION = 0x0010,
      CMAC_USE_DEFAULT_PROGRESS = 0x0020,
      CMAC_ROC = 0x0040,
      NoUserLimit = 0x0100,
      WaitUpTo5SecsIfCmStickIsRemoved = 0x0800
    }

    public Option Ctrl;
    public uint FirmCode;
    public uint ProductCode;
    public CmBoxInfo BoxInfo = new CmBoxInfo();
  }

  public class CmAccess2 : CmAccess
  {
  }

  /// <summary>An access handle; the stand-in never grants one, so every handle is invalid.</summary>
  public sealed class HCMSysEntry
  {
  }

  public class CmBoxInfo
  {
    public byte MajorVersion;
    public byte MinorVersion;
    public ushort BoxMask;
    public uint SerialNumber;
  }

  public class CmTime
  {
    public ushort Year;
    public ushort Month;
    public ushort Day;
    public ushort Hours;
    public ushort Minutes;
    public ushort Seconds;
    public uint SecondsSince01_01_2000;
  }

  public class CmBoxEntry
  {
    public uint ProductCode;
  }

  public class CmBoxEntry2 : CmBoxEntry
  {
    public uint SetPios;
    public uint FirmAccessCounter;
    public uint UnitCounter;
    public uint LicenseQuantity;
    public uint UsagePeriodLifeTime;
    public string FirmItemText;
    public CmTime UsagePeriodStartTime = new CmTime();
    public CmTime ExpirationTime = new CmTime();
    public CmTime ActivationTime = new CmTime();
  }

  public class CmEntryData
  {
    public uint Ctrl;
    public uint DataLen;
    public byte[] Data;
  }

  public class CmVersion
  {
    public uint Version;
    public uint SubVersion;
  }

  public class CmFas
  {
  }

  [Flags]
  public enum CmGetBoxesOption : uint
  {
    None = 0,
    CMGB_BY_FIRM_CODE = 0x0001
  }

  [Flags]
  public enum CmGetBoxContentsOption : uint
  {
    None = 0,
    CMGC_BY_FIRM_CODE = 0x0001,
    CMGC_INTERNAL_USE6 = 0x0040
  }

  public enum CmGetInfoOption : uint
  {
    CMGI_VERSION = 1,
    CMGI_FIRM_VERSION = 2,
    CMGI_PIO_CONTENT = 3
  }

  public enum CmEntryControl : uint
  {
    CMEC_SEMANTICS_TEXTCODE = 1,
    CMEC_SEMANTICS_ORDERCODE = 2
  }

  public enum CmPioEntryType : uint
  {
    CMEC_TYPE_CMWACTADDLICENSE = 1
  }

  public enum CmExecuteRemoteUpdateOption : uint
  {
    RU_WRITE_LICENSE_UPDATE = 1
  }

  public enum CmGetContextFileOption : uint
  {
    CM_DONGLE_OPF = 1
  }

  public class Api
  {
    public const uint CMERROR_NO_ERROR = 0;
    public const uint CMERROR_NO_RUNTIME = 101;
    public const uint CMERROR_INVALID_HANDLE = 105;

    private uint lastError;

    /// <summary>
    /// The real API returns an access handle when a runtime is reachable and a matching licence
    /// exists. This stub returns null for every option and access value, and records the no-runtime
    /// code as the last error.
    /// </summary>
    public HCMSysEntry CmAccess(CmAccessOption option, CmAccess access)
    {
      lastError = CMERROR_NO_RUNTIME;
      return null;
    }

    public HCMSysEntry CmAccess2(CmAccessOption option, CmAccess2 access)
    {
      lastError = CMERROR_NO_RUNTIME;
      return null;
    }

    public bool CmRelease(HCMSysEntry entry)
    {
      lastError = CMERROR_INVALID_HANDLE;
      return false;
    }

    public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry, CmGetBoxesOption option)
    {
      lastError = CMERROR_INVALID_HANDLE;
      return new CmBoxInfo[0];
    }

    public CmBoxEntry[] CmGetBoxContents(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box)
    {
      lastError = CMERROR_INVALID_HANDLE;
      return new CmBoxEntry[0];
    }

    public CmBoxEntry2[] CmGetBoxContents2(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box)
    {
      lastError = CMERROR_INVALID_HANDLE;
      return new CmBoxEntry2[0];
    }

    /// <summary>Returns the requested info object (CmVersion, CmBoxInfo, CmEntryData[]), or null on failure.</summary>
    public object CmGetInfo(HCMSysEntry entry, CmGetInfoOption option)
    {
      lastError = CMERROR_INVALID_HANDLE;
      return null;
    }

    public bool CmExecuteRemoteUpdate(HCMSysEntry entry, CmExecuteRemoteUpdateOption option, string remoteUpdate, string password, out CmFas[] fas)
    {
      lastError = CMERROR_INVALID_HANDLE;
      fas = new CmFas[0];
      return false;
    }

    public bool CmSetRemoteUpdateBuffer(HCMSysEntry entry, string remoteUpdate)
    {
      lastError = CMERROR_INVALID_HANDLE;
      return false;
    }

    public bool CmGetRemoteContextBuffer(HCMSysEntry entry, CmGetContextFileOption option, uint[] firmCodes, out string buffer)
    {
      lastError = CMERROR_INVALID_HANDLE;
      buffer = string.Empty;
      return false;
    }

    public uint CmGetLastErrorCode()
    {
      return lastError;
    }

    public string CmGetLastErrorText()
    {
      // No call here sets lastError back to zero, so "No error." comes only before the first call.
      // The texts are fixed: the real runtime describes each error code, while here every code
      // other than 0 and 101 gets the invalid-handle text.
      switch (lastError)
      {
        case CMERROR_NO_ERROR: return "No error.";
        case CMERROR_NO_RUNTIME: return "No CodeMeter runtime is installed on this machine, so no CmContainer can be accessed.";
        default: return "The handle is invalid: no access to a CmContainer was granted.";
      }
    }
  }
}
