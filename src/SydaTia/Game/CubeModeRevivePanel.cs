/*
 * Shows the cube-mode score at the end of a run and offers a revive. The revive button plays a
 * full-screen ad whose callback calls CubeGameProgressMgr.Revive. The skip button shows an
 * interstitial and opens CubeModeOverPanel. Opening the panel starts a countdown coroutine, and
 * hiding it stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CubeModeRevivePanel : AdMixViewPanel
	{
		[SerializeField] 
		private Text m_ScoreText;
		
		[SerializeField] 
		private Text m_ScoreValueText;
		
		[SerializeField] 
		private Text m_CountDownText;
		
		[SerializeField] 
		private Text m_ReviveText;
		
		[SerializeField] 
		private Button m_ReviveBtn;
		
		[SerializeField] 
		private Button m_SkipBtn;

		/// <summary>
		/// Handle of the running countdown, kept so OnPanelHideComplete can stop the coroutine that
		/// OnPanelOpen started.
		/// </summary>
		private Coroutine m_CountDown;
		
		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_ReviveBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Reborn", "PutMatch");
				TSingleton<AdHelper>.S.ShowMixFullScreen("FullscreenMixViewReward",() =>
				{
					TMonoSingleton<CubeGameProgressMgr>.S.Revive();
				});
				// The panel hides at once; the revive happens later, and only if the ad calls
				// back.
				HideSelfWithAnim();
			});
			
			m_SkipBtn.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
				HideSelfWithAnim();
				TSingleton<AdHelper>.S.ShowInterAD("InterFace","Inter0");
				TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeOverPanel);

			});
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			m_ScoreValueText.text = TMonoSingleton<CubeGameProgressMgr>.S.Score.ToString();
			m_CountDown = StartCoroutine(CountDown());
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			StopCoroutine(m_CountDown);
		}

		private IEnumerator CountDown()
		{
			// Counts from 9 down to 0 inclusive, giving ten one-second ticks; reaching 0 just ends
			// the loop.
			int num = 9;
			while (num >= 0)
			{
				m_CountDownText.text = num.ToString();
				yield return new WaitForSeconds(1f);
				num--;
			}
		}
	}
}
