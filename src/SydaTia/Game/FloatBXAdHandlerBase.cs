/*
 * Base for a floating ad handler that wraps an Android Java object. LoadAd only logs here. ShowAd
 * and HideAd call the Java showAd and hideAd only after SetAndroidJavaObj has supplied an object,
 * and do nothing otherwise.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class FloatBXAdHandlerBase
    {
        protected AndroidJavaObject m_AndroidJavaObject;

        public void SetAndroidJavaObj(AndroidJavaObject obj)
        {
            m_AndroidJavaObject = obj;
        }

        public virtual void LoadAd(int px_y)
        {
            Log.i("load ad");
        }
        
        
        public virtual void ShowAd()
        {
            Log.i("show ad");
            if (m_AndroidJavaObject != null)
            {
                m_AndroidJavaObject.Call("showAd");
            }
        }

        public virtual void HideAd()
        {
            Log.i("hide ad");
            if (m_AndroidJavaObject != null)
            {
                m_AndroidJavaObject.Call("hideAd");
            }
        }
    }
}
