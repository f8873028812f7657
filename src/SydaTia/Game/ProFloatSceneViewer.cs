/*
 * Anchors the progress redpack floating scene at this object's screen position through FloatBXMgr.
 * LoadAd also marks it shown, so ShowAd does nothing until HideAd clears m_Show.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ProFloatSceneViewer : MonoBehaviour
    {
        [SerializeField]
        private bool m_Show;
        [SerializeField]
        private Image m_IconImg;
        // Start is called before the first frame update
        void Start()
        {
            // Only the Image component is disabled, so the GameObject stays active.
            m_IconImg.enabled = false;
        }

        public void LoadAd()
        {
            Log.i("pro_view_load");
            UIRoot uiRoot = FindObjectOfType<UIRoot>();
            float wy = uiRoot.uiCamera.WorldToScreenPoint(transform.position).y;
            int px_y = uiRoot.uiCamera.scaledPixelHeight - (int)wy - 120;
            
            float wx = uiRoot.uiCamera.WorldToScreenPoint(transform.position).x;
            int px_x = uiRoot.uiCamera.scaledPixelWidth - (int)wx - 100;
            
            Log.i("set pro float pos x {0},y {1}", wx, wy);
            
            // Uses the same offsets as the other float viewers: a 1080x1920 camera with the point
            // at (900, 1500) sends (-80, 300).
            TSingleton<FloatBXMgr>.S.LoadProgressRedFloatAd(-px_x, px_y);
            m_Show = true;
        }

        public void ShowAd()
        {
            if (m_Show)
            {
                return;
            }
            Log.i("pro_view_show");
            m_Show = true;
            TSingleton<FloatBXMgr>.S.ShowProgressRedFloatAd();
        }

        public void HideAd()
        {
            if (m_Show)
            {
                Log.i("pro_view_hide");
                m_Show = false;
                TSingleton<FloatBXMgr>.S.HideProgressRedFloatAd();
            }
        }
    }
}
