/*
 * Offers one cube-mode tool in exchange for a rewarded full-screen ad. The opener passes 0 for the
 * hammer or any other int for the change tool, and that value picks the icon, text, analytics
 * event and reward. Once shown, the panel sets CubeGameProgressMgr.ShowedToolsPanel, and once
 * hidden it asks that manager to refresh the game state.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CubeModeToolPanel : AdMixViewPanel
	{
		[SerializeField] 
		private Button m_CloseBtn;
		
		[SerializeField] 
		private Image m_ToolIcon;
		
		[SerializeField] 
		private Text m_DescribeText;
		
		[SerializeField] 
		private Button m_AdBtn;

		[SerializeField] private Sprite m_HammerSprite;
		[SerializeField] private Sprite m_ChangeSprite;

		/// <summary>
		/// Kept from the last open; if OnPanelOpen gets no args, the previous value stays (0 at
		/// first).
		/// </summary>
		private int m_ToolType = 0; //0->Hammer 1->Change
		
		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_CloseBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				HideSelfWithAnim();
			});
			
			m_AdBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				if (m_ToolType == 0)
					TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", "PutEliminateCube");
				else
					TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem","PutRefresh");
				// The reward and the hide happen only inside the ad callback, so closing without
				// the ad grants nothing; the hammer gains 1 use and the change tool gains 3.
				TSingleton<AdHelper>.S.ShowMixFullScreen("FullscreenMixViewReward", () =>
				{
					if (m_ToolType == 0)
					{
						TSingleton<GameDataMgr>.S.GetCubeModeData().OnHammerCountRefresh(1);
					}
					else
					{
						TSingleton<GameDataMgr>.S.GetCubeModeData().OnChangeCountRefresh(3);
					}
					HideSelfWithAnim();
				});
			});
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			if (args.Length > 0)
			{
				// args[0] must be a boxed int; SetNativeSize then resizes the icon to fit the
				// chosen sprite.
				m_ToolType = (int) args[0];
				if (m_ToolType == 0)
				{
					m_ToolIcon.sprite = m_HammerSprite;
					m_ToolIcon.SetNativeSize();
					m_DescribeText.text = "锤子拖到目标位置,可敲碎3*3的方块";
				}
				else
				{
					m_ToolIcon.sprite = m_ChangeSprite;
					m_ToolIcon.SetNativeSize();
					m_DescribeText.text = "快速获得三次“换一换”";
				}
				
			}
			
		}

		protected override void OnPanelShowComplete()
		{
			base.OnPanelShowComplete();
			TMonoSingleton<CubeGameProgressMgr>.S.ShowedToolsPanel = true;
		}
		
		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			TMonoSingleton<CubeGameProgressMgr>.S.RefreshGameState();
		}
	}
}
