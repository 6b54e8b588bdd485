/*
 * Static helpers for licensing: one concatenates BIOS serial numbers read through WMI, one hashes
 * text with MD5, and one cuts a hash into dash-separated groups. GDLicense.GenerateSerial chains
 * hashing then formatting, and no helper keeps state.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Management;

namespace Licensing
{
    public class GDLicenseHelpers
    {

       
        /**
         * Obtains a unique ID for the machine it is running on.
         * 
         */
        public static string UniqueMachineId()
        {
            StringBuilder licenseKey = new StringBuilder();

            string query = "SELECT * FROM Win32_BIOS";
            var searcher = new ManagementObjectSearcher(query);
            // Serials of every BIOS instance are joined with no separator; a null serial adds
            // nothing, since Convert.ToString(null) gives an empty string.
            foreach (ManagementObject managementObject in searcher.Get())
            {
                object obj = managementObject["SerialNumber"];
                licenseKey.Append(Convert.ToString(obj));
            }
            return licenseKey.ToString();
        }

        /**
         * Gets the MD5 checksum for the given input
         * 
         */
        public static string GetMd5Sum(string productIdentifier)
        {
            Encoder enc = Encoding.Unicode.GetEncoder();
            // UTF-16 uses two bytes per char, so this buffer fits exactly, and the hash is over
            // UTF-16 bytes, not UTF-8.
            byte[] unicodeText = new byte[productIdentifier.Length * 2];
            enc.GetBytes(productIdentifier.ToCharArray(), 0, productIdentifier.Length, unicodeText, 0, true);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(unicodeText);
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                // X2 gives two uppercase hex digits per byte, so the 16-byte hash becomes 32
                // characters.
                stringBuilder.Append(result[i].ToString("X2"));
            }

            return stringBuilder.ToString();
        }

        /**
         * Gets the formatted license string for a product Identifier
         * 
         */
        public static string FormatLicenseKey(string productIdentifier)
        {
            // Drops the last four of the 32 hex digits; shorter input throws.
            productIdentifier = productIdentifier.Substring(0, 28).ToUpper();
            char[] pIdent = productIdentifier.ToCharArray();
            StringBuilder formattedString = new StringBuilder();
            int counter = 0;

            // Setting i to counter-1 lets i++ start the next group at counter: 28 chars yield
            // seven groups of four and six dashes, 34 characters in all.
            for (int i = 0; i < 28; i++)
            {
                counter = i;
                for (; counter < (4 + i); counter++)
                {
                    formattedString.Append(pIdent[counter]);
                }
                if (counter == 28)
                    break;
                i = counter - 1;
                formattedString.Append("-");
            }
            return formattedString.ToString();
        }
    }

}
