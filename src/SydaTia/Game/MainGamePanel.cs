/*
 * Home menu whose buttons start classic or cube mode through GameWorldMgr and close the menu, or
 * open BonusGamePanel. While open, it listens for credit point updates and shows the stored point
 * string as a money amount.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class MainGamePanel : AbstractPanel
	{
		[SerializeField]
		private Button m_ClassicModeBtn;
		
		[SerializeField]
		private Button m_CubeModeBtn;
		
		[SerializeField]
		private Button m_ClaimBtn;

		[SerializeField]
		private Text m_BonusValueText;
		
		[SerializeField]
		private Text m_ClassicModeText;
		
		[SerializeField]
		private Text m_CubeModeText;
		
		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_ClassicModeBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySound("logo_btn");
				TSingleton<GameWorldMgr>.S.PlayClassicMode();
				CloseSelfPanel();
			});
			
			m_CubeModeBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySound("logo_btn");
				TSingleton<GameWorldMgr>.S.PlayCubeMode();
				CloseSelfPanel();
			});
			
			m_ClaimBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySound("logo_btn");
				TMonoSingleton<UIMgr>.S.OpenPanel(UIID.BonusGamePanel);
			});
		}

		/// <summary>
		/// Registered on open and removed on close, so UpdatePt runs only while the panel is open.
		/// </summary>
		private void RegisterEvent()
		{
			TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditPtUpdate, UpdatePt);
		}

		private void UnregisterEvent()
		{
			TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnCreditPtUpdate,UpdatePt);
		}
		
		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			RegisterEvent();
			TSingleton<MusicMgr>.S.PlayBgMusic("logo_bgm");
			var pt = DataClassHandler<CreditLocalData>.data.strPt;
			// strPt must parse as a float; it is divided by 100 before the suffix is added, so
			// "250" shows as 2.5元.
			m_BonusValueText.text = $"{(((float.Parse(pt)) / 100))}元";
		}

		protected override void OnClose()
		{
			base.OnClose();
			UnregisterEvent();
		}

		/// <summary>
		/// Ignores its arguments and rereads the stored points, matching what OnPanelOpen displays.
		/// </summary>
		private void UpdatePt(int key, params object[] args)
		{
			var pt = DataClassHandler<CreditLocalData>.data.strPt;
			m_BonusValueText.text = $"{(((float.Parse(pt)) / 100))}元";
		}
	}
}
