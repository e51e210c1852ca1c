/*
 * Writes registry keys and values into a .reg text file. The constructor creates the file and
 * writes its version line. ExportKey and ExportValue append sections in call order, and EndExport
 * closes the writer, so it must come last. Each key path is resolved twice: OpenKey maps its short
 * root to a hive in the 64-bit view, and FullName maps it to the long root name used in section
 * headers. _currentKey remembers the last header written, so ExportValue calls on the same key in
 * a row share one section. Values of kinds other than the six handled in WriteValue are skipped.
 */
namespace BrideNo
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Microsoft.Win32;

    /// <summary>
    /// Writes the registry keys and values asked for into a .reg file in regedit's format
    /// (version 5.00, UTF-16), which "regedit /s" imports again. Keys are named with the short
    /// roots HKLM, HKCR, HKCU or HKU, e.g. "HKLM\SOFTWARE\X".
    /// </summary>
    public class RegistryExporter
    {
        private readonly StreamWriter _writer;
        /// <summary>
        /// Full name of the key whose header was written last. It starts empty, so the first
        /// ExportValue always writes a header. The comparison is ordinal, so "HKLM\Software\X" and
        /// "HKLM\SOFTWARE\X" get separate headers.
        /// </summary>
        private string _currentKey = string.Empty;

        public RegistryExporter(string regfilename)
        {
            // false overwrites an existing file. Encoding.Unicode is UTF-16 little-endian, and
            // StreamWriter puts its byte order mark before the first line.
            this._writer = new StreamWriter(regfilename, false, Encoding.Unicode);
            // The version line has to come first, before any section.
            this._writer.WriteLine("Windows Registry Editor Version 5.00");
        }

        /// <summary>
        /// Writes the key with all its values and subkeys; a missing key writes nothing.
        /// </summary>
        public void ExportKey(string keypath)
        {
            // Opens the key read-only. An unknown root throws ArgumentException before anything is
            // written, and a missing subkey gives null.
            using (RegistryKey key = OpenKey(keypath))
            {
                if (key != null)
                    this.WriteKey(FullName(keypath), key);
            }
        }

        /// <summary>
        /// Writes one value of the key; a missing key or value writes nothing.
        /// </summary>
        public void ExportValue(string keypath, string valuename)
        {
            using (RegistryKey key = OpenKey(keypath))
            {
                // A null value name stands for the key's default value, which GetValueNames lists
                // as "". The match ignores case, as registry value names do.
                if (key == null || !key.GetValueNames().Contains(valuename ?? string.Empty, StringComparer.OrdinalIgnoreCase))
                    return;
                // Only a different key starts a new section, so "HKLM\X" with values a then b
                // gives one [HKEY_LOCAL_MACHINE\X] header.
                if (this._currentKey != FullName(keypath))
                    this.WriteHeader(FullName(keypath));
                this.WriteValue(key, valuename ?? string.Empty);
            }
        }

        /// <summary>
        /// Ends the file with an empty line. Any export after this writes to a closed writer and
        /// throws.
        /// </summary>
        public void EndExport()
        {
            this._writer.WriteLine();
            this._writer.Close();
        }

        /// <summary>
        /// Writes depth-first: the header, then the key's values, then each subkey's section. For
        /// example, X with subkey Y gives [..\X], X's values, then [..\X\Y].
        /// </summary>
        private void WriteKey(string fullname, RegistryKey key)
        {
            this.WriteHeader(fullname);
            foreach (string valuename in key.GetValueNames())
                this.WriteValue(key, valuename);
            foreach (string subkeyname in key.GetSubKeyNames())
            {
                // A subkey removed between listing and opening comes back null and is skipped.
                using (RegistryKey subkey = key.OpenSubKey(subkeyname))
                {
                    if (subkey != null)
                        this.WriteKey(fullname + "\\" + subkeyname, subkey);
                }
            }
        }

        /// <summary>
        /// The empty line separates each section from the one before it.
        /// </summary>
        private void WriteHeader(string fullname)
        {
            this._currentKey = fullname;
            this._writer.WriteLine();
            this._writer.WriteLine("[" + fullname + "]");
        }

        private void WriteValue(RegistryKey key, string valuename)
        {
            // Keeps %NAME% references in expandable strings as stored instead of expanding them.
            object value = key.GetValue(valuename, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
            string data;
            switch (key.GetValueKind(valuename))
            {
                case RegistryValueKind.String:
                    data = Quote((string)value);
                    break;
                case RegistryValueKind.DWord:
                    // GetValue returns an int, and the unchecked cast keeps its bit pattern, so -1
                    // is written as dword:ffffffff.
                    data = "dword:" + unchecked((uint)Convert.ToInt32(value)).ToString("x8");
                    break;
                case RegistryValueKind.QWord:
                    // Byte order as BitConverter gives it, so on little-endian machines 1 is
                    // written as 01,00,00,00,00,00,00,00.
                    data = "hex(b):" + Hex(BitConverter.GetBytes(Convert.ToInt64(value)));
                    break;
                case RegistryValueKind.ExpandString:
                    // UTF-16 bytes plus a closing null, so "A" is written as hex(2):41,00,00,00.
                    data = "hex(2):" + Hex(Encoding.Unicode.GetBytes((string)value + "\0"));
                    break;
                case RegistryValueKind.MultiString:
                    // Each string gets a null, then one more null closes the list, so {"a","b"} is
                    // written as 61,00,00,00,62,00,00,00,00,00.
                    data = "hex(7):" + Hex(Encoding.Unicode.GetBytes(string.Concat(((string[])value).Select(s => s + "\0")) + "\0"));
                    break;
                case RegistryValueKind.Binary:
                    data = "hex:" + Hex((byte[])value);
                    break;
                default:
                    // None and Unknown kinds write no line at all.
                    return;
            }
            // An empty name is written as @, the default value.
            this._writer.WriteLine((valuename.Length == 0 ? "@" : Quote(valuename)) + "=" + data);
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so a quote's escape backslash isn't
        /// doubled too: a"b\c becomes "a\"b\\c".
        /// </summary>
        private static string Quote(string text) => "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        private static string Hex(byte[] bytes) => string.Join(",", bytes.Select(b => b.ToString("x2")));

        /// <summary>
        /// ShortRoots, LongRoots and Hives are parallel arrays: the index RootIndex returns picks
        /// the same root from each.
        /// </summary>
        private static readonly string[] ShortRoots = { "HKLM", "HKCR", "HKCU", "HKU" };
        private static readonly string[] LongRoots = { "HKEY_LOCAL_MACHINE", "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_USERS" };
        private static readonly RegistryHive[] Hives = { RegistryHive.LocalMachine, RegistryHive.ClassesRoot, RegistryHive.CurrentUser, RegistryHive.Users };

        private static int RootIndex(string root)
        {
            // Matches without regard to case, so "hklm" works. Long names such as
            // HKEY_LOCAL_MACHINE are rejected.
            int index = Array.IndexOf(ShortRoots, root.ToUpper());
            if (index < 0)
                throw new ArgumentException("Unknown registry root: " + root);
            return index;
        }

        private static string FullName(string keypath)
        {
            // Splits only at the first backslash, so "HKLM\SOFTWARE\X\" gives "HKLM" and
            // "SOFTWARE\X", then HKEY_LOCAL_MACHINE\SOFTWARE\X.
            string[] parts = keypath.TrimEnd('\\').Split(new[] { '\\' }, 2);
            string root = LongRoots[RootIndex(parts[0])];
            return parts.Length > 1 ? root + "\\" + parts[1] : root;
        }

        private static RegistryKey OpenKey(string keypath)
        {
            string[] parts = keypath.TrimEnd('\\').Split(new[] { '\\' }, 2);
            // The 64-bit view lets a 32-bit process read the native keys instead of the redirected
            // WOW6432Node ones.
            RegistryKey basekey = RegistryKey.OpenBaseKey(Hives[RootIndex(parts[0])], RegistryView.Registry64);
            // A path with only a root returns the root key itself.
            return parts.Length > 1 ? basekey.OpenSubKey(parts[1]) : basekey;
        }
    }
}
