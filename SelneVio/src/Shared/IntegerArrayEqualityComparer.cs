/*
 * Compares int arrays by length, order and content, hashing each as 17 folded with hash * 23 plus
 * every element, so equal arrays hash alike; null arrays throw.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelneVio.Shared
{
    public class IntegerArrayEqualityComparer : IEqualityComparer<int[]>
    {
        public bool Equals(int[] x, int[] y) =>
            x.SequenceEqual(y);

        public int GetHashCode(int[] obj)
        {
            int hash = 17;

            for (var index = 0; index < obj.Length; index++)
            {
                hash = hash * 23 + obj[index];
            }

            return hash;
        }
    }
}
