/*
 * Float-ad handler that runs the base load step and then asks the native Java object to load an ad
 * at the given vertical pixel position; show and hide use only the base behaviour.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class FloatBXMAdHandler : FloatBXAdHandlerBase
    {
        public override void LoadAd(int px_y)
        {
            base.LoadAd(px_y);

            // The native load is skipped until the manager reports BXM as initialised, but the
            // base load step above has already run either way.
            if (!FloatBXMgr.S.bxmInited)
            {
                return;
            }
            if (m_AndroidJavaObject != null)
            {
                m_AndroidJavaObject.Call(BXMDefine.method_load_bxm_ad, px_y);
            }
           
        }

        public override void ShowAd()
        {
            base.ShowAd();
        }

        public override void HideAd()
        {
            base.HideAd();
        }
    }
}
