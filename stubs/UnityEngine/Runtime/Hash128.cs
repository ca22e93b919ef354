// Stand-in for UnityEngine.Hash128 (engine not rebuilt): a 128-bit hash, written and parsed as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly ulong high;
        private readonly ulong low;

        private Hash128(ulong high, ulong low)
        {
            this.high = high;
            this.low = low;
        }

        /// <summary>Reads up to 32 hex digits (missing ones count as 0); anything else gives the all-zero hash.</summary>
        public static Hash128 Parse(string hashString)
        {
            var text = (hashString ?? string.Empty).Trim();
            if (text.Length > 32)
            {
                return new Hash128();
            }
            text = text.PadRight(32, '0');
            ulong high;
            ulong low;
            if (!ulong.TryParse(text.Substring(0, 16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out high)
                || !ulong.TryParse(text.Substring(16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out low))
            {
                return new Hash128();
            }
            return new Hash128(high, low);
        }

        public override string ToString()
        {
            return high.ToString("x16", CultureInfo.InvariantCulture) + low.ToString("x16", CultureInfo.InvariantCulture);
        }

        public bool Equals(Hash128 other)
        {
            return high == other.high && low == other.low;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 && Equals((Hash128)obj);
        }

        /// <summary>The same number on every run (the game uses it as a cache version).</summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (int)(high >> 32);
                hash = hash * 31 + (int)high;
                hash = hash * 31 + (int)(low >> 32);
                hash = hash * 31 + (int)low;
                return hash;
            }
        }
    }
}
