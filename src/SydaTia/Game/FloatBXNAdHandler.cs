/*
 * Wraps the RichOX SDK scenes that the game shows as floating icons, dialogs and native slots for
 * several features: ccl, orchard, sign-in and progress red. Init has to run first. It forwards
 * every SDK event to analytics, starts the SDK with the player's ids and creates the scenes that
 * the cclOpen and orchardOpen flags allow. Dialog and native scenes load as soon as they are
 * created. Float scenes load only when a Load* method gives them a pixel position, and each one
 * shows itself from its OnLoaded handler. Show, Hide and click methods return early until the
 * matching loaded flag is set. Orchard water progress is kept in m_ActiveInfo and two bools,
 * filled by interactive-listener callbacks and announced through EventID.OnWaterValueChange.
 */
using System.Collections.Generic;
using Ixberex;
using RichOX.Api;
using UnityEngine;

namespace SydaTia.Game
{
    public class FloatBXNAdHandler
    {
        public const string appId = "RICHOX_APP_ID_PLACEHOLDER";
        /// <summary>
        /// Scene ids passed to the FloatScene, DialogScene and NativeScene constructors; the ccl,
        /// orchard-float and progress-red Init methods skip creating their scene when the id is
        /// null or empty.
        /// </summary>
        public const string cclFloatSceneId = "40035";
        public const string cclDialogSceneId = "40034";
        public const string orchardFloatSceneId = "40040";
        public const string orchardNativeSceneId = "40041";
        public const string floatSignSceneId = "40044";
        public const string signDialogSceneId = "40045";
        public const string nativeSignSceneId = "40032";

        //成长机制
        public const string progressRedFloatSceneId = "40090";
        public const string progressRedDialogSceneId = "40089";

        /// <summary>
        /// taskWaterId is the task that FetchInterActiveTaskStatus queries, and an H5 report for it
        /// marks the water task finished; signTaskId filters the sign mission callbacks.
        /// </summary>
        public const int taskSubmitId = 3;
        public const int taskWaterId = 4;
        public const int signTaskId = 1;

        /// <summary>
        /// Name passed to IsInterActive to ask whether the orchard activity is live on the loaded
        /// orchard float scene.
        /// </summary>
        public const string orchardName = "orchard";

        /// <summary>
        /// Each scene stays null until its Init method runs, so null checks here mean the feature
        /// was gated off or Init has not been called.
        /// </summary>
        private FloatScene m_CclFloatScene;
        private DialogScene m_CclDialogScene;
        private FloatScene m_SignFloatScene;
        private DialogScene m_SignDialogScene;
        private NativeScene m_SignNativeScene;
        private FloatScene m_OrchardFloatScene;
        private NativeScene m_OrchardNativeScene;

        private FloatScene m_ProgressRedFloatScene;
        private DialogScene m_ProgressRedDialogScene;
        /// <summary>
        /// These flags are set to true only inside OnLoaded handlers and are never cleared in this
        /// class; they guard every Show, Hide, click and fetch call.
        /// </summary>
        private bool m_CclFloatSceneLoaded = false;
        private bool m_CclDialogSceneLoaded = false;
        private bool m_SignFloatSceneLoaded = false;
        private bool m_SignDialogSceneLoaded = false;
        private bool m_SignNativeSceneLoaded = false;
        private bool m_OrchardFloatSceneLoaded = false;
        private bool m_OrchardNativeSceneLoaded = false;
        private bool m_ProgressRedFloatSceneLoaded = false;
        private bool m_ProgressRedDialogSceneLoaded = false;

        /// <summary>
        /// Latest interactive info from the init or server listener; it stays null until one of
        /// them succeeds with a non-null value, and the water getters then return fixed defaults.
        /// </summary>
        private InterActiveInfo m_ActiveInfo;
        /// <summary>
        /// Feature gates decided in Init (and in SetActivityAb); they decide which scenes Init
        /// creates and whether the dialog checks do anything.
        /// </summary>
        public bool orchardOpen = false;
        public bool cclOpen = false;
        /// <summary>
        /// m_FruitOpen comes from IsInterActive when the orchard float loads; m_WaterFinish is set
        /// when the H5 side reports the water task, and together they drive FruitOpen.
        /// </summary>
        private bool m_FruitOpen = false;
        private bool m_WaterFinish = false;
        /// <summary>
        /// Overwritten in Init from the locally stored credit data before it is passed to the SDK.
        /// </summary>
        public string userId = "USER_ID_PLACEHOLDER";

