/*
 * Invokes LicenseCheck's non-public static Main by reflection while capturing Console output, then
 * checks the exit code and the German messages. It covers a run with no arguments and a run with
 * product codes on a machine without a dongle.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace LicenseCheck.Tests
{
  public class LicenseCheckTests
  {
    // Runs the program's own Main as "LicenseCheck.exe args" and returns its exit code and output.
    private static (int code, string output) Run(params string[] args)
    {
      // Main is looked up by name on the type LicenseCheck.LicenseCheck; renaming either makes
      // GetMethod return null.
      var main = Assembly.Load("LicenseCheck").GetType("LicenseCheck.LicenseCheck")
        .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
      // The previous writer is put back in finally, so later output goes to the console even if
      // Main throws. Invoke wraps such exceptions in TargetInvocationException.
      var previous = Console.Out;
      var writer = new StringWriter();
      Console.SetOut(writer);
      try
      {
        return ((int)main.Invoke(null, new object[] { args }), writer.ToString());
      }
      finally
      {
        Console.SetOut(previous);
      }
    }

    [Fact]
    public void WithoutArgumentsPrintsUsageAndFails()
    {
      var (code, output) = Run();
      Assert.Equal(1, code);
      Assert.Contains("Benutzung: LicenseCheck.exe", output);
    }

    [Fact]
    public void WithProductCodesReportsNoDongleAndFails()
    {
      // Both arguments are taken as product codes; with no dongle attached the program reports
      // none found and returns 1.
      var (code, output) = Run("12", "34");
      Assert.Equal(1, code);
      Assert.Contains("Kein(e) Evvovik Dongle gefunden", output);
    }
  }
}
