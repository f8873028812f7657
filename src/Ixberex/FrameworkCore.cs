/*
 * Shared framework pieces: two lazily created singleton bases, an int-keyed event bus, logging and
 * random wrappers, and a frame-driven repeating timer. Both singleton bases create their instance
 * on the first read of S and then call OnSingletonInit. The MonoBehaviour variant first looks for
 * an existing component in the scene before it makes a new persistent GameObject. EventSystem
 * turns any IConvertible key into an int and calls a snapshot of that key's handlers, so enums
 * from different ranges share one dictionary. Timer depends on Unity calling its Update each frame
 * on the singleton's GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Plain singleton. The instance is stored before OnSingletonInit runs, so S called from inside
    /// the init returns it.
    /// </summary>
    public class TSingleton<T> where T : TSingleton<T>, new()
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                    m_Instance.OnSingletonInit();
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }

    /// <summary>
    /// Singleton living on a GameObject: the one in the scene, or a new object carrying T.
    /// </summary>
    public class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    // A T already in the scene is reused but not marked DontDestroyOnLoad, so it
                    // goes away with its scene. Unity's null check then makes the next read of S
                    // search again.
                    m_Instance = FindObjectOfType<T>();
                    if (m_Instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        // The created object survives scene loads, so that instance lasts for the
                        // whole run.
                        DontDestroyOnLoad(obj);
                        m_Instance = obj.AddComponent<T>();
                    }
                    // This runs for a found or a new instance, and runs again each time a
                    // destroyed instance is replaced.
                    m_Instance.OnSingletonInit();
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }

    public delegate void OnEventAction(int key, params object[] param);

    /// <summary>
    /// Event bus keyed by int: enum keys become their int value, and handlers receive that int.
    /// </summary>
    public class EventSystem : TSingleton<EventSystem>
    {
        /// <summary>
        /// Passed in place of a null param array, so handlers never receive null and can always
        /// read param.Length.
        /// </summary>
        private static readonly object[] m_EmptyArgs = new object[0];
        private Dictionary<int, List<OnEventAction>> m_ListenerMap = new Dictionary<int, List<OnEventAction>>();

        public bool Register<T>(T key, OnEventAction fun) where T : IConvertible
        {
            // With a null provider an enum yields its underlying value, for example
            // CreditEventID.OnCreditPtUpdate becomes 4000001. Keys of different types with equal
            // values share one list.
            int kv = key.ToInt32(null);
            List<OnEventAction> list;
            if (!m_ListenerMap.TryGetValue(kv, out list))
            {
                list = new List<OnEventAction>();
                // A list is made on the first Register and kept even after UnRegister empties it.
                // Send treats an empty list the same as no list.
                m_ListenerMap.Add(kv, list);
            }
            // The same handler twice on one key is ignored.
            if (list.Contains(fun))
            {
                // Delegate equality compares method and target, so the same method on another
                // object is a different handler and is added.
                return false;
            }
            list.Add(fun);
            return true;
        }

        public void UnRegister<T>(T key, OnEventAction fun) where T : IConvertible
        {
            List<OnEventAction> list;
            if (m_ListenerMap.TryGetValue(key.ToInt32(null), out list))
            {
                // Removing a handler that was never registered, or using a key that was never
                // used, does nothing.
                list.Remove(fun);
            }
        }

        public bool Send<T>(T key, params object[] param) where T : IConvertible
        {
            int kv = key.ToInt32(null);
            List<OnEventAction> list;
            if (!m_ListenerMap.TryGetValue(kv, out list) || list.Count == 0)
            {
                // false means no handler ran, for example on a Send before any Register for that
                // key.
                return false;
            }
            // A copy, so handlers may register or unregister while the event is sent.
            OnEventAction[] funs = list.ToArray();
            for (int i = 0; i < funs.Length; ++i)
            {
                // Handlers receive the int key, not the enum. Because of the snapshot, a handler
                // unregistered by an earlier handler during this loop is still called this time.
                funs[i](kv, param ?? m_EmptyArgs);
            }
            return true;
        }
    }

    public static class Log
    {
        public static void i(string msg, params object[] args)
        {
            Debug.Log(Format(msg, args));
        }

        public static void w(string msg, params object[] args)
        {
            Debug.LogWarning(Format(msg, args));
        }

        public static void e(string msg, params object[] args)
        {
            Debug.LogError(Format(msg, args));
        }

        private static string Format(string msg, object[] args)
        {
            // With no args the message is used as is, so braces in it are left alone. With args,
            // string.Format fills the slots, for example "{0} {1}" with url and error, and throws
            // on a malformed format.
            return args == null || args.Length == 0 ? msg : string.Format(msg, args);
        }
    }

    public static class Helper
    {
        public static List<string> String2ListString(string str, string separator)
        {
            // StringSplitOptions.None keeps empty parts, so "a,,b" split on "," gives three items,
            // one of them empty. A null str throws.
            return new List<string>(str.Split(new string[] { separator }, StringSplitOptions.None));
        }
    }

    public static class RandomHelper
    {
        public static int Range(int min, int max)
        {
            // Unity's int Range excludes max, so Range(0, 3) gives 0, 1 or 2.
            return UnityEngine.Random.Range(min, max);
        }

        public static float Range(float min, float max)
        {
            // The float overload can return either end.
            return UnityEngine.Random.Range(min, max);
        }
    }

    /// <summary>
    /// Repeating callbacks on real (unscaled) time, ticked every frame.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class TimerItem
        {
            public int id;
            public Action<int> onTick;
            public float interval;
            public int repeatCount;
            public int tickCount;
            public float elapsed;
        }

        private int m_NextId = 1;
        private List<TimerItem> m_Items = new List<TimerItem>();

        /// <summary>
        /// Calls onTick every interval seconds with the 1-based tick count, repeatCount times
        /// (-1 = until cancelled). Returns the id for Cancel.
        /// </summary>
        public int Post2Really(Action<int> onTick, float interval, int repeatCount)
        {
            TimerItem item = new TimerItem();
            // Ids start at 1 and only grow, so a cancelled id is not handed out again during a
            // run.
            item.id = m_NextId++;
            item.onTick = onTick;
            item.interval = interval;
            item.repeatCount = repeatCount;
            m_Items.Add(item);
            return item.id;
        }

        public void Cancel(int id)
        {
            // Cancelling an unknown or finished id does nothing. Cancelling from inside onTick
            // ends the while loop in Update, because that loop checks list membership.
            m_Items.RemoveAll(p => p.id == id);
        }

        private void Update()
        {
            // Taking a snapshot means a timer posted during a tick is not in this pass and first
            // advances next frame.
            TimerItem[] items = m_Items.ToArray();
            for (int i = 0; i < items.Length; ++i)
            {
                TimerItem item = items[i];
                // Unscaled time keeps timers running while Time.timeScale is 0.
                item.elapsed += Time.unscaledDeltaTime;
                // A long frame fires several ticks at once: with interval 0.5 and a 1.2 s frame,
                // there are two ticks and 0.2 s carries over. interval must be above 0, or a timer
                // that stays in the list never leaves this loop.
                while (item.elapsed >= item.interval && m_Items.Contains(item))
                {
                    item.elapsed -= item.interval;
                    item.tickCount++;
                    // With repeatCount 3 the item is removed on tick 3 before onTick runs, so the
                    // last callback finds it already gone. A repeatCount of 0 or -1 is never
                    // removed here.
                    if (item.repeatCount > 0 && item.tickCount >= item.repeatCount)
                    {
                        m_Items.Remove(item);
                    }
                    item.onTick(item.tickCount);
                }
            }
        }
    }

    /// <summary>
    /// Scene object that runs coroutines for plain classes.
    /// </summary>
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
    }
}
