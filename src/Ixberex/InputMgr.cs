/*
 * Keeps a list of touch observers and forwards a tap to them. Touch sends one gesture as start,
 * down and up to each observer, in the order the observers were added, and finishes all three
 * calls for one observer before the next.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;

namespace Ixberex
{
    public interface IInputObserver
    {
        void On_TouchStart(Gesture gesture);
        void On_TouchDown(Gesture gesture);
        void On_TouchUp(Gesture gesture);
        void On_Swipe(Gesture gesture);
        void On_Drag(Gesture gesture, bool isTouchStartFromUI);
        void On_LongTap(Gesture gesture);
    }

    /// <summary>
    /// Hands touches to the observers.
    /// </summary>
    public class InputMgr : TSingleton<InputMgr>
    {
        private List<IInputObserver> m_Observers = new List<IInputObserver>();

        public void AddTouchObserver(IInputObserver observer)
        {
            // Adding the same observer twice is ignored, so no observer gets one tap twice.
            if (!m_Observers.Contains(observer))
            {
                m_Observers.Add(observer);
            }
        }

        public void RemoveTouchObserver(IInputObserver observer)
        {
            m_Observers.Remove(observer);
        }

        /// <summary>
        /// A tap: touch start, down and up.
        /// </summary>
        public void Touch(Gesture gesture)
        {
            // The snapshot lets an observer remove itself or others during a tap. An observer
            // removed this way still gets this tap if it comes later in the snapshot.
            foreach (IInputObserver observer in m_Observers.ToArray())
            {
                observer.On_TouchStart(gesture);
                observer.On_TouchDown(gesture);
                observer.On_TouchUp(gesture);
            }
        }
    }
}
