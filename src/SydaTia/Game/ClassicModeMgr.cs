/*
 * Builds the classic mode's grid as a shuffled set of items, three of each kind, in rows of four,
 * and clears them three of one kind at a time. The level is complete once the grid is empty.
 * ClassicGrid owns the item objects and is reached through ClassicModeMgr.Grid.
 * ClassicModeGamePanel starts the auto-play hint when it opens and stops it when it closes. It
 * also moves an on-screen hand from its current spot to a world position and calls back when the
 * hand arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// The classic match mode: a grid of items of a few kinds, cleared three of a kind at a time.
    /// </summary>
    public class ClassicModeMgr : TMonoSingleton<ClassicModeMgr>
    {
        [SerializeField]
        private int m_TypeCount = 4;

        [SerializeField]
        private float m_CellSize = 120f;

        private ClassicGrid m_Grid = new ClassicGrid();

        public ClassicGrid Grid
        {
            get { return m_Grid; }
        }

        public bool IsLevelComplete
        {
            // True once every built item has been cleared, and also before the first Restart.
            get { return m_Grid.count == 0; }
        }

        public void Restart()
        {
            // Each restart destroys the previous items and builds a fresh shuffle.
            m_Grid.Build(transform, m_TypeCount, m_CellSize);
        }
    }

    public class ClassicGrid
    {
        public const int MatchCount = 3;
        private const int k_Columns = 4;

        private List<ClassicGridItem> m_Items = new List<ClassicGridItem>();

        public int count
        {
            get { return m_Items.Count; }
        }

        /// <summary>
        /// MatchCount items of each of typeCount kinds, shuffled over rows of k_Columns cells.
        /// </summary>
        public void Build(Transform parent, int typeCount, float cellSize)
        {
            foreach (ClassicGridItem item in m_Items)
            {
                // Destroy takes effect at the end of the frame, but the list is emptied right away
                // so count drops to zero at once.
                UnityEngine.Object.Destroy(item.gameObject);
            }
            m_Items.Clear();
            List<int> types = new List<int>();
            for (int i = 0; i < typeCount * MatchCount; ++i)
            {
                // Each kind is inserted at a random position among the count+1 gaps, which gives a
                // uniformly shuffled list. With typeCount 4 the list holds 12 entries, three each
                // of 0 to 3.
                types.Insert(UnityEngine.Random.Range(0, types.Count + 1), i % typeCount);
            }
            for (int i = 0; i < types.Count; ++i)
            {
                GameObject obj = new GameObject("ClassicGridItem" + i);
                obj.transform.SetParent(parent);
                // Item i goes to column i % 4 and row i / 4 above the parent. With cellSize 120,
                // item 5 lands 120 right and 120 up from the parent.
                obj.transform.position = parent.position + new Vector3(i % k_Columns * cellSize, i / k_Columns * cellSize, 0);
                ClassicGridItem item = obj.AddComponent<ClassicGridItem>();
                item.type = types[i];
                m_Items.Add(item);
            }
        }

        /// <summary>
        /// MatchCount items of one kind still on the grid, or null when there are none.
        /// </summary>
        public List<ClassicGridItem> FindMatchItems()
        {
            // Kinds are checked in list order, so the first item whose kind has at least three on
            // the grid decides the result. The first three items of that kind, in list order, are
            // returned; an empty grid gives null.
            foreach (ClassicGridItem item in m_Items)
            {
                List<ClassicGridItem> match = m_Items.FindAll(p => p.type == item.type);
                if (match.Count >= MatchCount)
                {
                    return match.GetRange(0, MatchCount);
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the item with MatchCount - 1 others of its kind (an item FindMatchItems gave).
        /// </summary>
        public void AutoClearItem(ClassicGridItem item)
        {
            // Needs at least two other items of the same kind, or GetRange throws. The given item
            // and the first two others are removed, which keeps each kind's count a multiple of
            // three.
            List<ClassicGridItem> match = m_Items.FindAll(p => p.type == item.type && p != item).GetRange(0, MatchCount - 1);
            match.Add(item);
            foreach (ClassicGridItem cleared in match)
            {
                m_Items.Remove(cleared);
                UnityEngine.Object.Destroy(cleared.gameObject);
            }
        }
    }

    public class ClassicGridItem : MonoBehaviour
    {
        public int type;
    }

    /// <summary>
    /// The classic mode's screen: runs the auto-play hint while open and moves its hand to the
    /// items the hint picks.
    /// </summary>
    public class ClassicModeGamePanel : AbstractPanel
    {
        /// <summary>
        /// Seconds the hand takes to reach its target.
        /// </summary>
        private const float k_HandMoveTime = 0.5f;

        [SerializeField]
        private RectTransform m_AutoHand;

        private RectTransform m_Rect;
        private Camera m_UICamera;
        private Coroutine m_HandMove;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_Rect = GetComponent<RectTransform>();
            // Needs a UIRoot in the scene. Its camera turns screen points into this panel's local
            // space.
            m_UICamera = GameObject.FindObjectOfType<UIRoot>().uiCamera;
            m_AutoHand.gameObject.SetActive(false);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The hint runs only while this panel is open; OnClose stops it.
            TSingleton<AutoClearMgr>.S.AutoOpen();
        }

        protected override void OnClose()
        {
            base.OnClose();
            TSingleton<AutoClearMgr>.S.AutoClose();
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            TSingleton<GameWorldMgr>.S.OnEnterHome();
            // Going home uses up the key, so it is not passed on.
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }

        /// <summary>
        /// Shows the hand, moves it over the world position, then runs onArrive.
        /// </summary>
        public void SetAutoHandPos(Vector3 worldPos, Action onArrive)
        {
            // Any move in progress is stopped first, so its onArrive never runs and only the
            // newest target is reached.
            HideAutoHand();
            m_AutoHand.gameObject.SetActive(true);
            // The world point goes to the screen through the main camera, then into this panel's
            // local space through the UI camera. The hand's anchored position is set in that
            // space.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            Vector2 target;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rect, screenPos, m_UICamera, out target);
            m_HandMove = StartCoroutine(MoveHand(target, onArrive));
        }

        public void HideAutoHand()
        {
            if (m_HandMove != null)
            {
                StopCoroutine(m_HandMove);
                m_HandMove = null;
            }
            m_AutoHand.gameObject.SetActive(false);
        }

        private IEnumerator MoveHand(Vector2 target, Action onArrive)
        {
            Vector2 start = m_AutoHand.anchoredPosition;
            for (float t = 0; t < k_HandMoveTime; t += Time.deltaTime)
            {
                // Linear interpolation: at t = 0.25 of 0.5 seconds the hand is halfway there.
                m_AutoHand.anchoredPosition = start + (target - start) * (t / k_HandMoveTime);
                yield return null;
            }
            // The loop ends before t reaches 0.5, so the exact target is set at the end.
            m_AutoHand.anchoredPosition = target;
            // Cleared before onArrive, so a new move started from onArrive does not stop this
            // finishing coroutine.
            m_HandMove = null;
            onArrive();
        }
    }
}
