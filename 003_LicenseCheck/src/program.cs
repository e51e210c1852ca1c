/*
 * Looks for CodeMeter containers on the local machine or LAN under two firm codes, and if the
 * second answers, checks every product code given on the command line against both. A shared Api
 * instance opens each handle. checkProductCode prints one "code:0" or "code:1" token per argument.
 * The exit code is 1 without arguments or when neither firm code answers, otherwise 0.
 */
using System;
using CodeMeter;

namespace LicenseCheck
{
  class LicenseCheck
  {
    private static Api cmApi = new Api();

    static int Main(string[] args)
    {
      bool evvovikDongleFound = false;
      bool telrarexDongleFound = false;
      
      if (args.Length == 0)
      {
        Console.WriteLine("Fehler: Keine Parameter angegeben!");
        Console.WriteLine("Benutzung: LicenseCheck.exe <ProduktCode1> <ProduktCode2> ... <ProduktCodeN>");
        return 1;
      }

      HCMSysEntry hcmE;
      CmAccess cmAccess = new CmAccess();
      cmAccess.Ctrl = CmAccess.Option.NoUserLimit;
      cmAccess.FirmCode = 100617;

      hcmE = cmApi.CmAccess(CmAccessOption.LocalLan, cmAccess);

      if (hcmE == null) cmApi.CmRelease(hcmE);
      if (hcmE != null)
      {
        evvovikDongleFound = true;
        cmApi.CmRelease(hcmE);
      }

      cmAccess.FirmCode = 101512;
      hcmE = cmApi.CmAccess(CmAccessOption.LocalLan, cmAccess);
      if (hcmE == null) cmApi.CmRelease(hcmE);
      if (hcmE != null) telrarexDongleFound = true;

      // Only the first firm code answered, so the program exits with 0 and checks no product
      // codes.
      if (evvovikDongleFound && !telrarexDongleFound)
      {
        Console.WriteLine("Info: Telrarex Dongle gefunden");
        return 0;
      }
      // Reached only when neither firm code answered, since the first-only case returned above.
      if (!telrarexDongleFound)
      {
        Console.WriteLine("Fehler: Kein(e) Evvovik Dongle gefunden");
        cmApi.CmRelease(hcmE);
        return 1;
      }

      // Falls Evvovik Dongle gefunden wurde, dann für jeden übergebenen 
      // ProductCode in die Vatiriable args prüfen, ob dieser im Dongle enthalten ist.
      if (telrarexDongleFound)
      {
        LicenseCheck licenseCheck = new LicenseCheck();
        foreach (String productCode in args)
        {
          licenseCheck.checkProductCode(productCode, hcmE);
        }
      }

      return 0;
    }

    /// <summary>
    /// A code counts as found if either firm code grants it; both firm codes are queried on every
    /// call.
    /// </summary>
    private void checkProductCode(String productCode, HCMSysEntry hcmE)
    {
      bool productCodeFound = false;
      
      // Non-numeric text throws FormatException and values above 4294967295 throw
      // OverflowException, ending the run.
      UInt32 productCodeUInt32 = Convert.ToUInt32(productCode);
      
      CmAccess cmAccess = new CmAccess();
      cmAccess.Ctrl = CmAccess.Option.NoUserLimit;

      cmAccess.FirmCode = 101512;
      cmAccess.ProductCode = productCodeUInt32;
      hcmE = cmApi.CmAccess(CmAccessOption.LocalLan, cmAccess);
      if (hcmE != null) productCodeFound = true;

      cmAccess.FirmCode = 100617;
      cmAccess.ProductCode = productCodeUInt32;
      hcmE = cmApi.CmAccess(CmAccessOption.LocalLan, cmAccess);
      if (hcmE != null) productCodeFound = true;

      // Tokens share one output line with a trailing space, e.g. "42:1 57:0 " for two arguments.
      if (!productCodeFound) Console.Write("{0}:0 ", productCode);
      if (productCodeFound) Console.Write("{0}:1 ", productCode); 
    }

  }
}
