/*
 * Shows a one-button popup whose button reports a fruit-tree click to FloatBXMgr and then closes
 * the panel; open and close only call the base.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class FruitFirstPopPanel : AbstractPanel
	{
		[SerializeField]
		private Button m_Btn;

		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_Btn.onClick.AddListener(() =>
			{
				TSingleton<FloatBXMgr>.S.OnFruitTreeClick();
				CloseSelfPanel();
			});
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);

		}

		protected override void OnClose()
		{
			base.OnClose();
		}

	}
}
