/*
 * Combines hash codes for a boat list and for string-keyed dictionaries, and tells whether a
 * stored hash no longer matches a value. Each combiner starts at 17 and folds in every element as
 * hash * 23 + element hash, with null counted as -1. ShouldUpdateCache uses the same -1 for null,
 * so both sides agree.
 */
using System;
using System.Collections.Generic;

namespace SelneVio.Shared.Settings
{
    public static class CacheHelperMethods
    {
        public static int GetHashCodeForListOfBoats(this List<Boat> listOfBoats)
        {
            // An empty list returns 17, and a list holding one null boat gives 17 * 23 + (-1) =
            // 390.
            var hash = 17;
            foreach (var boat in listOfBoats)
            {
                hash = hash * 23 + GetHashCodeFromNullable(boat);
            }
            return hash;
        }

        public static int GetHashCodeForStringStringDictionary(Dictionary<string, string> d)
        {
            var hash = 17;
            foreach (var kvp in d)
            {
                hash = hash * 23 + GetHashCodeFromNullable(kvp.Key);
                hash = hash * 23 + GetHashCodeFromNullable(kvp.Value);
            }
            return hash;
        }

        public static int GetHashCodeForStringBoolDictionary(Dictionary<string, bool> d)
        {
            var hash = 17;
            foreach (var kvp in d)
            {
                hash = hash * 23 + GetHashCodeFromNullable(kvp.Key);
                hash = hash * 23 + GetHashCodeFromNullable(kvp.Value);
            }
            return hash;
        }

        /// <summary>
        /// A null currentHash never equals -1 or any int hash, so it always reports an update.
        /// </summary>
        public static bool ShouldUpdateCache(this int? currentHash, Object value)
        {
            // changed hash (a null value hashes to -1) => update
            if (value == null && currentHash != -1 || value != null && currentHash != value.GetHashCode())
            {
                return true;
            }
            return false;
        }

        public static int GetHashCodeFromNullable(this object value)
        {
            if (value == null)
            {
                return -1;
            }
            return value.GetHashCode();
        }
    }
}
