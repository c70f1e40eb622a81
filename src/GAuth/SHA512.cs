/*
 * Static helper that hashes the UTF-8 bytes of a string with SHA-512 and returns the 64-byte
 * digest as Base64, which always has 88 characters ending in "==". The private constructor keeps
 * the class from being instantiated, so callers use ComputeHash directly.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace GAuth
{
    public class SHA512
    {

        private SHA512()
        {
        }

        private static string toBase64(byte[] input)
        {
            return Convert.ToBase64String(input);
        }

        private static string toString(byte[] input)
        {
            return Encoding.UTF8.GetString(input);
        }

        private static byte[] toBytes(string input)
        {
            return Encoding.UTF8.GetBytes(input);
        }

        public static string ComputeHash(string input)
        {
            byte[] inputBytes = toBytes(input);
            HashAlgorithm hashAlgorithm = new SHA512Managed();
            byte[] hash = hashAlgorithm.ComputeHash(inputBytes);
            return toBase64(hash);
        }
    }
}
