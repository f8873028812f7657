using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// One row of the achievement list: the achievement, its points and whether it is claimed.
    /// </summary>
    public class CreditAchieveItemBase : MonoBehaviour
    {
        [SerializeField]
        private Text m_TxtTitle;
        [SerializeField]
        private Text m_TxtState;

        private CreditAchieveRecorder m_Recorder;

        public void UpdateItem(AbstractPanel panel, CreditAchieveRecorder item, int index)
        {
            m_Recorder = item;
            UpdateItem(panel, index);
        }

        public void UpdateItem(AbstractPanel panel, int index)
        {
            if (m_Recorder == null)
            {
                return;
            }
            m_TxtTitle.text = m_Recorder.id;
            m_TxtState.text = m_Recorder.rewarded ? "已领取" : m_Recorder.pt.ToString();
        }
    }
}
