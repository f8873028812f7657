/*
 * Builds one list row per achievement record when the panel opens and destroys those rows when it
 * closes. InitItems clones the template row into the scroll content and keeps each clone in
 * m_ObjItems. The OnCreditAchievementChecked event then makes UpdateItems refresh every kept row
 * by its position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixberex;

namespace Ixberex
{
    public class CreditAchievementPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_TxtTitle;
        [SerializeField]
        private Button m_BtnBack;
        [SerializeField]
        private CreditAchieveItemBase m_ItemBase;
        [SerializeField]
        private ScrollRect m_Scroll;

        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditAchievementChecked, UpdateItems);
            InitItems();
        }

        /// <summary>
        /// The rows are destroyed and the list is cleared so the next open builds a fresh set
        /// instead of adding to the old one, and UpdateItems never reaches destroyed rows.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            m_ObjItems.ForEach(p => {
                Destroy(p);
            });
            m_ObjItems.Clear();
        }

        List<GameObject> m_ObjItems = new List<GameObject>();
        private void InitItems()
        {
            int index = 0;
            // Rows follow the enumeration order of the map's values, and index is each row's
            // position in that order. UpdateItems later passes only that position, without the
            // record.
            foreach (CreditAchieveRecorder item in DataClassHandler<CreditLocalData>.data.achievementData.GetAchieveMap().Values)
            {
                GameObject obj = GameObject.Instantiate(m_ItemBase.gameObject);
                obj.SetActive(true);
                obj.transform.parent = m_Scroll.content;
                obj.transform.ResetTrans();
                m_ObjItems.Add(obj);

                // update
                obj.GetComponent<CreditAchieveItemBase>().UpdateItem(this, item, index);
                index++;
            }

            // The template is hidden only after cloning. Each clone is switched on explicitly, so
            // clones made from the already hidden template on later opens are still visible.
            m_ItemBase.gameObject.SetActive(false);
        }

        private void UpdateItems(int key, params object[] args)
        {
            for (int i = 0; i < m_ObjItems.Count; i++)
            {
                m_ObjItems[i].GetComponent<CreditAchieveItemBase>().UpdateItem(this, i);
            }
        }

        private void OnClickBack()
        {
            CloseSelfPanel();
        }
    }
}