        public void Init()
        {
            Log.i("bxn_handler_init");   // 初始化成功
            // The handler copies each SDK event into a dictionary: its value goes under the
            // "value" key and any map entries are added after it. The dictionary is then sent as
            // the custom analytics event richox_event_<name>.
            RichOXManager.Instance.OnEvent += (sender, args) =>
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                var name = args.RichOXEvent.GetName();
                Log.i("onEvent name: " + name);
                var value = args.RichOXEvent.GetValue();
                Log.i("onEvent value: " + value);
                data.Add("value", value);
                var mapValue = args.RichOXEvent.GetMapValue();
                if (mapValue != null)
                {
                    foreach (var pair in mapValue)
                    {
                        data.Add(pair.Key, pair.Value);
                        Log.i("map:{0}--{1}", pair.Key, pair.Value);
                    }
                }

                // The event name is whitelisted on the GASdkAdapter before it is sent, so the
                // adapter takes the dynamically built name.
                TMonoSingleton<DataAnalysisMgr>.S.AddWhiteListEvent("GASdkAdapter", new List<string>() { $"richox_event_{name}" });
                TMonoSingleton<DataAnalysisMgr>.S.CustomEventDic("richox_event_" + name, data);     // OnEvent事件需要与GA后台配置的进行匹配
            };
            // userId is read from local data before RichOXManager.Init so the SDK is started with
            // the stored player id and the server uuId.
            userId = DataClassHandler<CreditLocalData>.data.userId;
            RichOXManager.Instance.Init(appId, userId, TSingleton<CreditServerMgr>.S.uuId); // 应用注册成功后，传入应用appId、用户userId，还可传入自定义信息customData(String)，邀请分享时回传

            RichOXManager.Instance.SetFissionPlatform("S150"); // 用于S150的投放分享
            // cclOpen is forced on here; the orchard opens only when the version string ends in
            // ".4". For example, "1.2.4" opens it, but "1.2.14" does not, because it ends in "14"
            // with no dot before the 4.
            cclOpen = true;
            if (UnityEngine.Application.version.EndsWith(".4"))
            {
                orchardOpen = true;
            }

            // Ccl scenes need cclOpen and the orchard float needs orchardOpen, but the sign and
            // progress-red scenes are always created, whatever the flags.
            if (cclOpen)
            {
                InitCclFloatScene();
                InitCclDialogScene();
            }
            if (orchardOpen)
            {
                InitOrchardFloatScene();
            }
            InitSignFloatScene();
            InitSignDialogScene();
            InitNativeSignScene();
            InitProgressRedFloatScene();
            InitProgressRedDialogScene();
        }

        /// <summary>
        /// Sets the feature gates per channel. Channels missing from the remote orchardChannelList
        /// get ccl on and the version-suffix orchard rule. Listed channels get ccl off and a
        /// persisted random orchard bucket.
        /// </summary>
        private void SetActivityAb()
        {
            if (!TSingleton<CreditRemoteConfMgr>.S.floatBxRcHandler.remoteData.orchardChannelList.Contains(CustomExtensions.GetSDKChannel()))
            {
                cclOpen = true;
                if (UnityEngine.Application.version.EndsWith(".4"))
                {
                    orchardOpen = true;
                }
                Log.i("orchard ab channel not open:" + CustomExtensions.GetSDKChannel());
                return;
            }
            cclOpen = false;
            // The PlayerPrefs key "richox_orchard" holds -1 when no bucket is drawn, 0 for no
            // orchard and 1 for orchard. Storing the first draw keeps a player in the same bucket
            // across launches, while the analytics tag is logged on every call.
            var abState = PlayerPrefs.GetInt("richox_orchard", -1);
            if (abState < 0)
            {
                // Bucket draw: a uniform value in [0,1) is compared with the remote open ratio.
                // With a ratio of 0.3, a roll of 0.25 opens the orchard and a roll of 0.7 does
                // not, so about 30% of new players get bucket 1.
                if (Random.Range(0f, 1f) < TSingleton<CreditRemoteConfMgr>.S.floatBxRcHandler.remoteData.GetOrchardOpen())
                {
                    orchardOpen = true;
                    PlayerPrefs.SetInt("richox_orchard", 1);
                    TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("richox", "ox_fruit_users");
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ox_fruit_users");
                    Log.i("orchard_ab");
                }
                else
                {
                    orchardOpen = false;
                    PlayerPrefs.SetInt("richox_orchard", 0);
                    TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("richox", "none_ox_activity_users");
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("none_ox_activity_users");
                    Log.i("orchard_ab_none");
                }
            }
            else
            {
                // A stored value other than 0 or 1 matches neither branch, so orchardOpen keeps
                // whatever value it had before the call.
                if (abState == 0)
                {
                    orchardOpen = false;
                    TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("richox", "none_ox_activity_users");
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("none_ox_activity_users");
                    Log.i("orchard_ab_none");
                }
                else if (abState == 1)
                {
                    orchardOpen = true;
                    TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("richox", "ox_fruit_users");
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ox_fruit_users");
                    Log.i("orchard_ab");
                }
            }
        }

