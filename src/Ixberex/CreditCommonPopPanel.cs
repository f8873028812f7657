using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// The credit layer's message pop-up: args[0] is the message; the button closes it.
    /// </summary>
    public class CreditCommonPopPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_MessageText;

        [SerializeField]
        private Button m_CloseBtn;

        protected override void OnUIInit()
        {
            m_CloseBtn.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            m_MessageText.text = args[0].ToString();
        }
    }
}
