/*
 * Builds a signature from a query string, a user id and the current time in milliseconds since the
 * Unix epoch. It keeps every input next to the result, so callers can send all the fields together
 * as headers or URL parameters.
 */
using System;

namespace GAuth
{
    public class Signature
    {
        public string applicationId;
        public string userId;
        public string query;
        public string utcTime;
        public string signature;

        private Signature(string applicationId, string userId, string query, string utcTime, string signature)
        {
            this.applicationId = applicationId;
            this.userId = userId;
            this.query = query;
            this.utcTime = utcTime;
            this.signature = signature;
        }

        private static long getUnixTime()
        {
            // The value is in milliseconds, not seconds: one second after the epoch gives 1000.
            long time = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
            return time;
        }

        public static Signature GetSignature(string applicationId, string userId, string query)
        {
            // Worked trace: baseHash is the 88-character Base64 SHA-512 of query + utcTime.
            // Characters 0–43 plus userId are hashed, characters 44–87 plus utcTime are hashed,
            // and the two 88-character results are joined into a 176-character signature. The
            // split at 44 depends on that fixed 88-character length.
            string utcTime = getUnixTime().ToString();
            string baseHash = SHA512.ComputeHash(query + utcTime);
            string firstHalf = baseHash.Substring(0, 44) + userId;
            string secondHalf = baseHash.Substring(44) + utcTime;
            string firstHash = SHA512.ComputeHash(firstHalf);
            string secondHash = SHA512.ComputeHash(secondHalf);
            string sig = firstHash + secondHash;
            return new Signature(applicationId, userId, query, utcTime, sig);
        }
    }
}
