// Stand-in for the CodeMeter runtime API (a third-party licence runtime that is not served).
// It is a licence runtime with no runtime, no box and no licence behind it: it always refuses,
// never grants an access handle, and its last error says why.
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
      NoUserLimit = 0x0100,
      WaitUpTo5SecsIfCmStickIsRemoved = 0x0800
    }

    public Option Ctrl;
    public uint FirmCode;
    public uint ProductCode;
  }

  /// <summary>An access handle; the stand-in never creates one.</summary>
  public sealed class HCMSysEntry
  {
    private HCMSysEntry()
    {
    }
  }

  public class Api
  {
    public const uint CMERROR_NO_ERROR = 0;
    public const uint CMERROR_NO_RUNTIME = 101;
    public const uint CMERROR_INVALID_HANDLE = 105;

    private uint lastError;

    public HCMSysEntry CmAccess(CmAccessOption option, CmAccess access)
    {
      lastError = CMERROR_NO_RUNTIME;
      return null;
    }

    public bool CmRelease(HCMSysEntry entry)
    {
      lastError = CMERROR_INVALID_HANDLE;
      return false;
    }

    public uint CmGetLastErrorCode()
    {
      return lastError;
    }

    public string CmGetLastErrorText()
    {
      switch (lastError)
      {
        case CMERROR_NO_ERROR: return "No error.";
        case CMERROR_NO_RUNTIME: return "No CodeMeter runtime is installed on this machine, so no CmContainer can be accessed.";
        default: return "The handle is invalid: no access to a CmContainer was granted.";
      }
    }
  }
}
