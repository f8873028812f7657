/*
 * Maps string keys to RichOX scene handlers built in OnSingletonInit, and holds an asset balance
 * per asset name plus a list of withdraw tasks. SetUserId loads every float scene the first time a
 * non-empty user id arrives. Dialog scenes load when first shown, and the native scene reports
 * itself shown whenever it loads. ExtremeWithdraw checks a task's need against the 元宝 balance,
 * deducts it and announces OnUserAssetInfoUpdate through EventSystem before calling back.
 */
using System;
using System.Collections.Generic;
using RichOX.Api;

namespace Ixberex
{
    /// <summary>
    /// The RichOX scenes by key, and the user's RichOX assets (元宝) with their withdraw tasks;
    /// nothing in this version fills those in, so they stay empty.
    /// </summary>
    public class RichOXMgr : TSingleton<RichOXMgr>
    {
        public const string ingotAsset = "元宝";
        // 元宝 per yuan.
        public const double ingotRate = 10000;

        public class WithdrawTask
        {
            public string id;
            /// <summary>
            /// need is the 元宝 amount ExtremeWithdraw takes from the balance.
            /// </summary>
            public double need;
            public double money;
        }

        private readonly Dictionary<string, IOXSceneHandler> m_SceneHandlers = new Dictionary<string, IOXSceneHandler>();
        private readonly Dictionary<string, double> m_Assets = new Dictionary<string, double>();
        private readonly List<WithdrawTask> m_WithdrawTasks = new List<WithdrawTask>();
        private string m_UserId;

        /// <summary>
        /// The scene ids are those FloatBXNAdHandler opens.
        /// </summary>
        public override void OnSingletonInit()
        {
            // This one handler is stored under two keys, so showing under either key uses the same
            // scene and load state.
            DialogSceneHandler cclDialog = new DialogSceneHandler("40034");
            // Dictionary.Add throws on a repeated key, so every key added here, including the
            // OXSceneKey values, must differ.
            m_SceneHandlers.Add(OXSceneKey.ccl_float, new FloatSceneHandler("40035"));
            m_SceneHandlers.Add(OXSceneKey.ccl_dialog, cclDialog);
            // The gold pig dialog is the ccl dialog under the key FloatBXMgr asks for.
            m_SceneHandlers.Add("gold_pig_dialog", cclDialog);
            m_SceneHandlers.Add("progress_redpack_dialog", new DialogSceneHandler("40089"));
            m_SceneHandlers.Add(OXSceneKey.sign_float, new FloatSceneHandler("40044"));
            m_SceneHandlers.Add(OXSceneKey.sign_dialog, new DialogSceneHandler("40045"));
            m_SceneHandlers.Add(OXSceneKey.sign_native, new NativeSceneHandler("40032"));
        }

        /// <summary>
        /// The float scenes load once a user is known.
        /// </summary>
        public void SetUserId(string userId)
        {
            // Only the first change from empty to non-empty loads. Setting the same id or another
            // id later, or an empty id, does not load, while clearing the id to empty and setting
            // it again does.
            bool first = string.IsNullOrEmpty(m_UserId) && !string.IsNullOrEmpty(userId);
            m_UserId = userId;
            if (!first)
            {
                return;
            }
            // The as cast skips dialog and native handlers. Each float handler sits under one key,
            // so each is loaded once.
            foreach (IOXSceneHandler handler in m_SceneHandlers.Values)
            {
                (handler as FloatSceneHandler)?.Load();
            }
        }

        public IOXSceneHandler GetSceneHandler(string key)
        {
            IOXSceneHandler handler;
            // An unknown key gives null, and GetDialogSceneHandler also gives null when the
            // handler is not a dialog.
            m_SceneHandlers.TryGetValue(key, out handler);
            return handler;
        }

        public DialogSceneHandler GetDialogSceneHandler(string key)
        {
            return GetSceneHandler(key) as DialogSceneHandler;
        }

        public double GetAssetCount(string asset)
        {
            double count;
            // A missing asset reads as 0.
            m_Assets.TryGetValue(asset, out count);
            return count;
        }

        public double GetExchangeRate(string asset)
        {
            // Any other asset name gets rate 1. At 10000 per yuan, 25000 元宝 is 2.5 yuan.
            return asset == ingotAsset ? ingotRate : 1;
        }

        public IEnumerable<WithdrawTask> GetWithdrawTasks()
        {
            // Returns the list itself, so callers see later changes.
            return m_WithdrawTasks;
        }

        /// <summary>
        /// Pays out a task when the user holds enough 元宝 for it; cb (may be null) gets whether it did.
        /// </summary>
        public void ExtremeWithdraw(string taskId, Action<bool> cb)
        {
            WithdrawTask task = m_WithdrawTasks.Find(t => t.id == taskId);
            // An unknown taskId, or a balance below need, gives false and changes nothing. For
            // example, need 3000 fails with 2500 held, and with 5000 held it leaves 2000.
            bool done = task != null && GetAssetCount(ingotAsset) >= task.need;
            if (done)
            {
                m_Assets[ingotAsset] = GetAssetCount(ingotAsset) - task.need;
                // Listeners hear this after the balance has changed and before cb runs.
                TSingleton<EventSystem>.S.Send(OXEventID.OnUserAssetInfoUpdate);
            }
            cb?.Invoke(done);
        }
    }

    public interface IOXSceneHandler
    {
        void Load();
    }

    public class FloatSceneHandler : IOXSceneHandler
    {
        private readonly FloatScene m_Scene;

        public event EventHandler OnLoaded;

        public bool floatSceneLoaded { get; private set; }

        public FloatSceneHandler(string sceneId)
        {
            m_Scene = new FloatScene(sceneId);
            // floatSceneLoaded becomes true on the first load and stays true. Listeners added to
            // OnLoaded after that are not told.
            m_Scene.OnLoaded += (sender, args) =>
            {
                floatSceneLoaded = true;
                OnLoaded?.Invoke(this, EventArgs.Empty);
            };
        }

        public FloatScene GetFloatScene()
        {
            return m_Scene;
        }

        public void Load()
        {
            m_Scene.Load();
        }
    }

    /// <summary>
    /// Show before the scene has loaded loads it and shows it once loaded.
    /// </summary>
    public class DialogSceneHandler : IOXSceneHandler
    {
        private readonly DialogScene m_Scene;
        private bool m_Loaded;
        private bool m_ShowOnLoad;

        public DialogSceneHandler(string sceneId)
        {
            m_Scene = new DialogScene(sceneId);
            m_Scene.OnLoaded += (sender, args) =>
            {
                m_Loaded = true;
                // A Show asked for before loading is done once and the flag is then cleared, so a
                // later reload does not show the dialog by itself.
                if (m_ShowOnLoad)
                {
                    m_ShowOnLoad = false;
                    m_Scene.Show();
                }
            };
        }

        public void Load()
        {
            m_Scene.Load();
        }

        public void Show()
        {
            if (m_Loaded)
            {
                m_Scene.Show();
                return;
            }
            // Each Show before the load finishes calls Load again. Several early Shows still show
            // only once, because the flag is cleared on load.
            m_ShowOnLoad = true;
            Load();
        }
    }

    public class NativeSceneHandler : IOXSceneHandler
    {
        private readonly NativeScene m_Scene;

        public NativeSceneHandler(string sceneId)
        {
            m_Scene = new NativeScene(sceneId);
            // Reports the scene shown right after each load.
            m_Scene.OnLoaded += (sender, args) => m_Scene.ReportShown();
        }

        public void Load()
        {
            m_Scene.Load();
        }
    }
}
