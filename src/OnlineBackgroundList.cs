/*
 * Both lookups scan the same list in order and return the first matching entry, so later
 * duplicates are never returned.
 */
using System.Collections.Generic;

public class OnlineBackgroundList
{
        public int code;
        public List<OnlineBackgroundData> data = new List<OnlineBackgroundData>();

        public string GetUrlByBackgroundName(string name)
        {
                for (int i = 0; i < data.Count; i++)
                {
                        // The comparison is ordinal and case-sensitive, so a null argument matches
                        // nothing and yields the empty string.
                        if (data[i].name.Equals(name)) return data[i].url;
                }
                return string.Empty;
        }
        public string GetNameByBackgroundUrl(string url)
        {
                for (int j = 0; j < data.Count; j++)
                {
                        if (data[j].url.Equals(url)) return data[j].name;
                }
                return string.Empty;
        }
}
