// Stand-in for the Windows Registry Editor (regedit.exe), which is not here. It does what the
// cleaner asks of it, "regedit /s <file.reg>": it imports a .reg file ("Windows Registry Editor
// Version 5.00" or "REGEDIT4") into the registry, silently. Keys are created, "[-key]" deletes a
// key with its subkeys and "name"=- deletes a value. Value data: "text", dword:, hex:, hex(2):
// (expandable string), hex(7): (multi-string), hex(b): (qword), hex(0): (none); long hex data
// may go on over lines that end in a backslash. Exit code 0 on success, 1 on an error.
namespace Regedit
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Microsoft.Win32;

    public static class Program
    {
        public static int Main(string[] args)
        {
            // Switches are one letter (/s); a path may itself start with a slash.
            string file = args.FirstOrDefault(a => !(a.Length == 2 && (a[0] == '/' || a[0] == '-')));
            if (file == null)
            {
                Console.Error.WriteLine("Usage: regedit /s file.reg");
                return 1;
            }
            try
            {
                RegFile.Import(file.Trim('"'));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("regedit: cannot import " + file + ": " + e.Message);
                return 1;
            }
        }
    }

    public static class RegFile
    {
        private static readonly Dictionary<string, RegistryHive> Hives = new Dictionary<string, RegistryHive>(StringComparer.OrdinalIgnoreCase)
        {
            { "HKEY_LOCAL_MACHINE", RegistryHive.LocalMachine },
            { "HKEY_CLASSES_ROOT", RegistryHive.ClassesRoot },
            { "HKEY_CURRENT_USER", RegistryHive.CurrentUser },
            { "HKEY_USERS", RegistryHive.Users },
            { "HKEY_CURRENT_CONFIG", RegistryHive.CurrentConfig },
        };

        public static void Import(string path)
        {
            List<string> lines = JoinContinuations(File.ReadAllLines(path));
            if (lines.Count == 0 || (lines[0].Trim() != "Windows Registry Editor Version 5.00" && lines[0].Trim() != "REGEDIT4"))
                throw new InvalidDataException("not a registry file");
            RegistryKey key = null;
            try
            {
                foreach (string raw in lines.Skip(1))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith(";"))
                        continue;
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        key?.Close();
                        key = null;
                        string name = line.Substring(1, line.Length - 2);
                        if (name.StartsWith("-"))
                            DeleteKey(name.Substring(1));
                        else
                            key = CreateKey(name);
                        continue;
                    }
                    if (key == null)
                        throw new InvalidDataException("value outside a key: " + line);
                    int end = 1;
                    string valuename = line.StartsWith("@") ? string.Empty : ReadQuoted(line, 0, out end);
                    if (end >= line.Length || line[end] != '=')
                        throw new InvalidDataException("bad value line: " + line);
                    SetValue(key, valuename, line.Substring(end + 1).Trim());
                }
            }
            finally
            {
                key?.Close();
            }
        }

        /// <summary>
        /// Hex data may be split over lines that end in a backslash; they are joined here.
        /// </summary>
        private static List<string> JoinContinuations(string[] lines)
        {
            List<string> joined = new List<string>();
            StringBuilder current = null;
            foreach (string line in lines)
            {
                string text = current == null ? line : line.TrimStart();
                if (current == null)
                    current = new StringBuilder();
                if (text.EndsWith("\\") && !text.TrimStart().StartsWith("["))
                {
                    current.Append(text, 0, text.Length - 1);
                    continue;
                }
                current.Append(text);
                joined.Add(current.ToString());
                current = null;
            }
            if (current != null)
                joined.Add(current.ToString());
            return joined;
        }

        private static void SplitKey(string fullname, out RegistryKey basekey, out string subkey)
        {
            string[] parts = fullname.TrimEnd('\\').Split(new[] { '\\' }, 2);
            RegistryHive hive;
            if (!Hives.TryGetValue(parts[0], out hive))
                throw new InvalidDataException("unknown root key: " + parts[0]);
            basekey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
            subkey = parts.Length > 1 ? parts[1] : string.Empty;
        }

        private static RegistryKey CreateKey(string fullname)
        {
            RegistryKey basekey;
            string subkey;
            SplitKey(fullname, out basekey, out subkey);
            return subkey.Length == 0 ? basekey : basekey.CreateSubKey(subkey);
        }

        private static void DeleteKey(string fullname)
        {
            RegistryKey basekey;
            string subkey;
            SplitKey(fullname, out basekey, out subkey);
            if (subkey.Length > 0)
                basekey.DeleteSubKeyTree(subkey, false);
        }

        private static void SetValue(RegistryKey key, string name, string data)
        {
            if (data == "-")
            {
                key.DeleteValue(name, false);
                return;
            }
            if (data.StartsWith("\""))
            {
                int end;
                key.SetValue(name, ReadQuoted(data, 0, out end), RegistryValueKind.String);
                return;
            }
            if (data.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
            {
                key.SetValue(name, unchecked((int)Convert.ToUInt32(data.Substring(6), 16)), RegistryValueKind.DWord);
                return;
            }
            int colon = data.IndexOf(':');
            string type = colon < 0 ? data : data.Substring(0, colon).ToLowerInvariant();
            byte[] bytes = colon < 0 ? new byte[0] : ParseHex(data.Substring(colon + 1));
            switch (type)
            {
                case "hex":
                    key.SetValue(name, bytes, RegistryValueKind.Binary);
                    break;
                case "hex(0)":
                    key.SetValue(name, bytes, RegistryValueKind.None);
                    break;
                case "hex(2)":
                    // For both headers the stub decodes hex(2) and hex(7) data as UTF-16, while
                    // regedit reads that data in a REGEDIT4 file as ANSI text.
                    key.SetValue(name, Encoding.Unicode.GetString(bytes).TrimEnd('\0'), RegistryValueKind.ExpandString);
                    break;
                case "hex(4)":
                    key.SetValue(name, BitConverter.ToInt32(bytes, 0), RegistryValueKind.DWord);
                    break;
                case "hex(7)":
                    string text = Encoding.Unicode.GetString(bytes);
                    int stop = text.IndexOf("\0\0");
                    text = stop < 0 ? text.TrimEnd('\0') : text.Substring(0, stop);
                    key.SetValue(name, text.Length == 0 ? new string[0] : text.Split('\0'), RegistryValueKind.MultiString);
                    break;
                case "hex(b)":
                    key.SetValue(name, BitConverter.ToInt64(bytes, 0), RegistryValueKind.QWord);
                    break;
                // Only the types handled above are read, and any other, such as hex(5), throws
                // here; regedit accepts hex(n) data for any type number.
                default:
                    throw new InvalidDataException("unknown value type: " + data);
            }
        }

        private static byte[] ParseHex(string text)
        {
            return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(b => Convert.ToByte(b.Trim(), 16))
                .ToArray();
        }

        /// <summary>
        /// Reads the quoted string that starts at start, undoing the \\ and \" escapes; end is
        /// the index after the closing quote.
        /// </summary>
        private static string ReadQuoted(string line, int start, out int end)
        {
            if (line[start] != '"')
                throw new InvalidDataException("expected a quoted string: " + line);
            StringBuilder text = new StringBuilder();
            for (int i = start + 1; i < line.Length; i++)
            {
                if (line[i] == '\\' && i + 1 < line.Length)
                {
                    text.Append(line[++i]);
                }
                else if (line[i] == '"')
                {
                    end = i + 1;
                    return text.ToString();
                }
                else
                {
                    text.Append(line[i]);
                }
            }
            throw new InvalidDataException("unterminated string: " + line);
        }
    }
}
