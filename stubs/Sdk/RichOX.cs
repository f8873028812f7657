// Stand-in for the RichOX SDK (float, dialog and native scenes, interactive activities, missions).
// No service here: a scene loads and shows at once; activity and mission answers are computed from
// the task ids and counts they are given.
using System;
using System.Collections.Generic;

namespace RichOX.Api
{
    public enum Position
    {
        TopRight,
    }

    public class RichOXManager
    {
        public static readonly RichOXManager Instance = new RichOXManager();

        public event EventHandler<RichOXEventArgs> OnEvent;

        public void Init(string appId, string userId, string deviceId)
        {
        }

        public void SetFissionPlatform(string platform)
        {
        }

        internal void Report(string name, string value)
        {
            OnEvent?.Invoke(this, new RichOXEventArgs(new RichOXEvent(name, value, null)));
        }
    }

    public class RichOXEvent
    {
        private readonly string m_Name;
        private readonly string m_Value;
        private readonly Dictionary<string, string> m_Map;

        public RichOXEvent(string name, string value, Dictionary<string, string> map)
        {
            m_Name = name;
            m_Value = value;
            m_Map = map;
        }

        public string GetName() { return m_Name; }
        public string GetValue() { return m_Value; }
        public Dictionary<string, string> GetMapValue() { return m_Map; }
    }

    public class RichOXEventArgs : EventArgs
    {
        public RichOXEventArgs(RichOXEvent evt)
        {
            RichOXEvent = evt;
        }

        public RichOXEvent RichOXEvent { get; }
    }

    public class RichOXError
    {
        public string message;

        public override string ToString()
        {
            return message;
        }
    }

    public class FailedToLoadEventArgs : EventArgs
    {
        public RichOXError RichOXError { get; set; }
    }

    public class FailedToRenderEventArgs : EventArgs
    {
        public RichOXError RichOXError { get; set; }
    }

    /// <summary>
    /// What every scene shares. Showing needs a loaded scene and is reported to OnEvent as
    /// "scene_shown" with the scene id.
    /// </summary>
    public abstract class RichOXScene
    {
        public event EventHandler<EventArgs> OnLoaded;
        public event EventHandler<EventArgs> OnShown;
        public event EventHandler<EventArgs> OnClicked;
        public event EventHandler<EventArgs> OnClosed;
        public event EventHandler<FailedToLoadEventArgs> OnFailedToLoad;

        protected readonly string m_SceneId;

        public bool loaded { get; private set; }

        protected RichOXScene(string sceneId)
        {
            m_SceneId = sceneId;
        }

        public virtual void Load()
        {
            loaded = true;
            OnLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            OnShown?.Invoke(this, EventArgs.Empty);
            RichOXManager.Instance.Report("scene_shown", m_SceneId);
        }

        protected void RaiseClicked()
        {
            OnClicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DialogScene : RichOXScene
    {
        public DialogScene(string sceneId) : base(sceneId)
        {
        }
    }

    public class NativeScene : RichOXScene
    {
        public event EventHandler<EventArgs> OnRenderSuccess;
        public event EventHandler<EventArgs> OnUpdate;
        public event EventHandler<FailedToRenderEventArgs> OnFailedToRender;

        public NativeScene(string sceneId) : base(sceneId)
        {
        }

        public override void Load()
        {
            base.Load();
            OnRenderSuccess?.Invoke(this, EventArgs.Empty);
        }

        public string GetNativeInfo()
        {
            return "scene " + m_SceneId;
        }

        public void ReportShown()
        {
            RichOXManager.Instance.Report("native_shown", m_SceneId);
        }

        public void HandleClick()
        {
            RaiseClicked();
        }
    }

    /// <summary>
    /// A float scene also carries the interactive activity (each submitted task adds one to the
    /// day's number, up to interActiveMax) and the missions (a mission with count reaches status 1,
    /// claimable, at missionTarget).
    /// </summary>
    public class FloatScene : RichOXScene
    {
        public const int interActiveMax = 5;
        public const int missionTarget = 3;

        private InterActiveListener m_InterActiveListener;
        private ActivityMissionListener m_MissionListener;
        private int m_Current;

        public FloatScene(string sceneId) : base(sceneId)
        {
        }

        public void SetSize(int width, int height)
        {
        }

        public void SetPositionRelative(Position position, int offsetX, int offsetY)
        {
        }

        public void Hide()
        {
        }

        public bool IsInterActive(string name)
        {
            return loaded && !string.IsNullOrEmpty(name);
        }

        public void SetInterActiveListener(InterActiveListener listener)
        {
            m_InterActiveListener = listener;
        }

        public void LoadInterActiveInfo()
        {
            m_InterActiveListener?.Initialized(true, new InterActiveInfo(m_Current, interActiveMax, m_Current > 0));
        }

        public void FetchInterActiveTaskStatus(int taskId)
        {
            m_InterActiveListener?.UpdateStatusFormH5(taskId, m_Current >= interActiveMax, m_Current);
        }

        /// <summary>
        /// The answer says whether a task had been submitted before this one.
        /// </summary>
        public void SubmitInterActiveTask(int taskId)
        {
            bool triggered = m_Current > 0;
            bool accepted = m_Current < interActiveMax;
            if (accepted)
            {
                m_Current++;
            }
            m_InterActiveListener?.UpdateFromServer(taskId, accepted, new InterActiveInfo(m_Current, interActiveMax, triggered));
        }

        public void SetActivityMissionListener(ActivityMissionListener listener)
        {
            m_MissionListener = listener;
        }

        public void FetchActivityMissionStatus(int taskId, int count)
        {
            int gap = Math.Max(0, missionTarget - count);
            m_MissionListener?.Update(taskId, new MissionInfo(gap == 0 ? 1 : 0, gap));
        }
    }

    public interface InterActiveListener
    {
        void Initialized(bool status, InterActiveInfo interActiveInfo);
        void UpdateFromServer(int id, bool status, InterActiveInfo interActiveInfo);
        void UpdateStatusFormH5(int id, bool status, int progress);
    }

    public class InterActiveInfo
    {
        private readonly int m_Current;
        private readonly int m_Max;
        private readonly bool m_Triggered;

        public InterActiveInfo(int current, int max, bool triggered)
        {
            m_Current = current;
            m_Max = max;
            m_Triggered = triggered;
        }

        public int GetCurrentNumber() { return m_Current; }
        public int GetMaxNumber() { return m_Max; }
        public bool HasTriggered() { return m_Triggered; }
    }

    public interface ActivityMissionListener
    {
        void Update(int taskId, MissionInfo info);
    }

    public class MissionInfo
    {
        private readonly int m_Status;
        private readonly int m_Gap;

        public MissionInfo(int status, int gap)
        {
            m_Status = status;
            m_Gap = gap;
        }

        public int GetStatus() { return m_Status; }
        public int GetGap() { return m_Gap; }
    }
}
