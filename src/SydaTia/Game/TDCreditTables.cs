/*
 * Parses the credit tables from binary data into typed rows and keeps static lookups over them. A
 * row type names its columns in fields. TDCreditRow.Parse maps each file column to a position in
 * that list and passes the cell text to ReadField, where a subclass takes its own positions and
 * hands the rest to its base class. Table classes keep the parsed list, and the mission tables
 * build a server-id dictionary in a separate Init call that must follow Parse. Condition rows are
 * cached by Id instead, and constants are copied into a key-value map by InitConst.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// A row of a credit table: names its columns and takes each column's text.
	/// </summary>
	public abstract class TDCreditRow
	{
		internal abstract string[] fields { get; }

		internal abstract void ReadField(int field, string value);

		/// <summary>
		/// An empty or null cell reads as 0. Any other text goes to int.Parse, which throws a
		/// FormatException when it is not a whole number.
		/// </summary>
		internal static int ToInt(string value)
		{
			return string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
		}

		/// <summary>
		/// Builds one new T per row of the file. A row that never receives a field keeps that
		/// field's default, which is null for text and 0 for numbers.
		/// </summary>
		internal static List<T> Parse<T>(byte[] fileData) where T : TDCreditRow, new()
		{
			List<T> rows = new List<T>();
			Dictionary<string, int> headIndex = new Dictionary<string, int>();
			// fields is an instance property, so a throwaway row is built only to read the names.
			// Each name maps to its position in the list, and Add throws on a repeated name, so no
			// fields array may list a name twice.
			string[] names = new T().fields;
			for (int i = 0; i < names.Length; ++i)
			{
				headIndex.Add(names[i], i);
			}
			DataStreamReader dataR = new DataStreamReader(fileData);
			int rowCount = dataR.GetRowCount();
			// As the loop uses it, this array is indexed by the reader's field number and gives
			// the position in fields that ReadField receives. A negative entry means the cell is
			// never passed to ReadField.
			int[] fileInnerIndex = dataR.GetFieldIndex(headIndex);
			for (int i = 0; i < rowCount; ++i)
			{
				T row = new T();
				int field;
				while (-1 != (field = dataR.MoreFieldOnRow()))
				{
					if (fileInnerIndex[field] >= 0)
					{
						row.ReadField(fileInnerIndex[field], dataR.ReadString());
					}
				}
				rows.Add(row);
			}
			Log.i("Parse Success " + typeof(T).Name);
			return rows;
		}
	}

	/// <summary>
	/// A row found by the server's mission id; its own id is read by the subclass.
	/// </summary>
	public class TDCreditMissionRow : TDCreditRow
	{
		public string serverId { get; private set; }
		public string title { get; private set; }

		/// <summary>
		/// TDCreditTask and TDCreditJPTask return longer arrays that begin with these same three
		/// names. That keeps ServerId at position 1 and Title at position 2 when they delegate to
		/// this ReadField.
		/// </summary>
		internal override string[] fields
		{
			get { return new[] { "Id", "ServerId", "Title" }; }
		}

		/// <summary>
		/// Position 0 (Id) is ignored here, so a plain TDCreditMissionRow, as the jackpot item
		/// table uses, keeps no id. Subclasses read Id themselves before delegating.
		/// </summary>
		internal override void ReadField(int field, string value)
		{
			switch (field)
			{
				case 1: serverId = value; break;
				case 2: title = value; break;
			}
		}

		/// <summary>
		/// Keys rows by serverId. When two rows share a serverId, the later row in the list
		/// replaces the earlier one.
		/// </summary>
		internal static Dictionary<string, T> ServerDict<T>(List<T> rows) where T : TDCreditMissionRow
		{
			Dictionary<string, T> dict = new Dictionary<string, T>();
			foreach (T row in rows)
			{
				dict[row.serverId] = row;
			}
			return dict;
		}

		/// <summary>
		/// A null serverId returns null before the lookup, because TryGetValue throws on a null
		/// key. An unknown id also returns null.
		/// </summary>
		internal static T Find<T>(Dictionary<string, T> dict, string serverId) where T : class
		{
			T row;
			return serverId != null && dict.TryGetValue(serverId, out row) ? row : null;
		}
	}

	public class TDCreditIdRow : TDCreditMissionRow
	{
		public string id { get; private set; }

		internal override void ReadField(int field, string value)
		{
			if (field == 0)
			{
				id = value;
				return;
			}
			base.ReadField(field, value);
		}
	}

	public class TDCreditAchievement : TDCreditIdRow
	{
	}

	public static class TDCreditAchievementTable
	{
		/// <summary>
		/// metaData pairs this table's Parse with its table name. Parse assigns a new list to
		/// dataList, so a caller still holding the old list keeps the old rows.
		/// </summary>
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditAchievement");
		public static List<TDCreditAchievement> dataList = new List<TDCreditAchievement>();
		private static Dictionary<string, TDCreditAchievement> m_ServerDict = new Dictionary<string, TDCreditAchievement>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditAchievement>(fileData);
		}

		/// <summary>
		/// Must run after Parse. Until then m_ServerDict is the empty starting dictionary, and
		/// after a later Parse it holds the earlier rows until this is called again.
		/// </summary>
		public static void InitAchievementServerDict()
		{
			m_ServerDict = TDCreditMissionRow.ServerDict(dataList);
		}

		public static TDCreditAchievement GetAchievementConf(string serverMissionId)
		{
			return TDCreditMissionRow.Find(m_ServerDict, serverMissionId);
		}
	}

	public class TDCreditTask : TDCreditIdRow
	{
		public int canDouble { get; private set; }

		internal override string[] fields
		{
			get { return new[] { "Id", "ServerId", "Title", "CanDouble" }; }
		}

		internal override void ReadField(int field, string value)
		{
			// CanDouble is position 3 in this class's fields, and a blank cell makes canDouble 0.
			if (field == 3)
			{
				canDouble = ToInt(value);
				return;
			}
			base.ReadField(field, value);
		}
	}

	public static class TDCreditTaskTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditTask");
		public static List<TDCreditTask> dataList = new List<TDCreditTask>();
		private static Dictionary<string, TDCreditTask> m_ServerDict = new Dictionary<string, TDCreditTask>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditTask>(fileData);
		}

		public static void InitTaskServerDict()
		{
			m_ServerDict = TDCreditMissionRow.ServerDict(dataList);
		}

		public static TDCreditTask GetTaskConf(string serverId)
		{
			return TDCreditMissionRow.Find(m_ServerDict, serverId);
		}
	}

	public class TDCreditSign : TDCreditIdRow
	{
	}

	public static class TDCreditSignTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditSign");
		public static List<TDCreditSign> dataList = new List<TDCreditSign>();
		private static Dictionary<string, TDCreditSign> m_ServerDict = new Dictionary<string, TDCreditSign>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditSign>(fileData);
		}

		public static void InitServerDict()
		{
			m_ServerDict = TDCreditMissionRow.ServerDict(dataList);
		}

		public static TDCreditSign GetConfByServerId(string serverId)
		{
			return TDCreditMissionRow.Find(m_ServerDict, serverId);
		}
	}

	/// <summary>
	/// A jackpot task. limitType 1 is the ad task (target = chances a day); other tasks complete
	/// when the valid invites reach target. A reward adds chipCount chips of prize prizeId.
	/// </summary>
	public class TDCreditJPTask : TDCreditMissionRow
	{
		public int id { get; private set; }
		public string des { get; private set; }
		public int limitType { get; private set; }
		public int target { get; private set; }
		public int prizeId { get; private set; }
		public int chipCount { get; private set; }

		internal override string[] fields
		{
			get { return new[] { "Id", "ServerId", "Title", "Des", "LimitType", "Target", "PrizeId", "ChipCount" }; }
		}

		internal override void ReadField(int field, string value)
		{
			// Here Id is parsed as a number, unlike the text id of TDCreditIdRow. A blank numeric
			// cell reads as 0, Des stays text, and positions 1 and 2 fall to the default case for
			// the base class.
			switch (field)
			{
				case 0: id = ToInt(value); break;
				case 3: des = value; break;
				case 4: limitType = ToInt(value); break;
				case 5: target = ToInt(value); break;
				case 6: prizeId = ToInt(value); break;
				case 7: chipCount = ToInt(value); break;
				default: base.ReadField(field, value); break;
			}
		}
	}

	public static class TDCreditJPTaskTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditJPTask");
		public static List<TDCreditJPTask> dataList = new List<TDCreditJPTask>();
		private static Dictionary<string, TDCreditJPTask> m_ServerDict = new Dictionary<string, TDCreditJPTask>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditJPTask>(fileData);
		}

		public static void InitJPTaskServerDict()
		{
			m_ServerDict = TDCreditMissionRow.ServerDict(dataList);
		}

		public static TDCreditJPTask GetJPTaskConf(string serverMissionId)
		{
			return TDCreditMissionRow.Find(m_ServerDict, serverMissionId);
		}
	}

	/// <summary>
	/// A jackpot prize: 1 phone chips, 2 coin chips. title takes the chip count at {0}.
	/// </summary>
	public class TDCreditPrize : TDCreditMissionRow
	{
		public int id { get; private set; }

		internal override void ReadField(int field, string value)
		{
			if (field == 0)
			{
				id = ToInt(value);
				return;
			}
			base.ReadField(field, value);
		}
	}

	public static class TDCreditPrizeTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditPrize");
		public static List<TDCreditPrize> dataList = new List<TDCreditPrize>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditPrize>(fileData);
		}

		/// <summary>
		/// A linear search that returns the first row with this numeric id. It returns null when no
		/// row matches, including before Parse has filled the list.
		/// </summary>
		public static TDCreditPrize GetData(int id)
		{
			return dataList.Find(p => p.id == id);
		}
	}

	public class TDCreditWithdraw : TDCreditRow
	{
		public string cash { get; private set; }
		public int needPt { get; private set; }

		internal override string[] fields
		{
			get { return new[] { "Cash", "NeedPt" }; }
		}

		/// <summary>
		/// Any position other than 0 is read as NeedPt. With only two fields, that position can
		/// only be 1.
		/// </summary>
		internal override void ReadField(int field, string value)
		{
			if (field == 0)
			{
				cash = value;
			}
			else
			{
				needPt = ToInt(value);
			}
		}
	}

	public static class TDCreditWithdrawTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditWithdraw");
		public static List<TDCreditWithdraw> dataList = new List<TDCreditWithdraw>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditWithdraw>(fileData);
		}
	}

	/// <summary>
	/// Id and Value: a constant, or a notification's language keys (title and message).
	/// </summary>
	public class TDCreditConst : TDCreditRow
	{
		public string id { get; private set; }
		public string value { get; private set; }
		public string title { get; private set; }
		public string msg { get; private set; }

		internal override string[] fields
		{
			get { return new[] { "Id", "Value", "Title", "Msg" }; }
		}

		internal override void ReadField(int field, string text)
		{
			switch (field)
			{
				case 0: id = text; break;
				case 1: value = text; break;
				case 2: title = text; break;
				case 3: msg = text; break;
			}
		}
	}

	public static class TDCreditConstTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditConst");
		public static List<TDCreditConst> dataList = new List<TDCreditConst>();
		private static Dictionary<string, string> m_Values = new Dictionary<string, string>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditConst>(fileData);
		}

		/// <summary>
		/// Rebuilds the map from dataList, so it must follow Parse. When an id repeats, the value
		/// of the last row with that id wins.
		/// </summary>
		public static void InitConst()
		{
			m_Values.Clear();
			foreach (TDCreditConst row in dataList)
			{
				m_Values[row.id] = row.value;
			}
		}

		/// <summary>
		/// 0 for a constant the table lacks.
		/// </summary>
		public static int GetInt(string key)
		{
			// A key whose value is empty also yields 0, and a non-numeric value throws from
			// int.Parse.
			string value;
			return m_Values.TryGetValue(key, out value) ? TDCreditRow.ToInt(value) : 0;
		}
	}

	public static class TDCreditNotificatorTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditNotificator");
		public static List<TDCreditConst> dataList = new List<TDCreditConst>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditConst>(fileData);
		}

		public static TDCreditConst GetRandomData()
		{
			// An empty table returns null without calling RandomHelper.Range.
			return dataList.Count == 0 ? null : dataList[RandomHelper.Range(0, dataList.Count)];
		}
	}

	/// <summary>
	/// Tables the credit layer loads but nothing in this version reads.
	/// </summary>
	public static class TDCreditWheelTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditWheel");
		public static List<TDCreditConst> dataList = new List<TDCreditConst>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditConst>(fileData);
		}
	}

	public static class TDCreditDrawRuleTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditDrawRule");
		public static List<TDCreditConst> dataList = new List<TDCreditConst>();

		public static void Parse(byte[] fileData)
		{
			dataList = TDCreditRow.Parse<TDCreditConst>(fileData);
		}
	}

	public static class TDCreditJackpotItemTable
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "creditJackpotItem");
		public static List<TDCreditMissionRow> dataList = new List<TDCreditMissionRow>();

		public static void Parse(byte[] fileData)
		{
			// Rows are parsed as plain mission rows, so only ServerId and Title are kept and Id is
			// dropped.
			dataList = TDCreditRow.Parse<TDCreditMissionRow>(fileData);
		}

		/// <summary>
		/// No lookup of this table by server id is made in this version.
		/// </summary>
		public static void InitServerDict()
		{
		}
	}

	/// <summary>
	/// A withdraw condition (rows WatchAd, Active, FakeDraw): its withdraw mission ids with a
	/// target each, the texts of the condition row and, for WatchAd, the ad cooldown in seconds.
	/// </summary>
	public class TDConditionTable : TDCreditRow
	{
		public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "condition");
		/// <summary>
		/// Filled only by Parse and keyed by the Id column. This table keeps no dataList, so this
		/// cache is the only store of its rows.
		/// </summary>
		private static Dictionary<string, TDConditionTable> m_DataCache = new Dictionary<string, TDConditionTable>();

		private string m_Id;
		/// <summary>
		/// Both arrays start empty. A row with no MissionIds or Targets cell, or the fallback row
		/// from GetCondition, therefore finds no mission and reports a target of 0.
		/// </summary>
		private string[] m_MissionIds = new string[0];
		private int[] m_Targets = new int[0];

		public int conditionValue { get; private set; }
		public string itemTitle { get; private set; }
		public string title { get; private set; }
		public string progressContent { get; private set; }

		internal override string[] fields
		{
			get { return new[] { "Id", "MissionIds", "Targets", "ConditionValue", "ItemTitle", "Title", "ProgressContent" }; }
		}

		internal override void ReadField(int field, string value)
		{
			switch (field)
			{
				case 0: m_Id = value; break;
				// A cell such as "a|b|c" gives three ids. The Targets cell is split the same way
				// and paired with these ids by position.
				case 1: m_MissionIds = value.Split('|'); break;
				// Each target goes through ToInt, so "3||10" becomes [3, 0, 10], and non-numeric
				// text throws. For example, with targets "3|5|10", the mission at index 1 has a
				// target of 5.
				case 2: m_Targets = Array.ConvertAll(value.Split('|'), ToInt); break;
				case 3: conditionValue = ToInt(value); break;
				case 4: itemTitle = value; break;
				case 5: title = value; break;
				case 6: progressContent = value; break;
			}
		}

		public static void Parse(byte[] fileData)
		{
			// The cache is cleared first, so a repeated Parse replaces every condition. When an Id
			// repeats, the last row with it is kept.
			m_DataCache.Clear();
			foreach (TDConditionTable row in Parse<TDConditionTable>(fileData))
			{
				m_DataCache[row.m_Id] = row;
			}
		}

		private static TDConditionTable GetCondition(string id)
		{
			TDConditionTable row;
			// An unknown id yields a new empty row rather than null. That row's numbers are 0, its
			// texts are null and its arrays are empty.
			return m_DataCache.TryGetValue(id, out row) ? row : new TDConditionTable();
		}

		public static TDConditionTable GetWatchAdCondition()
		{
			return GetCondition("WatchAd");
		}

		public static TDConditionTable GetActiveCondition()
		{
			return GetCondition("Active");
		}

		public static TDConditionTable GetFakeDrawCondition()
		{
			return GetCondition("FakeDraw");
		}

		public bool CheckHasMissionId(string missionId)
		{
			return GetIndexByMissionId(missionId) >= 0;
		}

		public int GetIndexByMissionId(string missionId)
		{
			return Array.IndexOf(m_MissionIds, missionId);
		}

		public string GetMissionId(int index)
		{
			// An index out of range, including the -1 from a failed GetIndexByMissionId, gives an
			// empty string instead of throwing.
			return index >= 0 && index < m_MissionIds.Length ? m_MissionIds[index] : "";
		}

		/// <summary>
		/// The target of the mission at index; 0 when there is none.
		/// </summary>
		public int GetTarget(int index)
		{
			return index >= 0 && index < m_Targets.Length ? m_Targets[index] : 0;
		}
	}
}
