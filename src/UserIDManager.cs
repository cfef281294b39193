/*
 * Creates and checks 36-character IDs made of 32 uppercase hex digits from a new GUID plus a
 * 4-hex-digit checksum. The checksum is the low 16 bits of a per-character sum over the first 32
 * characters. VerifyID recomputes it and compares the strings exactly, so a lowercase checksum
 * fails.
 */
using System;
using System.Security.Cryptography;

namespace CloudDictionaries
{
    class UserIDManager
    {
        public static string CreateID()
        {
            string stData = Guid.NewGuid().ToString().ToUpper().Replace("-", null);
            stData += CalculateCheckSum(stData);
            return stData;
        }
        public static bool VerifyID(string id)
        {
            bool good = false;
            if (id.Length == 36)
            {
                string data = id.Substring(0, 32);
                string checksum = id.Substring(32);
                string calculatedSum = CalculateCheckSum(data);
                good = calculatedSum == checksum;
            }
            return good;
        }
        public static string CalculateCheckSum(string id)
        {
            if (id.Length > 32)
            {
                id = id.Substring(0, 32);
            }
            return (GetHash(id) & 0xFFFF).ToString("X4");
        }
        public static uint GetHash(string s)
        {
            uint sum = 0;
            foreach (char ch in s)
            {
                // Digits count at face value and letters count from A as zero, so "A1" sums to 1
                // and gives checksum "0001".
                sum += (uint)(ch >= '0' && ch <= '9' ? ch - '0' : Char.ToUpper(ch) - 'A');
            }
            return sum;
        }
    }
}
