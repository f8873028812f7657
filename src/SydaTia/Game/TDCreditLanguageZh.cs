/*
 * Holds one row of a two-column table, an id and its text value, filled by ReadRow using the
 * column map that GetFieldHeadIndex supplies.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class TDCreditLanguageZh
	{
		private string m_Id;
		private string m_Value;

		public void Reset()
		{
		}

		public string id
		{
			get
			{
				return m_Id;
			}
		}

		public string value
		{
			get
			{
				return m_Value;
			}
		}

		public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
		{
			int field;

			// Reads fields until MoreFieldOnRow returns -1; fieldIndex maps each field's file
			// position to slot 0 (Id) or 1 (Value), and any other slot number is skipped.
			while (-1 != (field = dataR.MoreFieldOnRow()))
			{
				switch (fieldIndex[field])
				{
						case 0:
							m_Id = dataR.ReadString();
							break;
						case 1:
							m_Value = dataR.ReadString();
							break;

				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> indexes = new Dictionary<string, int>(2);
			indexes.Add("Id", 0);
			indexes.Add("Value", 1);
			return indexes;
		}

	}

}
