/*
 * Looks up credit texts in the Chinese table by key. Get returns null when no row has the key, and
 * GetFormat then returns that null without calling string.Format, so a missing key never reaches
 * the formatter.
 */
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Credit texts by key, read from the Chinese language table.
    /// </summary>
    public static class TDCreditLanguageTable
    {
        public static TDTableMetaData GetLanguageMetaData()
        {
            return TDCreditLanguageZhTable.metaData;
        }

        public static string Get(string key)
        {
            TDCreditLanguageZh data = TDCreditLanguageZhTable.GetData(key);
            return data == null ? null : data.value;
        }

        public static string GetFormat(string key, params object[] args)
        {
            string format = Get(key);
            return format == null ? null : string.Format(format, args);
        }
    }
}
