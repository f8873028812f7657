/*
 * Pause menu shared by both game modes; the serialized m_GamePlayMode decides whether restart goes
 * to ClassicModeMgr or CubeGameProgressMgr. Resume only hides the panel, and home hides it and
 * returns through GameWorldMgr. A pair of buttons turns sound and music on or off together.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class PausePanel : AdMixViewPanel
	{
		/// <summary>
		/// Set per prefab; any value other than ClassicMode or CubeMode makes restart only hide the
		/// panel.
		/// </summary>
		[SerializeField] 
		private GamePlayMode m_GamePlayMode;
		
		[SerializeField]
		private Button m_RestartBtn;
		
		[SerializeField]
		private Button m_ResumeBtn;
		
		[SerializeField]
		private Button m_HomeBtn;
		
		[SerializeField]
		private Button m_SoundOnBtn;
		
		[SerializeField]
		private Button m_SoundOffBtn;
		
		protected override void OnUIInit()
		{
			base.OnUIInit();
			// Exactly one of the two sound buttons is visible: the on button while sound is
			// enabled, the off button otherwise.
			m_SoundOnBtn.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isSoundEnable);
			m_SoundOffBtn.gameObject.SetActive(!TMonoSingleton<AudioMgr>.S.isSoundEnable);
			
			m_RestartBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				if (m_GamePlayMode == GamePlayMode.ClassicMode)
				{
					TMonoSingleton<ClassicModeMgr>.S.Restart();
				}
				else if (m_GamePlayMode == GamePlayMode.CubeMode)
				{
					TMonoSingleton<CubeGameProgressMgr>.S.ReStartPlay();
				}
				HideSelfWithAnim();
			});
			
			// Pressing the on button turns sound and music off together and swaps which button
			// shows; the off button does the reverse. The click sound plays before the switch.
			m_SoundOnBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				TMonoSingleton<AudioMgr>.S.isSoundEnable = false;
				TMonoSingleton<AudioMgr>.S.isMusicEnable = false;
				m_SoundOnBtn.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isSoundEnable);
				m_SoundOffBtn.gameObject.SetActive(!TMonoSingleton<AudioMgr>.S.isSoundEnable);
			});
			
			m_SoundOffBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				TMonoSingleton<AudioMgr>.S.isSoundEnable = true;
				TMonoSingleton<AudioMgr>.S.isMusicEnable = true;
				m_SoundOnBtn.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isSoundEnable);
				m_SoundOffBtn.gameObject.SetActive(!TMonoSingleton<AudioMgr>.S.isSoundEnable);
			});

			m_ResumeBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				HideSelfWithAnim();
			});
			
			m_HomeBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				HideSelfWithAnim();
				TSingleton<GameWorldMgr>.S.OnEnterHome();
			});
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
		}
		

		protected override void OnClose()
		{
			base.OnClose();
		}
	}
}
