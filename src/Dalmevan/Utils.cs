/*
 * Formats an integer for display by putting a space before every group of three digits, counted
 * from the right.
 */
using UnityEngine;

namespace Dalmevan
{
    public class Utils
    {
        public Utils()
        {}
        
        public static string IntToStringSpecial(int number)
        {
            string coinsNb = number.ToString();
            char[] array = coinsNb.ToCharArray();

            var endNb = array.Length - 1;
            var endNb2 = endNb;

            string partial = string.Empty;
            for (int i = 0; i < array.Length; i++)
            {
                // Digits are read from right to left, and a space is prepended at each index
                // divisible by three, so 1234 becomes "1 234 " (trailing space kept) and 0 becomes
                // "0 ".
                if (i % 3 == 0)
                {
                    partial = " " + partial;
                }

                endNb2 = endNb - i;
                partial = array[endNb2].ToString() + partial;
            }

            return partial;

        }
    }
}
