using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The place of a mix-view banner on a panel: it shows the banner of the bound ad interface at
    /// the offsets it is given.
    /// </summary>
    public class AdMixViewView : MonoBehaviour
    {
        private string m_AdKey;
        private bool m_Showing;

        public void BindAdInterface(string key)
        {
            m_AdKey = key;
        }

        public void ShowAd(int x, int y, VelneDor.Api.AdPosition pos)
        {
            AdHandler handler = TSingleton<AdsMgr>.S.GetHandler(m_AdKey);
            if (handler == null)
            {
                return;
            }
            handler.adInterface.adPosition = AdPosition.CustomDefine;
            handler.adInterface.adCustomGrid = new Vector2Int(x, y);
            (handler as AdBannerHandler)?.SyncAdPosition();
            m_Showing = TSingleton<AdsMgr>.S.ShowAd(m_AdKey, pos.ToString(), null);
        }

        public void HideAd()
        {
            if (!m_Showing)
            {
                return;
            }
            m_Showing = false;
            TSingleton<AdsMgr>.S.HideAd(m_AdKey);
        }
    }
}
