using UnityEngine;
using Ixberex;
//广告数据上报
namespace SydaTia.Game
{
    public class GDTActionLog : TSingleton<GDTActionLog>
    {

        private AndroidJavaClass m_Class;

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
#if UNITY_ANDROID
            m_Class = new AndroidJavaClass("GdtActionLog");
#else
            m_Class = null;
#endif
        }

        public void LogEvent(string eventName)
        {
            if(m_Class!=null)
            {
                m_Class.CallStatic("LogEvent", eventName);
                Log.i("gdtlog:" + eventName);
            }
        }
    }
}
