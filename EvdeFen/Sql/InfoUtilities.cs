using System;
using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Helpers over the metadata records' extra name/value pairs and column lists.
    /// </summary>
    public static class InfoUtilities
    {
        /// <summary>
        /// The record's extra pairs as the flat name, value list the constructors take.
        /// </summary>
        public static IList<string> GetExtraInfo(IExtraInfo info)
        {
            if (info == null)
            {
                return null;
            }
            List<string> pairs = new List<string>();
            foreach (string name in info.ListExtraInfoNames())
            {
                pairs.Add(name);
                pairs.Add(info.GetExtraInfo(name));
            }
            return pairs;
        }

        /// <summary>
        /// A copy of the record's extra pairs, so a new record does not share them.
        /// </summary>
        public static IList<string> CloneExtraInfo(IExtraInfo info)
        {
            return GetExtraInfo(info);
        }

        /// <summary>
        /// The base pairs followed by the entries of a map (KeyValuePair or DictionaryEntry
        /// items, or an IDictionary), as one flat name, value list.
        /// </summary>
        public static IList<string> CreateExtraInfo(IList<string> baseInfo, IEnumerable extraInfo)
        {
            List<string> pairs = baseInfo == null ? new List<string>() : new List<string>(baseInfo);
            if (extraInfo == null)
            {
                return pairs;
            }
            IDictionary dictionary = extraInfo as IDictionary;
            if (dictionary != null)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    pairs.Add(Convert.ToString(entry.Key));
                    pairs.Add(Convert.ToString(entry.Value));
                }
                return pairs;
            }
            foreach (object item in extraInfo)
            {
                if (item is DictionaryEntry)
                {
                    pairs.Add(Convert.ToString(((DictionaryEntry)item).Key));
                    pairs.Add(Convert.ToString(((DictionaryEntry)item).Value));
                    continue;
                }
                Type type = item.GetType();
                System.Reflection.PropertyInfo key = type.GetProperty("Key");
                System.Reflection.PropertyInfo value = type.GetProperty("Value");
                if (key == null || value == null)
                {
                    throw new DataAccessException("InfoUtilities", "Extra info entries must have a Key and a Value.");
                }
                pairs.Add(Convert.ToString(key.GetValue(item, null)));
                pairs.Add(Convert.ToString(value.GetValue(item, null)));
            }
            return pairs;
        }

        /// <summary>
        /// The columns as result columns: MetaInfo items are kept, others copied into one.
        /// </summary>
        public static MetaInfo[] ConvertToMetaInfos(ColumnInfo[] columns)
        {
            if (columns == null)
            {
                return null;
            }
            MetaInfo[] result = new MetaInfo[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                ColumnInfo column = columns[i];
                result[i] = column as MetaInfo ?? MetaInfo.CreateFrom(column.GetOrdinal(), column.GetTableName(), column.GetTableAlias(), column.GetColumnName(), column.GetColumnAlias(), column);
            }
            return result;
        }
    }
}
