/*
 * Keeps a table of panel ids and view paths, loads and caches one panel instance per id, and
 * tracks which panels are open, in the order they were opened. An id goes from
 * UIDataTable.AddPanelData to UIMgr.GetPanel, which instantiates the view under the UIRoot and
 * calls InitPanel once. DoOpenPanel then moves the panel to the top of the open list and calls its
 * OpenPanel. Closing goes through UIMgr.ClosePanel, which takes the panel off the open list before
 * AbstractPanel.ClosePanel drops its event registrations and closes its dependent panels. The back
 * key goes only to the last-opened panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Base of every panel. UIMgr calls OnUIInit once, when the panel is made, then OnPanelOpen on
    /// each open and OnClose on each close; the instance is kept and reused.
    /// </summary>
    public class AbstractPanel : MonoBehaviour
    {
        /// <summary>
        /// Id this instance was created for. It is set once in InitPanel and read by
        /// UIMgr.FindTopPanel.
        /// </summary>
        private int m_PanelId;
        /// <summary>
        /// True between OpenPanel and ClosePanel. UIMgr.FindPanel checks it so that a cached but
        /// closed instance is not returned.
        /// </summary>
        private bool m_IsOpen;
        /// <summary>
        /// Event key (as int) and handler pairs accepted during the current opening; ClosePanel
        /// unregisters them all.
        /// </summary>
        private List<KeyValuePair<int, OnEventAction>> m_Events = new List<KeyValuePair<int, OnEventAction>>();
        /// <summary>
        /// Panels opened through OpenDependPanel. A panel opened twice this way is listed twice,
        /// and UIMgr.ClosePanel ignores the second close.
        /// </summary>
        private List<AbstractPanel> m_DependPanels = new List<AbstractPanel>();

        internal int panelId
        {
            get { return m_PanelId; }
        }

        internal bool isOpen
        {
            get { return m_IsOpen; }
        }

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// By default the key is left unhandled; UIMgr asks only the top open panel.
        /// </summary>
        public virtual BackKeyCodeResult OnBackKeyDown()
        {
            return BackKeyCodeResult.IGNORE;
        }

        public void CloseSelfPanel()
        {
            TMonoSingleton<UIMgr>.S.ClosePanel(this);
        }

        /// <summary>
        /// Registers on the event system until this panel closes.
        /// </summary>
        public void RegisterEvent<T>(T key, OnEventAction fun) where T : IConvertible
        {
            // The pair is recorded only when Register reports success, so ClosePanel unregisters
            // only what was accepted. The key is stored through ToInt32 with no format provider.
            if (TSingleton<EventSystem>.S.Register(key, fun))
            {
                m_Events.Add(new KeyValuePair<int, OnEventAction>(key.ToInt32(null), fun));
            }
        }

        /// <summary>
        /// Opens a panel that closes together with this one.
        /// </summary>
        public void OpenDependPanel<T>(T uiId, params object[] args) where T : IConvertible
        {
            // The callback runs only when UIMgr finds and opens the panel, so an unregistered id
            // adds nothing to the dependent list.
            TMonoSingleton<UIMgr>.S.OpenPanel(uiId, p => m_DependPanels.Add(p), args);
        }

        /// <summary>
        /// A sprite by name from Resources; null when there is none.
        /// </summary>
        public Sprite FindSprite(string spriteName, bool shared = false)
        {
            return Resources.Load<Sprite>(spriteName);
        }

        internal void InitPanel(int panelId)
        {
            // UIMgr.GetPanel calls this once per instance, so setup done in OnUIInit lasts across
            // later openings.
            m_PanelId = panelId;
            OnUIInit();
        }

        internal void OpenPanel(object[] args)
        {
            // The flag is set before OnPanelOpen, so subclass open code already sees the panel as
            // open. OnPanelOpened runs after that code.
            m_IsOpen = true;
            OnPanelOpen(args);
            OnPanelOpened();
        }

        internal virtual void OnPanelOpened()
        {
        }

        internal void ClosePanel()
        {
            // The flag is cleared before OnClose, so subclass close code sees the panel as closed
            // while its event handlers are still registered.
            m_IsOpen = false;
            OnClose();
            for (int i = 0; i < m_Events.Count; ++i)
            {
                TSingleton<EventSystem>.S.UnRegister(m_Events[i].Key, m_Events[i].Value);
            }
            m_Events.Clear();
            // The list is emptied before the dependents close, so the next opening starts with no
            // stale entries. A dependent the user already closed is skipped, because
            // UIMgr.ClosePanel finds it not open.
            AbstractPanel[] depends = m_DependPanels.ToArray();
            m_DependPanels.Clear();
            for (int i = 0; i < depends.Length; ++i)
            {
                depends[i].CloseSelfPanel();
            }
        }
    }

    /// <summary>
    /// Panel with a show and a hide animation; each lasts one frame here.
    /// </summary>
    public class AbstractAnimPanel : AbstractPanel
    {
        /// <summary>
        /// Blocks a second hide while one is running. It is reset on open and when the hide
        /// finishes.
        /// </summary>
        private bool m_Hiding;

        protected virtual void OnPanelShowComplete()
        {
        }

        protected virtual void OnPanelHideComplete()
        {
        }

        public void HideSelfWithAnim()
        {
            if (m_Hiding)
            {
                return;
            }
            m_Hiding = true;
            StartCoroutine(PlayAnim(false));
        }

        /// <summary>
        /// This runs after OnPanelOpen, so the show completes one frame after the subclass's open
        /// code.
        /// </summary>
        internal override void OnPanelOpened()
        {
            m_Hiding = false;
            StartCoroutine(PlayAnim(true));
        }

        private IEnumerator PlayAnim(bool show)
        {
            yield return null;
            if (show)
            {
                OnPanelShowComplete();
            }
            else
            {
                // The flag is cleared before OnPanelHideComplete so the callback may start another
                // hide. The panel itself stays open; any closing is up to the subclass.
                m_Hiding = false;
                OnPanelHideComplete();
            }
        }
    }

    /// <summary>
    /// Registered panels: id to view path.
    /// </summary>
    public static class UIDataTable
    {
        /// <summary>
        /// Each id maps to one path; registering an id again replaces the earlier path.
        /// </summary>
        private static Dictionary<int, string> m_ViewPaths = new Dictionary<int, string>();

        /// <summary>
        /// Nothing in this version reads the AB mode of a registration.
        /// </summary>
        public static void SetABMode(bool abMode)
        {
        }

        public static void AddPanelData<T>(T id, object data, string viewPath) where T : IConvertible
        {
            m_ViewPaths[id.ToInt32(null)] = viewPath;
        }

        internal static string GetViewPath(int id)
        {
            string viewPath;
            // For an unregistered id viewPath stays null, which GetPanel treats as no panel.
            m_ViewPaths.TryGetValue(id, out viewPath);
            return viewPath;
        }
    }

    public class UIRoot : MonoBehaviour
    {
        [SerializeField]
        private Camera m_UICamera;

        public Camera uiCamera
        {
            get { return m_UICamera; }
        }
    }

    /// <summary>
    /// Opens registered panels from their views under the UI root. Open panels are kept in open
    /// order; the last is the top one.
    /// </summary>
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        /// <summary>
        /// One instance per id, made on first open and reused after closing.
        /// </summary>
        private Dictionary<int, AbstractPanel> m_Panels = new Dictionary<int, AbstractPanel>();
        /// <summary>
        /// Open panels, oldest first. The last entry is the top panel for the back key and for
        /// FindTopPanel.
        /// </summary>
        private List<AbstractPanel> m_OpenPanels = new List<AbstractPanel>();

        public void OpenPanel<T>(T id, params object[] args) where T : IConvertible
        {
            // The id object is passed along only for the warning log.
            DoOpenPanel(id.ToInt32(null), id, null, args);
        }

        public void OpenPanel<T>(T id, Action<AbstractPanel> callback, params object[] args) where T : IConvertible
        {
            DoOpenPanel(id.ToInt32(null), id, callback, args);
        }

        /// <summary>
        /// Opens exactly as OpenPanel does, since every open already puts the panel on top.
        /// </summary>
        public void OpenTopPanel<T>(T id, params object[] args) where T : IConvertible
        {
            DoOpenPanel(id.ToInt32(null), id, null, args);
        }

        public void OpenTopPanel<T>(T id, Action<AbstractPanel> callback, params object[] args) where T : IConvertible
        {
            DoOpenPanel(id.ToInt32(null), id, callback, args);
        }

        /// <summary>
        /// The open panel with this id, or null.
        /// </summary>
        public AbstractPanel FindPanel<T>(T id) where T : IConvertible
        {
            AbstractPanel panel;
            // A destroyed Unity object compares equal to null, so a cached but destroyed panel
            // counts as not found.
            if (m_Panels.TryGetValue(id.ToInt32(null), out panel) && panel != null && panel.isOpen)
            {
                return panel;
            }
            return null;
        }

        /// <summary>
        /// The id of the top open panel as T; default when none is open.
        /// </summary>
        public T FindTopPanel<T>()
        {
            if (m_OpenPanels.Count == 0)
            {
                return default(T);
            }
            int id = m_OpenPanels[m_OpenPanels.Count - 1].panelId;
            // Converts the int id to T; for example, id 3 becomes 3L when T is long.
            return (T)Convert.ChangeType(id, typeof(T));
        }

        public void ClosePanel(AbstractPanel panel)
        {
            // Remove returns false for a panel that is not open, so a second close does nothing.
            if (panel == null || !m_OpenPanels.Remove(panel))
            {
                return;
            }
            // The panel is already off the open list when its ClosePanel closes dependents, so
            // those nested calls see an up-to-date list.
            panel.ClosePanel();
            panel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hands the back key to the top panel.
        /// </summary>
        public BackKeyCodeResult OnBackKeyDown()
        {
            if (m_OpenPanels.Count == 0)
            {
                return BackKeyCodeResult.IGNORE;
            }
            // Only the top panel is asked; panels below it never see the key.
            return m_OpenPanels[m_OpenPanels.Count - 1].OnBackKeyDown();
        }

        private void Update()
        {
            // On Android, Unity reports the back button as KeyCode.Escape. The handler's result is
            // discarded here.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackKeyDown();
            }
        }

        private void DoOpenPanel(int id, object idName, Action<AbstractPanel> callback, object[] args)
        {
            AbstractPanel panel = GetPanel(id);
            if (panel == null)
            {
                Log.w("UIMgr: no panel for {0}, args: {1}", idName, string.Join(", ", args ?? new object[0]));
                return;
            }
            // Remove and then Add move an already open panel to the end, so reopening raises it to
            // the top instead of listing it twice.
            m_OpenPanels.Remove(panel);
            m_OpenPanels.Add(panel);
            // Under a Canvas the last sibling draws over the earlier ones, so the on-screen order
            // follows m_OpenPanels.
            panel.transform.SetAsLastSibling();
            panel.gameObject.SetActive(true);
            // A panel that is already open is opened again, so OnPanelOpen runs once per call.
            // Null args become an empty array.
            panel.OpenPanel(args ?? new object[0]);
            if (callback != null)
            {
                // The callback runs after OnPanelOpen, so it receives a panel already set up for
                // this opening.
                callback(panel);
            }
        }

        private AbstractPanel GetPanel(int id)
        {
            AbstractPanel panel;
            if (m_Panels.TryGetValue(id, out panel) && panel != null)
            {
                return panel;
            }
            string viewPath = UIDataTable.GetViewPath(id);
            GameObject view = viewPath == null ? null : Resources.Load<GameObject>(viewPath);
            // The view must have an AbstractPanel on its root object. Otherwise the id counts as
            // unknown and nothing is instantiated.
            if (view == null || view.GetComponent<AbstractPanel>() == null)
            {
                return null;
            }
            UIRoot root = FindObjectOfType<UIRoot>();
            // Panels go under the first UIRoot found, or under this manager when the scene has
            // none.
            GameObject obj = Instantiate(view, root != null ? root.transform : transform);
            panel = obj.GetComponent<AbstractPanel>();
            m_Panels[id] = panel;
            panel.InitPanel(id);
            return panel;
        }
    }
}
