/*
 * Reads single text values out of a compressed configuration file: GetCfgValue drops a fixed
 * 28-byte header, inflates the rest with zlib, and looks for the parameter name encoded as UTF-16.
 * The value is read at a fixed distance after the end of the name, as a length byte followed by
 * two bytes per character.
 */
namespace ZLibCfg
{
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using Ionic.Zlib;
    using Ionic.Zip;
    using System;

    public class ZLibCfg
    {
        /// <summary>
        /// Uppercase hex, two characters per byte: { 0x0A, 0xFF } becomes "0AFF".
        /// </summary>
        private static string ByteArrayToString(byte[] buffer)
        {
            StringBuilder hex = new StringBuilder(buffer.Length * 2);
            foreach (byte b in buffer)
            {
                hex.Append(b.ToString("X2"));             
            }
            return hex.ToString();            
        }

        /// <summary>
        /// Copies the raw UTF-16 code units of the string, two bytes per character, in the
        /// machine's byte order.
        /// </summary>
        private static byte[] StringToByteArray(string inputstring)
        {
            byte[] strbytes = new byte[inputstring.Length * 2];
            System.Buffer.BlockCopy(inputstring.ToCharArray(), 0, strbytes, 0 , strbytes.Length );
            return strbytes;  
        }

        public static string GetCfgValue(string cfgfilename, string parametername)
        {
            if (!MyFileExists(cfgfilename)) return string.Empty;

            byte[] src = File.ReadAllBytes(cfgfilename);
            // A file shorter than 28 bytes gives a negative array size and throws;
            // DetermineDataFolderLocation catches that and logs it.
            byte[] dest = new byte[src.Length - 28];
            System.Buffer.BlockCopy(src, 28, dest, 0, src.Length - 28);
            byte[] decompressed = ZlibStream.UncompressBuffer(dest);
            
            return SearchParameterValue(parametername, decompressed);           
        }

        private static string SearchParameterValue(string searchstring, byte[] decompressed)
        {
            string retval = string.Empty;
            if (decompressed.Length <= 0) return retval;
            if (string.IsNullOrEmpty(searchstring)) return retval;
            byte[] sequence = UnicodeEncoding.Unicode.GetBytes(searchstring);
            int position = 0;
            // On success, position points at the last byte of the matched name, which is the base
            // for the fixed +9 offset to the value.
            bool bFound = ContainsSequence(decompressed, sequence, ref position);
            if (bFound)
            {
                retval = GetStringFromUnicodeBuffer(decompressed, position + 9);
            }
            return retval;
        }

        private static bool ContainsSequence(byte[] buffer, byte[] sequence, ref int position)
        {
            int match = 0;
            position = 0;
            while (position < buffer.Length)
            {
                byte b = buffer[position];
                if (b == sequence[match])
                {
                    if (match == sequence.Length - 1)
                        return true;
                    else
                        match++;
                }
                else if (match != 0)
                {
                    // After a partial match breaks, the scan rewinds so it resumes one byte after
                    // where that match began. For buffer "AAB" and sequence "AB", the miss at
                    // index 1 restarts there, and the match ends at index 2.
                    position -= match;
                    match = 0;
                }
                position++;
            }
            return false;
        }

        private static string GetStringFromUnicodeBuffer(byte[] buffer, int valueposition)
        {
            // The byte at +3 is the character count. Characters are taken from every second byte
            // starting at +4, so each character comes from a single byte; a count of 3 reads
            // offsets +4, +6 and +8.
            byte stringlength = buffer[valueposition + 3];
            int displaylength = Convert.ToInt32(stringlength) * 2;
            string mystring = string.Empty;
            for (int x = 0; x <displaylength; x=x+2)
            {
                mystring = mystring + (char)buffer[valueposition + 4 + x];
            }           
            return mystring;
        }

        public static bool MyFileExists(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                FileInfo fixinfo = new FileInfo(filename);
                return fixinfo.Exists;
            }
            return false;
        }

        private HashAlgorithm alg = new SHA256CryptoServiceProvider();
    }
}
