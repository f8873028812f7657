/*
 * Places, shows and hides the orchard floating ad through FloatBXMgr from this object's screen
 * position. m_Show stops show and hide calls from repeating.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class OrchardFloatSceneViewer : MonoBehaviour
    {
        [SerializeField]
        private Image m_IconImg;
        
        [SerializeField]
        private bool m_Show;
        // Start is called before the first frame update
        void Start()
        {
            m_IconImg.gameObject.SetActive(false);
        }

        /// <summary>
        /// Passes x and y straight through, without the edge offsets and sign flip that LoadAd
        /// applies.
        /// </summary>
        public void TestPos(int x, int y)
        {
            TSingleton<FloatBXMgr>.S.LoadOrchardFloatAd(x, y);
        }
        public void LoadAd()
        {
            Log.i("orchard_float_load");
            UIRoot uiRoot = FindObjectOfType<UIRoot>();
            float wy = uiRoot.uiCamera.WorldToScreenPoint(transform.position).y;
            // Pixel distance from the top, less 120: a 1920 px camera with wy 1500 gives 300.
            int px_y = uiRoot.uiCamera.scaledPixelHeight - (int)wy - 120;
            
            float wx = uiRoot.uiCamera.WorldToScreenPoint(transform.position).x;
            int px_x = uiRoot.uiCamera.scaledPixelWidth - (int)wx - 100;
            
            Log.i("set orchard float pos x {0},y {1}", wx, wy);
            // x is the distance from the right edge less 100, negated: width 1080 and wx 900 send
            // -80. The log above shows the raw screen point, not these values.
            TSingleton<FloatBXMgr>.S.LoadOrchardFloatAd(-px_x, px_y);
            m_Show = true;
        }

        public void ShowAd()
        {
            if (m_Show)
            {
                return;
            }
            Log.i("orchard_float_show");
            m_Show = true;
            TSingleton<FloatBXMgr>.S.ShowOrchardFloatAd();
        }

        public void HideAd()
        {
            if (m_Show)
            {
                Log.i("orchard_float_hide");
                m_Show = false;
                TSingleton<FloatBXMgr>.S.HideOrchardFloatAd();
            }
        }
    }
}
