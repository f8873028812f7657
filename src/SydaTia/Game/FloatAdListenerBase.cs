/*
 * Proxy for a Java listener interface whose name is the app identifier plus ".BXListener". Init
 * passes this object to the Java setBXListener, and subclasses override the empty callbacks.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class FloatAdListenerBase : AndroidJavaProxy
    {
        public FloatAdListenerBase():base(Application.identifier+FloatBXDefine.listener_class)
        {
            
        }

        public virtual void Init(AndroidJavaObject obj)
        {
            obj.Call("setBXListener",this);
        }
        
        public virtual void onAdShow()
        {
            
        }
        
        public virtual void onAdFailed()
        {
            
        }
        
        public virtual void onAdClicked( )
        {
            
        }
    }
}
