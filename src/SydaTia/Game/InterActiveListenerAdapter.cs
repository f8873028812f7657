/*
 * Turns the InterActiveListener callbacks into multicast delegates. Each Add method appends a
 * subscriber, and each callback forwards its arguments unchanged to all subscribers, or does
 * nothing if none were added. Adding the same delegate twice makes it run twice per callback.
 */
using System;
using SydaTia.Game;
using DG.Tweening;
using RichOX.Api;

namespace SydaTia.Game
{
    public class InterActiveListenerAdapter : InterActiveListener
    {
        /// <summary>
        /// Each delegate stays null until a listener is added, which is why every callback checks
        /// it first.
        /// </summary>
        private Action<bool, InterActiveInfo> m_InitAction;
        private Action<int, bool, InterActiveInfo> m_UpdateServerAction;
        private Action<int, bool, int> m_UpdateH5Action;

        public void AddInitListener(Action<bool, InterActiveInfo> listener)
        {
            m_InitAction += listener;
        }

        public void AddUpdateServerListener(Action<int, bool, InterActiveInfo> listener)
        {
            m_UpdateServerAction += listener;
        }

        public void AddUpdateH5Listener(Action<int, bool, int> listener)
        {
            m_UpdateH5Action += listener;
        }

        public void Initialized(bool status, InterActiveInfo interActiveInfo)
        {
            if (m_InitAction != null)
            {
                m_InitAction(status, interActiveInfo);
            }
        }

        public void UpdateFromServer(int id, bool status, InterActiveInfo interActiveInfo)
        {
            if (m_UpdateServerAction != null)
            {
                m_UpdateServerAction(id, status, interActiveInfo);
            }
        }

        public void UpdateStatusFormH5(int id, bool status, int progress)
        {
            if (m_UpdateH5Action != null)
            {
                m_UpdateH5Action(id, status, progress);
            }
        }
    }
}