        /// <summary>
        /// Builds the ccl float at 80x80 and wires its handlers, but does not load it. LoadCclAd
        /// sets the position and loads it, and OnLoaded then shows it straight away.
        /// </summary>
        private void InitCclFloatScene()
        {
            if (string.IsNullOrEmpty(cclFloatSceneId))
            {
                return;
            }
            Log.i("bxn_init_ccl_floatscene");
            m_CclFloatScene = new FloatScene(cclFloatSceneId);
            m_CclFloatScene.SetSize(80, 80);
            m_CclFloatScene.OnLoaded += (sender, args) =>
            {
                m_CclFloatSceneLoaded = true;
                Log.i("ccl_FloatScene Loaded");
                ShowCclAd();
            };
            m_CclFloatScene.OnShown += (sender, args) =>
            {
                Log.i("ccl_FloatScene Shown");
            };
            m_CclFloatScene.OnClicked += (sender, args) =>
            {
                Log.i("ccl_FloatScene Clicked");
            };
            m_CclFloatScene.OnClosed += (sender, args) =>
            {
                Log.i("ccl_FloatScene Closed");
            };
            m_CclFloatScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("ccl_FloatScene FailedToLoad" + args.RichOXError);
            };
        }
        /// <summary>
        /// Unlike the float scenes, the ccl dialog loads at once, so it can be ready when
        /// CheckCclDialogScene later decides to show it.
        /// </summary>
        private void InitCclDialogScene()
        {
            if (string.IsNullOrEmpty(cclDialogSceneId))
            {
                return;
            }
            Log.i("init_ccl_dialogscene");
            m_CclDialogScene = new DialogScene(cclDialogSceneId);
            m_CclDialogScene.OnLoaded += (sender, args) =>
            {
                m_CclDialogSceneLoaded = true;
                Log.i("ccl DialogScene Loaded");
            };
            m_CclDialogScene.OnShown += (sender, args) =>
            {
                Log.i("ccl DialogScene Shown");
            };
            m_CclDialogScene.OnClicked += (sender, args) =>
            {
                Log.i("ccl DialogScene Clicked");
            };
            m_CclDialogScene.OnClosed += (sender, args) =>
            {
                Log.i("ccl DialogScene Closed");
            };
            m_CclDialogScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("ccl DialogScene FailedToLoad" + args.RichOXError);
            };
            m_CclDialogScene.Load();
        }

        /// <summary>
        /// The ccl dialog shows only once per install. It needs cclOpen, FloatBXMgr's
        /// showDialogScene, the shared shown-key still unset, and coins of at least 1000. Dividing
        /// by 100d gives 999 coins as 9.99, which fails, and 1000 coins as 10.0, which passes.
        /// </summary>
        public void CheckCclDialogScene()
        {
            if (!cclOpen)
            {
                return;
            }
            if (TSingleton<FloatBXMgr>.S.showDialogScene && PlayerPrefs.GetInt("has_show_float_dialog_scene", -1) < 0 &&
                DataClassHandler<CreditLocalData>.data.GetCoins() / 100d >= 10d)
            {
                ShowCclDialogScene();
            }
        }

        /// <summary>
        /// If the dialog has not loaded yet, this returns without setting the key, so a later check
        /// can still show it.
        /// </summary>
        private void ShowCclDialogScene()
        {
            if (!m_CclDialogSceneLoaded)
            {
                return;
            }
            Log.i("show dialog scene");
            // The key is shared with the progress-red dialog, so showing either dialog stops both
            // Check methods from showing one again.
            PlayerPrefs.SetInt("has_show_float_dialog_scene", 1);
            m_CclDialogScene.Show();
        }

        /// <summary>
        /// Converts the screen-pixel offsets with Pixel2DP and rounds them up with CeilToInt. It
        /// anchors the scene at the top-right and then loads it. It does nothing when the scene was
        /// never created, which happens when cclOpen was false at Init or Init has not run.
        /// </summary>
        public void LoadCclAd(int px_x, int px_y)
        {
            if (m_CclFloatScene == null)
            {
                return;
            }

            Log.i("bxn_load_ad");

            var x = Mathf.CeilToInt(px_x.Pixel2DP());
            var y = Mathf.CeilToInt(px_y.Pixel2DP());

            // The position is set before Load, so the scene is already placed when its OnLoaded
            // handler calls Show.
            m_CclFloatScene.SetPositionRelative(Position.TopRight, x, y);
            m_CclFloatScene.Load();
        }

        public void ShowCclAd()
        {
            if (!m_CclFloatSceneLoaded)
            {
                return;
            }

            Log.i("bxn_ccl_show_ad");
            m_CclFloatScene.Show();
        }

        /// <summary>
        /// Hide is only forwarded once the scene has loaded; before that, the call is dropped and
        /// is not queued.
        /// </summary>
        public void HideCclAd()
        {
            if (!m_CclFloatSceneLoaded)
            {
                return;
            }
            Log.i("bxn_ccl_hide_ad");
            m_CclFloatScene.Hide();
        }

        /// <summary>
        /// The orchard float is set up like the ccl float. In addition, its OnLoaded handler starts
        /// the interactive water activity, because that activity queries the loaded scene itself.
        /// </summary>
        private void InitOrchardFloatScene()
        {
            if (string.IsNullOrEmpty(orchardFloatSceneId))
            {
                return;
            }

            Log.i("bxn_init_orchard_floatscene");
            m_OrchardFloatScene = new FloatScene(orchardFloatSceneId);
            m_OrchardFloatScene.SetSize(80, 80);
            m_OrchardFloatScene.OnLoaded += (sender, args) =>
            {
                m_OrchardFloatSceneLoaded = true;
                Log.i("orchard FloatScene Loaded");
                ShowOrchardFloatAd();
                InitOrchardActivity();
            };
            m_OrchardFloatScene.OnShown += (sender, args) =>
            {
                Log.i("orchard FloatScene Shown");
            };
            m_OrchardFloatScene.OnClicked += (sender, args) =>
            {
                Log.i("orchard FloatScene Clicked");
            };
            m_OrchardFloatScene.OnClosed += (sender, args) =>
            {
                Log.i("orchard FloatScene Closed");
            };
            m_OrchardFloatScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("orchard FloatScene FailedToLoad" + args.RichOXError);
            };
        }

        /// <summary>
        /// Created only from InitOrchardActivity when the activity is live. It loads at once, and
        /// it reports itself shown as soon as it loads rather than through a separate Show call.
        /// </summary>
        private void InitOrchardNativeScene()
        {
            Log.i("init orchard native scene");
            m_OrchardNativeScene = new NativeScene(orchardNativeSceneId);
            m_OrchardNativeScene.OnLoaded += (sender, args) =>
            {
                m_OrchardNativeSceneLoaded = true;
                Log.i("orchard NativeScene Loaded, NativeInfo: " + m_OrchardNativeScene.GetNativeInfo());
                m_OrchardNativeScene.ReportShown();
            };
            m_OrchardNativeScene.OnShown += (sender, args) =>
            {
                Log.i("orchard NativeScene Shown");
            };
            m_OrchardNativeScene.OnClicked += (sender, args) =>
            {
                Log.i("orchard NativeScene Clicked");
            };
            m_OrchardNativeScene.OnClosed += (sender, args) =>
            {
                Log.i("orchard NativeScene Closed");
            };
            m_OrchardNativeScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("orchard NativeScene FailedToLoad" + args.RichOXError);
            };
            m_OrchardNativeScene.OnRenderSuccess += (sender, args) =>
            {
                Log.i("orchard NativeScene OnRenderSuccess");
            };
            m_OrchardNativeScene.OnFailedToRender += (sender, args) =>
            {
                Log.i("orchard NativeScene OnFailedToRender" + args.RichOXError);
            };
            m_OrchardNativeScene.OnUpdate += (sender, args) =>
            {
                Log.i("orchard NativeScene Update, NativeInfo: " + m_OrchardNativeScene.GetNativeInfo());
            };
            m_OrchardNativeScene.Load();
        }

        /// <summary>
        /// Same pixel-to-DP conversion and top-right anchoring as LoadCclAd; it does nothing unless
        /// orchardOpen was true at Init.
        /// </summary>
        public void LoadOrchardFloatAd(int px_x, int px_y)
        {
            if (m_OrchardFloatScene == null)
            {
                return;
            }

            Log.i("bxn_orchard_load_ad");

            var y = Mathf.CeilToInt(px_y.Pixel2DP());
            var x = Mathf.CeilToInt(px_x.Pixel2DP());

            m_OrchardFloatScene.SetPositionRelative(Position.TopRight, x, y);
            m_OrchardFloatScene.Load();
        }

        public void ShowOrchardFloatAd()
        {
            if (!m_OrchardFloatSceneLoaded)
            {
                return;
            }

            Log.i("bxn_orchard_show_ad");
            m_OrchardFloatScene.Show();
        }

        public void HideOrchardFloatAd()
        {
            if (!m_OrchardFloatSceneLoaded)
            {
                return;
            }
            Log.i("bxn_orchard_hide_ad");
            m_OrchardFloatScene.Hide();
        }

        /// <summary>
        /// True only while the activity is live and the H5 side has not yet reported the water task
        /// as done.
        /// </summary>
        public bool FruitOpen() { return m_FruitOpen && !m_WaterFinish; }
        /// <summary>
        /// Runs from the orchard float's load handler. It checks whether the activity is live and,
        /// if so, creates the native scene, registers listeners and asks for the current info and
        /// water-task status.
        /// </summary>
        private void InitOrchardActivity()
        {
            m_FruitOpen = m_OrchardFloatScene.IsInterActive(orchardName);
            // The finish flag is reset every time this runs, so a reload starts from an unfinished
            // water state.
            m_WaterFinish = false;
            Log.i("orchard_open:" + m_FruitOpen);
            if (!m_FruitOpen)
            {
                return;
            }
            // The native scene exists only for a live activity; otherwise OnClickOrchardTreeBtn
            // stays a no-op because its loaded flag never turns on.
            InitOrchardNativeScene();
            InterActiveListenerAdapter listenerAdapter = new InterActiveListenerAdapter();
            // Failed init callbacks are ignored, and a null info keeps the previous m_ActiveInfo;
            // only a fresh info triggers the water-changed event.
            listenerAdapter.AddInitListener((status, interActiveInfo) =>
            {
                if (!status)
                {
                    return;
                }
                Log.i("orchard_init:" + status);
                if (interActiveInfo != null)
                {
                    m_ActiveInfo = interActiveInfo;
                    TSingleton<EventSystem>.S.Send(EventID.OnWaterValueChange);
                }
            });
            // Server updates follow the same rule as init: they replace m_ActiveInfo only on
            // success with non-null info.
            listenerAdapter.AddUpdateServerListener((taskId, status, interActiveInfo) =>
            {
                if (!status)
                {
                    return;
                }
                Log.i("orchard_server:" + status + "-id-" + taskId);
                if (interActiveInfo != null)
                {
                    m_ActiveInfo = interActiveInfo;
                    TSingleton<EventSystem>.S.Send(EventID.OnWaterValueChange);
                }
            });
            // H5 updates carry no info object. A successful report for taskWaterId marks water
            // finished, and any successful report still sends the change event so listeners can
            // recheck FruitOpen.
            listenerAdapter.AddUpdateH5Listener((taskId, status, progress) =>
            {
                if (!status)
                {
                    return;
                }
                Log.i("orchard_h5:" + status + "-id-" + taskId);
                if (taskId == taskWaterId)
                {
                    m_WaterFinish = true;
                }
                TSingleton<EventSystem>.S.Send(EventID.OnWaterValueChange);
            });
            // The listener is registered before the two requests below, so their results have a
            // handler to arrive at.
            m_OrchardFloatScene.SetInterActiveListener(listenerAdapter);
            m_OrchardFloatScene.LoadInterActiveInfo();
            m_OrchardFloatScene.FetchInterActiveTaskStatus(taskWaterId);
        }

        public void OnClickOrchardTreeBtn()
        {
            if (m_OrchardNativeSceneLoaded == false)
            {
                return;
            }
            m_OrchardNativeScene.HandleClick();
        }

        /// <summary>
        /// With no info, this returns 0 current against GetAllWaterValue's default of 1. A
        /// current/max ratio then comes out as 0 rather than a division by zero.
        /// </summary>
        public float GetNowWaterValue()
        {
            if (m_ActiveInfo != null)
            {
                return m_ActiveInfo.GetCurrentNumber();
            }
            return 0;
        }

        public float GetAllWaterValue()
        {
            if (m_ActiveInfo != null)
            {
                return m_ActiveInfo.GetMaxNumber();
            }
            return 1;
        }

        //进行打卡任务
        public void SubmitActivityMission(int id)
        {
            // The null-conditional makes this a no-op when the orchard float was never created;
            // the result comes back through the server listener.
            Log.i("orchard mission submit");
            m_OrchardFloatScene?.SubmitInterActiveTask(id);
        }

        /// <summary>
        /// Finished means current is at least max; for example, 5 of 5 or 6 of 5 is finished. With
        /// no info yet it reports finished, so callers treat an unknown state as done.
        /// </summary>
        public bool DailyWaterFinish()
        {
            if (m_ActiveInfo != null)
            {
                var finish = m_ActiveInfo.GetCurrentNumber() >= m_ActiveInfo.GetMaxNumber();
                Log.i("orchard_finish:" + finish);
                return finish;
            }
            return true;
        }

        /// <summary>
        /// Asks again for the water-task status; the answer comes back through the H5 listener. The
        /// orchard float scene must exist, since there is no null check here.
        /// </summary>
        public void FetchH5State()
        {
            m_OrchardFloatScene.FetchInterActiveTaskStatus(taskWaterId);
        }

        /// <summary>
        /// True only when info has arrived and the SDK says the activity has not been triggered
        /// yet.
        /// </summary>
        public bool FirstGetWater()
        {
            return m_ActiveInfo != null && !m_ActiveInfo.HasTriggered();
        }

        /// <summary>
        /// The sign float is always created. Its OnLoaded handler shows it and sends
        /// OnSignSceneLoaded, so other code knows FetchActivityMissionStatus will now go through.
        /// </summary>
        private void InitSignFloatScene()
        {
            Log.i("sign float scene init");
            m_SignFloatScene = new FloatScene(floatSignSceneId);
            m_SignFloatScene.SetSize(80, 80);
            m_SignFloatScene.OnLoaded += (sender, args) =>
            {
                m_SignFloatSceneLoaded = true;
                Log.i("sign FloatScene Loaded");
                ShowSignFloat();
                TSingleton<EventSystem>.S.Send(EventID.OnSignSceneLoaded);
            };
            m_SignFloatScene.OnShown += (sender, args) =>
            {
                Log.i("sign FloatScene Shown");
            };
            m_SignFloatScene.OnClicked += (sender, args) =>
            {
                Log.i("sign FloatScene Clicked");
            };
            m_SignFloatScene.OnClosed += (sender, args) =>
            {
                Log.i("sign FloatScene Closed");
            };
            m_SignFloatScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("sign FloatScene FailedToLoad" + args.RichOXError);
            };
            // Mission callbacks for any task other than signTaskId are dropped; sign results are
            // handed to CreditSignMgr as they arrive.
            SignMissionListenerAdapter listener = new SignMissionListenerAdapter();
            listener.missionCallback += (taskId, missionInfo) =>
            {
                if (taskId != signTaskId)
                {
                    return;
                }
                TSingleton<CreditSignMgr>.S.SetSignState(missionInfo);

            };
            m_SignFloatScene.SetActivityMissionListener(listener);
        }

        private void InitSignDialogScene()
        {
            Log.i("sign dialog scene init");

            m_SignDialogScene = new DialogScene(signDialogSceneId);
            m_SignDialogScene.OnLoaded += (sender, args) =>
            {
                m_SignDialogSceneLoaded = true;
                Log.i("sign DialogScene Loaded");
            };
            m_SignDialogScene.OnShown += (sender, args) =>
            {
                Log.i("sign DialogScene Shown");
            };
            m_SignDialogScene.OnClicked += (sender, args) =>
            {
                Log.i("sign DialogScene Clicked");
            };
            m_SignDialogScene.OnClosed += (sender, args) =>
            {
                Log.i("sign DialogScene Closed");
            };
            m_SignDialogScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("sign DialogScene FailedToLoad" + args.RichOXError);
            };
            m_SignDialogScene.Load();
        }

        /// <summary>
        /// The native sign scene loads at once and reports itself shown on load, so OnClickSign can
        /// forward clicks as soon as it is ready.
        /// </summary>
        private void InitNativeSignScene()
        {
            m_SignNativeScene = new NativeScene(nativeSignSceneId);
            m_SignNativeScene.OnLoaded += (sender, args) =>
            {
                m_SignNativeSceneLoaded = true;
                Log.i("sign NativeScene Loaded, NativeInfo: " + m_SignNativeScene.GetNativeInfo());
                m_SignNativeScene.ReportShown();
            };
            m_SignNativeScene.OnShown += (sender, args) =>
            {
                Log.i("sign NativeScene Shown");
            };
            m_SignNativeScene.OnClicked += (sender, args) =>
            {
                Log.i("sign NativeScene Clicked");
            };
            m_SignNativeScene.OnClosed += (sender, args) =>
            {
                Log.i("sign NativeScene Closed");
            };
            m_SignNativeScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("sign NativeScene FailedToLoad" + args.RichOXError);
            };
            m_SignNativeScene.OnRenderSuccess += (sender, args) =>
            {
                Log.i("sign NativeScene OnRenderSuccess");
            };
            m_SignNativeScene.OnFailedToRender += (sender, args) =>
            {
                Log.i("sign NativeScene OnFailedToRender" + args.RichOXError);
            };
            m_SignNativeScene.OnUpdate += (sender, args) =>
            {
                Log.i("sign NativeScene Update, NativeInfo: " + m_SignNativeScene.GetNativeInfo());
            };
            m_SignNativeScene.Load();
        }

        /// <summary>
        /// Dropped until the sign float has loaded; the result arrives through the mission listener
        /// set in InitSignFloatScene, not as a return value.
        /// </summary>
        public void FetchActivityMissionStatus(int taskId, int count)
        {
            if (!m_SignFloatSceneLoaded)
            {
                return;
            }
            // 拉取打卡任务状态
            Log.i("sign fetch mission");
            m_SignFloatScene.FetchActivityMissionStatus(taskId, count);
        }

        public void OnClickSign()
        {
            Log.i("sign_click");
            if (m_SignNativeSceneLoaded)
            {
                m_SignNativeScene?.HandleClick();
            }
        }

        /// <summary>
        /// Same pixel-to-DP conversion and top-right anchoring as the other float loaders, applied
        /// to the sign float.
        /// </summary>
        public void LoadSignFloat(int x, int y)
        {
            if (m_SignFloatScene == null)
            {
                return;
            }

            Log.i("bxn_sign_load_ad");

            var x1 = Mathf.CeilToInt(x.Pixel2DP());
            var y1 = Mathf.CeilToInt(y.Pixel2DP());

            m_SignFloatScene.SetPositionRelative(Position.TopRight, x1, y1);
            m_SignFloatScene?.Load();
        }

        public void ShowSignFloat()
        {
            if (!m_SignFloatSceneLoaded)
            {
                return;
            }

            Log.i("sign float show");
            m_SignFloatScene?.Show();
        }

        public void HideSignFloat()
        {
            if (!m_SignFloatSceneLoaded)
            {
                return;
            }
            Log.i("sign float hide");
            m_SignFloatScene?.Hide();
        }

        public void ShowSignDialog()
        {
            if (!m_SignDialogSceneLoaded)
            {
                return;
            }
            Log.i("sign dialog show");
            m_SignDialogScene?.Show();
        }

        /// <summary>
        /// The progress-red float is set up like the ccl float: 80x80, loaded only through
        /// LoadProgressRedFloatScene, and shown from its own OnLoaded handler.
        /// </summary>
        private void InitProgressRedFloatScene()
        {
            if (string.IsNullOrEmpty(progressRedFloatSceneId))
            {
                return;
            }
            Log.i("bxn_init_pro_floatscene");
            m_ProgressRedFloatScene = new FloatScene(progressRedFloatSceneId);
            m_ProgressRedFloatScene.SetSize(80, 80);
            m_ProgressRedFloatScene.OnLoaded += (sender, args) =>
            {
                m_ProgressRedFloatSceneLoaded = true;
                Log.i("pro_FloatScene Loaded");
                ShowProgressRedFloatScene();
            };
            m_ProgressRedFloatScene.OnShown += (sender, args) =>
            {
                Log.i("pro_FloatScene Shown");
            };
            m_ProgressRedFloatScene.OnClicked += (sender, args) =>
            {
                Log.i("pro_FloatScene Clicked");
            };
            m_ProgressRedFloatScene.OnClosed += (sender, args) =>
            {
                Log.i("pro_FloatScene Closed");
            };
            m_ProgressRedFloatScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("pro_FloatScene FailedToLoad" + args.RichOXError);
            };
        }
        /// <summary>
        /// Loads at once so the dialog can be ready when CheckProgressRedDialogScene runs.
        /// </summary>
        private void InitProgressRedDialogScene()
        {
            if (string.IsNullOrEmpty(progressRedDialogSceneId))
            {
                return;
            }
            Log.i("init_pro_dialogscene");
            m_ProgressRedDialogScene = new DialogScene(progressRedDialogSceneId);
            m_ProgressRedDialogScene.OnLoaded += (sender, args) =>
            {
                m_ProgressRedDialogSceneLoaded = true;
                Log.i("pro DialogScene Loaded");
            };
            m_ProgressRedDialogScene.OnShown += (sender, args) =>
            {
                Log.i("pro DialogScene Shown");
            };
            m_ProgressRedDialogScene.OnClicked += (sender, args) =>
            {
                Log.i("pro DialogScene Clicked");
            };
            m_ProgressRedDialogScene.OnClosed += (sender, args) =>
            {
                Log.i("pro DialogScene Closed");
            };
            m_ProgressRedDialogScene.OnFailedToLoad += (sender, args) =>
            {
                Log.i("pro DialogScene FailedToLoad" + args.RichOXError);
            };
            m_ProgressRedDialogScene.Load();
        }

        /// <summary>
        /// Gated by cclOpen and the same shown-key as the ccl dialog, but with no coin threshold,
        /// so whichever dialog is shown first uses up the one-time slot.
        /// </summary>
        public void CheckProgressRedDialogScene()
        {
            if (!cclOpen)
            {
                return;
            }
            if (PlayerPrefs.GetInt("has_show_float_dialog_scene", -1) < 0)
            {
                ShowProgressRedDialogScene();
            }
        }
        /// <summary>
        /// As with the ccl dialog, an unloaded scene leaves the key unset so a later check can
        /// retry.
        /// </summary>
        private void ShowProgressRedDialogScene()
        {
            if (!m_ProgressRedDialogSceneLoaded)
            {
                return;
            }
            Log.i("show pro dialog scene");
            PlayerPrefs.SetInt("has_show_float_dialog_scene", 1);
            m_ProgressRedDialogScene.Show();
        }

        /// <summary>
        /// Does nothing if the scene id was empty at Init or Init has not run; otherwise it
        /// positions the scene in DP at the top-right and loads it.
        /// </summary>
        public void LoadProgressRedFloatScene(int px_x, int px_y)
        {
            if (m_ProgressRedFloatScene == null)
            {
                return;
            }
            Log.i("pro_load_ad");
            var x = Mathf.CeilToInt(px_x.Pixel2DP());
            var y = Mathf.CeilToInt(px_y.Pixel2DP());
            m_ProgressRedFloatScene.SetPositionRelative(Position.TopRight, x, y);
            m_ProgressRedFloatScene.Load();
        }

        public void ShowProgressRedFloatScene()
        {
            if (!m_ProgressRedFloatSceneLoaded)
            {
                return;
            }
            Log.i("bxn_pro_show_ad");
            m_ProgressRedFloatScene.Show();
        }

        public void HideProgressRedScene()
        {
            if (!m_ProgressRedFloatSceneLoaded)
            {
                return;
            }
            Log.i("bxn_pro_hide_ad");
            m_ProgressRedFloatScene.Hide();
        }
    }
}
