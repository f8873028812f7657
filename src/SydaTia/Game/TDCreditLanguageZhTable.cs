/*
 * Loads TDCreditLanguageZh rows from raw bytes into a static dictionary keyed by id and a list
 * kept in row order, and serves lookups from them. The metadata ties Parse to the name
 * "creditLanguage_zh". Parse or Reload must run before count, dataList or GetData see any rows,
 * and each call replaces all earlier rows.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public static class TDCreditLanguageZhTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(new DTableOnParse(Parse), "creditLanguage_zh");
		private static Dictionary<string, TDCreditLanguageZh> m_DataCache = new Dictionary<string, TDCreditLanguageZh>();
		private static List<TDCreditLanguageZh> m_DataList = new List<TDCreditLanguageZh>();

		private static void CompleteRowAdd(TDCreditLanguageZh tdData)
		{
		}

		public static TDTableMetaData metaData
		{
			get { return m_MetaData; }
		}

		public static void Parse(byte[] fileData)
		{
			// Clearing both collections first makes every parse a full replacement, so Reload does
			// not pile up rows.
			m_DataCache.Clear();
			m_DataList.Clear();
			DataStreamReader dataR = new DataStreamReader(fileData);
			int rowCount = dataR.GetRowCount();
			int[] fileInnerIndex = dataR.GetFieldIndex(TDCreditLanguageZh.GetFieldHeadIndex());

			for (int i = 0; i < rowCount; ++i)
			{
				TDCreditLanguageZh currTableData = new TDCreditLanguageZh();
				currTableData.ReadRow(dataR,fileInnerIndex);
				OnAddRow(currTableData);
				currTableData.Reset();
				CompleteRowAdd(currTableData);
			}
			Log.i(string.Format("Parse Success TDCreditLanguageZh"));
		}

		private static void OnAddRow(TDCreditLanguageZh memberInstance)
		{
			string dataId = memberInstance.id;
			// On a duplicate id the first row wins: the later one is logged and kept out of both
			// collections, so count matches dataList's length.
			if (m_DataCache.ContainsKey(dataId))
			{
				Log.e(string.Format("Invaild,  TDCreditLanguageZhTable Id already exists {0}", dataId));
				return;
			}
			m_DataCache.Add(dataId, memberInstance);
			m_DataList.Add(memberInstance);
		}

		public static void Reload(byte[] fileData)
		{
			Parse(fileData);
		}

		public static int count
		{
			get
			{
				return m_DataCache.Count;
			}
		}

		public static List<TDCreditLanguageZh> dataList
		{
			get { return m_DataList; }
		}

		/// <summary>
		/// A missing key gives a warning and null, so callers must check the result.
		/// </summary>
		public static TDCreditLanguageZh GetData(string key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Log.w(string.Format("Can't find key {0} in TDCreditLanguageZh", key));
			return null;
		}
	}
}
