using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Ixberex
{
    public delegate void DTableOnParse(byte[] fileData);

    /// <summary>
    /// A table's name and its parse. Only stores them: tables are read later by TDTableLoader.
    /// </summary>
    public class TDTableMetaData
    {
        private DTableOnParse m_OnParse;
        private string m_TableName;

        public TDTableMetaData(DTableOnParse onParse, string tableName)
        {
            m_OnParse = onParse;
            m_TableName = tableName;
        }

        public DTableOnParse onParse
        {
            get { return m_OnParse; }
        }

        public string tableName
        {
            get { return m_TableName; }
        }
    }

    /// <summary>
    /// Reads the tables from Resources/Tables/&lt;name&gt;.txt and hands each file to its parse.
    /// </summary>
    public static class TDTableLoader
    {
        public static void Load(TDTableMetaData[] tables)
        {
            for (int i = 0; i < tables.Length; ++i)
            {
                TextAsset asset = Resources.Load<TextAsset>("Tables/" + tables[i].tableName);
                if (asset == null)
                {
                    Log.e("table not found: " + tables[i].tableName);
                    continue;
                }
                tables[i].onParse(asset.bytes);
            }
        }
    }

    /// <summary>
    /// Reads a tab separated table: the first row holds the field names, each later row one record.
    /// </summary>
    public class DataStreamReader
    {
        private List<string[]> m_Rows = new List<string[]>();
        private int m_Row = 1;
        private int m_Col;
        private bool m_FieldPending;

        public DataStreamReader(byte[] fileData)
        {
            string text = Encoding.UTF8.GetString(fileData).TrimStart('\uFEFF');
            foreach (string line in text.Split('\n'))
            {
                string row = line.TrimEnd('\r');
                if (row.Trim().Length > 0)
                {
                    m_Rows.Add(row.Split('\t'));
                }
            }
        }

        public int GetRowCount()
        {
            return m_Rows.Count > 0 ? m_Rows.Count - 1 : 0;
        }

        /// <summary>
        /// For each file column, the field number headIndex gives its name; -1 for unknown columns.
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> headIndex)
        {
            if (m_Rows.Count == 0)
            {
                return new int[0];
            }
            string[] heads = m_Rows[0];
            int[] result = new int[heads.Length];
            for (int i = 0; i < heads.Length; ++i)
            {
                int index;
                result[i] = headIndex.TryGetValue(heads[i].Trim(), out index) ? index : -1;
            }
            return result;
        }

        /// <summary>
        /// The next column of the current row, or -1 at the row's end (the next call starts the
        /// next row). A column not read is skipped.
        /// </summary>
        public int MoreFieldOnRow()
        {
            if (m_FieldPending)
            {
                m_Col++;
                m_FieldPending = false;
            }
            int width = m_Row < m_Rows.Count ? System.Math.Min(m_Rows[m_Row].Length, m_Rows[0].Length) : 0;
            if (m_Col >= width)
            {
                m_Row++;
                m_Col = 0;
                return -1;
            }
            m_FieldPending = true;
            return m_Col;
        }

        public string ReadString()
        {
            string value = m_Rows[m_Row][m_Col];
            m_Col++;
            m_FieldPending = false;
            return value;
        }
    }
}
