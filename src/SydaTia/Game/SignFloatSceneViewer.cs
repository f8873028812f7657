/*
 * Anchors the sign floating scene at this object's screen position through FloatBXMgr. Load, show
 * and hide reach the handler only while the activity is open, but m_Show here changes either way.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SignFloatSceneViewer : MonoBehaviour
    {
        [SerializeField]
        private bool m_Show;
        void Start()
        {
            // Hides this object's own placeholder image by disabling the component rather than the
            // GameObject.
            GetComponent<Image>().enabled = false;
        }

        public void LoadAd()
        {
            Log.i("sign_view_load");
            UIRoot uiRoot = FindObjectOfType<UIRoot>();
            float wy = uiRoot.uiCamera.WorldToScreenPoint(transform.position).y;
            int px_y = uiRoot.uiCamera.scaledPixelHeight - (int)wy - 120;
            
            float wx = uiRoot.uiCamera.WorldToScreenPoint(transform.position).x;
            int px_x = uiRoot.uiCamera.scaledPixelWidth - (int)wx - 100;
            
            Log.i("set sign float pos x {0},y {1}", wx, wy);
            
            // x is the negated distance from the right edge less 100, and y is the distance from
            // the top less 120.
            TSingleton<FloatBXMgr>.S.LoadSignScene(-px_x, px_y);
            m_Show = true;
        }

        public void ShowAd()
        {
            if (m_Show)
            {
                return;
            }
            Log.i("sign_view_show");
            m_Show = true;
            TSingleton<FloatBXMgr>.S.ShowSignScene();
        }

        public void HideAd()
        {
            if (m_Show)
            {
                Log.i("sign_view_hide");
                m_Show = false;
                TSingleton<FloatBXMgr>.S.HideSignScene();
            }
        }
    }
}
