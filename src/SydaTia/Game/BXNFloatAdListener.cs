/*
 * Float ad listener that keeps the base class behavior and adds a log line and an analytics event
 * for show, click and failure. BXNDefine holds the Java method name, the open key and the event
 * keys used for reporting.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class BXNDefine {
        public const string method_load_bxn_ad = "loadAdBxn";
        public const string open_key = "bxn_open";
        public const string ad_show = "bxn_ad_load";
        public const string ad_failed = "bxn_ad_failed";
        public const string ad_click_in = "bxn_ad_click_in";

    }

    public class BXNFloatAdListener : FloatAdListenerBase
    {
        public override void Init(AndroidJavaObject obj)
        {
            // The base call comes first in every override, so base handling runs before the log
            // and analytics event.
            base.Init(obj);
            Log.i("bxn_listener_init");
        }

        public override void onAdShow()
        {
            base.onAdShow();
            Log.i("bxn_ad_show");
            // Show is reported under the ad_show key, whose value is the string "bxn_ad_load".
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent(BXNDefine.ad_show);

        }


        public override void onAdClicked()
        {
            base.onAdClicked();
            Log.i("bxn_ad_clicked");
           TMonoSingleton<DataAnalysisMgr>.S.CustomEvent(BXNDefine.ad_click_in);
        }

        public override void onAdFailed()
        {
            base.onAdFailed();
            Log.i("bxn_ad_failed");
            // Failures are counted under the ad_failed key; no error detail reaches this callback.
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent(BXNDefine.ad_failed);
            
        }

    }
}
