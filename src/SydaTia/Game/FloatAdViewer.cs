/*
 * Places, shows and hides the ccl floating ad through FloatBXMgr, using this object's on-screen
 * position as the anchor. m_Show stops show and hide calls from repeating.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class FloatAdViewer : MonoBehaviour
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

        public void TestPos(int x, int y)
        {
            TSingleton<FloatBXMgr>.S.LoadCclFloatAd(x, y);
        }
        public void LoadAd()
        {
            Log.i("bx_view_load");
            UIRoot uiRoot = FindObjectOfType<UIRoot>();
            // Unity screen y counts up from the bottom, so height minus wy is the distance from
            // the top. For example, a 1920 px tall camera with wy 1500 gives px_y = 1920 - 1500 -
            // 120 = 300.
            float wy = uiRoot.uiCamera.WorldToScreenPoint(transform.position).y;
            int px_y = uiRoot.uiCamera.scaledPixelHeight - (int)wy - 120;
            
            float wx = uiRoot.uiCamera.WorldToScreenPoint(transform.position).x;
            // Measured from the right edge and sent negated: width 1080 with wx 900 gives px_x 80,
            // so -80 is passed.
            int px_x = uiRoot.uiCamera.scaledPixelWidth - (int)wx - 100;
            
            Log.i("set ccl float pos x {0},y {1}", wx, wy);
            TSingleton<FloatBXMgr>.S.LoadCclFloatAd(-px_x, px_y);
            // Marked shown, so a ShowAd straight after loading returns early.
            m_Show = true;
        }

        public void ShowAd()
        {
            if (m_Show)
            {
                return;
            }
            Log.i("bx_view_show");
            m_Show = true;
            TSingleton<FloatBXMgr>.S.ShowCclFloatAd();
        }

        public void HideAd()
        {
            if (m_Show)
            {
                Log.i("bx_view_hide");
                m_Show = false;
                TSingleton<FloatBXMgr>.S.HideCclFloatAd();
            }
        }
    }
}
