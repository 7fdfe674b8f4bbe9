/*
 * Treats dates at or before a fixed floor as unset, and picks the later of two dates.
 */
using System;

namespace Ers.Util
{
    public static class DateTimeUtils
    {
        public static DateTime MIN_DATE = new DateTime(1900,1,1);

        public static bool IsDefined(DateTime date)
        {
            // The comparison is strict, so MIN_DATE itself and default(DateTime) both count as
            // undefined.
            return date.CompareTo(MIN_DATE) > 0;
        }

        public static DateTime Max(DateTime d1, DateTime d2)
        {
            if (d1.CompareTo(d2) > 0)
            {
                return d1;
            }
            return d2;
        }
    }
}
