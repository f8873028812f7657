/*
 * A list-row component that stores one withdraw entry's index, cash, mission id, price and limit,
 * and writes them into Unity text and image fields. UpdateItem fills a row from a
 * CreditWithdrawItemData and picks its title from the active or watch-ad condition tables.
 * UIMsgUpdateItem skips those tables and titles the row with a remaining count. SetLeftCount then
 * rewrites only that title.
 */
using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;

namespace Ixberex
{
	public class CreditWithdrawItemBase : MonoBehaviour {
		[SerializeField]
		private Text m_TxtCash;

		[SerializeField]
		private Image m_ImgNew;

		[SerializeField]
		private Text m_TxtPt;

		[SerializeField]
		private Text m_TitleText;

		[SerializeField]
		private Image m_FakeImage;

		private int m_Index;

		private int m_NeedPt;

		private double m_Cash;

		private string m_MissionId;

		/// <summary>
		/// Written only by UIMsgUpdateItem; UpdateItem leaves it as it was, so Limit reports the
		/// value from the last UIMsgUpdateItem call.
		/// </summary>
		private int m_Limit;

		public int index
		{
			get
			{
				return this.m_Index;
			}
		}

		public int needPt
		{
			get
			{
				return this.m_NeedPt;
			}
		}

		public double cash
		{
			get
			{
				return this.m_Cash;
			}
		}

		public string missionId
		{
			get
			{
				return this.m_MissionId;
			}
		}

		public int Limit
		{
			get
			{
				return m_Limit;
			}
		}

		/// <summary>
		/// The four stored values are set before the placeholder check, so the properties reflect
		/// the new data even when the method returns early.
		/// </summary>
		public virtual void UpdateItem(int index, CreditWithdrawItemData data)
        {
            this.m_Index = index;
            this.m_Cash = data.cash;
            this.m_MissionId = data.missionId;
            this.m_NeedPt = data.needPt;

            // Placeholder entries return here, so the cash, price and title keep whatever an earlier
            // call wrote; the overlay covers them and the badge is hidden.
            if (TDConditionTable.GetFakeDrawCondition().CheckHasMissionId(data.missionId))
            {
                if (m_FakeImage != null)
                {
                    m_FakeImage.enabled = true;
                    m_ImgNew.enabled = false;
                }
                return;
            }

            this.m_TxtCash.text = string.Format("{0}元", data.cash);
            this.m_TxtPt.text = string.Format("售价:{0}{1}", data.needPt, "金币");
            if (m_FakeImage != null)
            {
                m_FakeImage.enabled = false;
            }
            if (m_ImgNew != null)
            {
                m_ImgNew.enabled = true;
                // The badge's whole object is shown only when limit equals 1; enabling the Image
                // component alone would not undo an earlier SetActive(false).
                m_ImgNew.gameObject.SetActive(data.limit == 1 ? true : false);
            }

            TDConditionTable activeConditionTable = TDConditionTable.GetActiveCondition();

            // The active table's itemTitle is used as a format string, with the mission's target
            // filling {0}; a target of 5 puts "5" there.
            if (activeConditionTable.CheckHasMissionId(data.missionId))
            {
                int tableItemIndex = activeConditionTable.GetIndexByMissionId(data.missionId);
                string needAmount = activeConditionTable.GetTarget(tableItemIndex).ToString();
                m_TitleText.text = string.Format(activeConditionTable.itemTitle, needAmount);
            }
            else
            {
                // A mission found in neither table keeps its previous title text.
                if (data.missionId == TDConditionTable.GetWatchAdCondition().GetMissionId(0))
                {
                    m_TitleText.text = TDConditionTable.GetWatchAdCondition().itemTitle;
                }
            }
        }

        public virtual void UIMsgUpdateItem(int index, CreditWithdrawItemData data)
        {
            m_Index = index;
            m_Cash = data.cash;
            m_MissionId = data.missionId;
            m_NeedPt = data.needPt;
            m_Limit = data.limit;
            m_TxtCash.text = string.Format("{0}元", m_Cash);
            m_TitleText.text = string.Format("剩余{0}次", m_Limit);
        }

        /// <summary>
        /// Changes only the displayed title; the stored m_Limit stays the same.
        /// </summary>
        public void SetLeftCount(int leftCount)
        {
            m_TitleText.text = string.Format("剩余{0}次", leftCount);
        }
    }
}
