/*
 * Handles float-ad callbacks from the native side. For show, click and failure it runs the base
 * handling, writes a log line, and then sends a custom analytics event named by a BXMDefine
 * constant.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BXMFloatAdListener : FloatAdListenerBase
    {
        /// <summary>
        /// Only adds a log line after the base setup with the Java object.
        /// </summary>
        public override void Init(AndroidJavaObject obj)
        {
            base.Init(obj);
            Log.i("bxm_listener_init");
        }
        public override void onAdShow()
        {
            base.onAdShow();
            Log.i("bxm_ad_show");
            DataAnalysisMgr.S.CustomEvent(BXMDefine.ad_show);
        }

        public override void onAdClicked()
        {
            base.onAdClicked();
            Log.i("bxm_ad_clicked");
            DataAnalysisMgr.S.CustomEvent(BXMDefine.ad_click_in);
        }

        public override void onAdFailed()
        {
            base.onAdFailed();
            Log.i("bxm_ad_failed");
            DataAnalysisMgr.S.CustomEvent(BXMDefine.ad_failed);
        }
    }
}
