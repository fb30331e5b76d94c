// Stands in for the Facebook SDK for Unity: its helper extension for lists of strings.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class Utilities
    {
        public static string ToCommaSeparateList(this IEnumerable<string> list)
        {
            return list == null ? string.Empty : string.Join(",", list);
        }
    }
}
