using System;
using System.Collections.Generic;
using System.Linq;

namespace NUtility.Shared
{
    public static class EnumUtil
    {
        /// <summary>
        /// Every value of the enum, in order of value (as Enum.GetValues gives them), less the ones given.
        /// </summary>
        public static IEnumerable<T> GetValues<T>(params T[] exclude) where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Where(o => !exclude.Contains(o));
        }
    }
}
