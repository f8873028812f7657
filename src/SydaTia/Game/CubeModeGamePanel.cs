/*
 * Runs the in-game display for cube mode. It shows score, best score, level, money and tool
 * counts, opens the pause and property info panels, and spends a change charge to refresh the
 * cubes. Each open redraws every readout and registers for game events, and HandleEvent routes
 * each event to the matching refresh. Score events that carry a world position also spawn a pooled
 * floating score item, which is placed over the scoring cube and then sent toward the score text.
 */
using Ixberex;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CubeModeGamePanel : AbstractPanel
    {
        [SerializeField]
        private Button m_PauseBtn;

        [SerializeField]
        private Button m_ClaimBtn;

        [SerializeField]
        private Text m_HistoryScoreText;

        [SerializeField]
        private Text m_ScoreText;

        [SerializeField]
        private Text m_LevelText;

        [SerializeField]
        private Text m_MoneyText;

        [SerializeField]
        private Button m_ChangeBtn;

        [SerializeField]
        private Text m_HammerCountText;

        [SerializeField]
        private Text m_ChangeText;

        [SerializeField]
        private CanvasGroup m_ToolTipsGroup;

        [SerializeField]
        private GameObject m_ScoreItemPrefab;

        /// <summary>
        /// The panel's own rect, used both as the parent of spawned score items and as the space
        /// their positions are converted into.
        /// </summary>
        private RectTransform m_Rect;

        private Vector3 m_ScoreTextPos;

        /// <summary>
        /// Camera of the UI root, passed to the screen-to-local conversion so that screen points
        /// map into this panel's space.
        /// </summary>
        private Camera m_UICamera;
        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_Rect = GetComponent<RectTransform>();
            m_ScoreTextPos = m_ScoreText.GetComponent<RectTransform>().position;
            m_UICamera = GameObject.FindObjectOfType<UIRoot>().uiCamera;

            // Registers the pool under the prefab's name, which SpawnScoreItem later uses as the
            // key to allocate from.
            GameObjectPoolMgr.S.AddPool(m_ScoreItemPrefab.name, m_ScoreItemPrefab, 30, 20);

            this.m_PauseBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySound("default_Btn");
                UIMgr.S.OpenPanel(UIID.CubeModePausePanel);
            });

            this.m_ClaimBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySound("default_Btn");
                UIMgr.S.OpenPanel(UIID.CubeModePropertyInfoPanel);
            });

            this.m_ChangeBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySound("default_Btn");
                // One change charge is spent per click. With a count of 2 it drops to 1 and the
                // cubes are refreshed. At 0 nothing is spent, and the tips panel opens with
                // argument 1 instead.
                if (GameDataMgr.S.GetCubeModeData().changeCount > 0)
                {
                    GameDataMgr.S.GetCubeModeData().OnChangeCountRefresh(-1);
                    CubeGameProgressMgr.S.RefreshCubeItem();
                }
                else
                {
                    UIMgr.S.OpenPanel(UIID.CubeModeTipsPanel, 1);
                }
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_ScoreText.text = "0";
            RefreshScoreText();
            RefreshToolsText();
            RefreshMoneyText();
            RefreshLevelText();
            RegisterEvent<EventID>(EventID.OnAddCubeModeScore, HandleEvent);
            RegisterEvent<EventID>(EventID.OnShowToolTips, HandleEvent);
            RegisterEvent<EventID>(EventID.OnHammerToolCountChange, HandleEvent);
            RegisterEvent<EventID>(EventID.OnChangeToolCountChange, HandleEvent);
            RegisterEvent<EventID>(EventID.OnAddLevel, HandleEvent);
            RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, HandleEvent);
            this.m_HistoryScoreText.text = "历史最高：" + GameDataMgr.S.GetCubeModeData().historyScore;
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void HandleEvent(int id, params object[] param)
        {
            // The credit update comes from a separate enum, so it is handled and returned before
            // the id is cast to EventID for the switch.
            if (id == (int)CreditEventID.OnCreditPtUpdate)
            {
                RefreshMoneyText();
                return;
            }

            switch ((EventID)id)
            {
                case EventID.OnAddCubeModeScore:
                    RefreshScoreText();

                    // Events raised without arguments only refresh the text. With arguments,
                    // param[0] must be the cube's world position and param[1] its score.
                    if (param.Length != 0)
                    {
                        Vector3 itemPos = (Vector3)param[0];
                        int score = (int)param[1];
                        StartCoroutine(SpawnScoreItem(itemPos,score));
                    }
                    break;
                case EventID.OnShowToolTips:
                    // Expects a bool as the first argument. True shows the tooltip group fully and
                    // false makes it invisible; only its transparency changes.
                    bool show = (bool)param[0];
                    this.m_ToolTipsGroup.alpha = show ? 1 : 0;
                    break;
                case EventID.OnHammerToolCountChange:
                    RefreshToolsText();
                    break;
                case EventID.OnChangeToolCountChange:
                    RefreshToolsText();
                    break;
                case EventID.OnAddLevel:
                    RefreshLevelText();
                    break;
                default:
                    return;
            }
        }

        IEnumerator SpawnScoreItem(Vector3 pos, int score)
        {
            // Waits one frame, then converts the world point through the main camera to screen
            // space, and from there into this panel's local space.
            yield return null;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
            RectTransform item = GameObjectPoolMgr.S.Allocate(m_ScoreItemPrefab.name).GetComponent<RectTransform>();
            item.SetParent(m_Rect);
            // If the conversion fails, the item keeps whatever anchored position it already had.
            if(RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rect,screenPos,m_UICamera, out Vector2 localPoint))
            {
                item.anchoredPosition = localPoint;
            }
            ScoreItem si = item.GetComponent<ScoreItem>();
            si.SetScoreValue(score);
            // After a 0.2 second pause, the item is moved toward the score text's world position.
            yield return new WaitForSeconds(0.2f);
            si.Move(this.m_ScoreText.transform.position);
        }

        public void RefreshScoreText()
        {
            this.m_ScoreText.text = CubeGameProgressMgr.S.Score.ToString();
            this.m_HistoryScoreText.text = "历史最高：" + GameDataMgr.S.GetCubeModeData().historyScore;
        }

        public void RefreshToolsText()
        {
            this.m_ChangeText.text = "x" + GameDataMgr.S.GetCubeModeData().changeCount;
            this.m_HammerCountText.text = "x" + GameDataMgr.S.GetCubeModeData().hammerCount;
        }

        void RefreshMoneyText()
        {
            // Credit points are stored as a string in hundredths. A strPt of "1234" parses to 1234
            // and shows as 12.34 followed by 元.
            m_MoneyText.text = (float.Parse(CreditLocalData.data.strPt) / 100).ToString() + "元";
        }
        void RefreshLevelText()
        {
            this.m_LevelText.text = "lv:" + GameDataMgr.S.GetCubeModeData().level;
        }
    }
}
