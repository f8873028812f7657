/*
 * Full-screen panel that shows a single mixed ad view. On open it binds the view to the ad
 * interface name in the first argument, keeps an optional close callback from the second, and
 * shows the ad centered. The back button or the OnFullMixViewClosed event hides the ad and closes
 * the panel, and OnClose then runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    using VelneDor.Api;
	public class CreditMixAdDisplayPanel : AbstractPanel
	{
        [SerializeField]
        Button m_BtnBack;
		[SerializeField]
		AdMixViewView m_AdView;

        /// <summary>
        /// Holds the view currently showing so OnClose can hide it; cleared there after hiding.
        /// </summary>
        AdMixViewView m_CurView;

        Action m_OnCloseCallback;

		protected override void OnUIInit ()
		{
			base.OnUIInit ();
            m_BtnBack.onClick.AddListener(OnClickBack);
		}

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            
            this.RegisterEvent(SDKEventID.OnFullMixViewClosed, OnMixViewClose);
            // Reset on every open so a callback from an earlier open is not reused.
            m_OnCloseCallback = null;
            // args needs at least two entries, since both indexes are read even when their values
            // are null.
            if (args[0] != null)
            {
                m_AdView.BindAdInterface(args[0] as string);
            }
            if (args[1] != null)
            {
                m_OnCloseCallback = args[1] as Action;
            }
            ShowAd();
        }

        protected override void OnClose()
        {
            base.OnClose();
            if(m_CurView != null)
            {
                m_CurView.HideAd();
                m_CurView = null;
            } 
            // The callback runs only after the view has been hidden and cleared.
            m_OnCloseCallback?.Invoke();
        }

        void ShowAd()
        {
            m_CurView = m_AdView;
            m_AdView.ShowAd(0,0, VelneDor.Api.AdPosition.Center);
        }

        private void OnClickBack()
        {
            CloseSelfPanel();
        }

        void OnMixViewEventClosePanel(int key, params object[] param)
        {
            if(m_CurView != null)
            {
                m_CurView.HideAd();
            }
            CloseSelfPanel();
        }

        void OnMixViewClose(int key, params object[] param)
        {
            if (m_CurView != null)
            {
                m_CurView.HideAd();
            }
            Debug.Log("--ad mixfull close");
            CloseSelfPanel();
        }
    }
}
