using System.Collections;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// The cube-mode board: Size x Size cells in world space from this object's position, row 0 at
    /// the bottom, with the level's score and the three cube items on offer.
    /// </summary>
    public class CubeGameProgressMgr : TMonoSingleton<CubeGameProgressMgr>
    {
        public const int Size = 8;
        private const int k_CubeScore = 10;
        private const int k_ItemCount = 3;

        // Shapes of the offered items as (row, col) offset pairs.
        private static readonly int[][] s_Shapes =
        {
            new[] {0, 0},
            new[] {0, 0, 0, 1},
            new[] {0, 0, 1, 0},
            new[] {0, 0, 0, 1, 0, 2},
            new[] {0, 0, 1, 0, 2, 0},
            new[] {0, 0, 0, 1, 1, 0, 1, 1},
            new[] {0, 0, 1, 0, 1, 1},
        };

        [SerializeField]
        private float m_CellSize = 120f;

        private int[] m_Cells = new int[Size * Size];
        private int[] m_CubeItems = new int[k_ItemCount];
        private int m_Score;
        private bool m_Playing;

        public int Score
        {
            get { return m_Score; }
        }

        /// <summary>
        /// Shape index of each item on offer.
        /// </summary>
        public int[] CubeItems
        {
            get { return m_CubeItems; }
        }

        /// <summary>
        /// Set once the tool panel has shown; a stuck board offers it only once per play.
        /// </summary>
        public bool ShowedToolsPanel { get; set; }

        /// <summary>
        /// Resumes the kept play if there is one, else starts the current level afresh.
        /// </summary>
        public void ReStartPlay()
        {
            CubeModeData data = GameDataMgr.S.GetCubeModeData();
            int[] cells = data.lastPlayCells ?? NewBoard(data.level);
            int score = data.lastPlayScore;
            data.ClearLastPlayData();
            StartPlay(cells, score);
        }

        public void StartNextLevel()
        {
            CubeModeData data = GameDataMgr.S.GetCubeModeData();
            data.level++;
            data.SetDataDirty();
            StartPlay(NewBoard(data.level), 0);
            EventSystem.S.Send(EventID.OnAddLevel);
        }

        /// <summary>
        /// Keeps an unfinished play for the next ReStartPlay.
        /// </summary>
        public void SaveLastPlay()
        {
            if (!m_Playing)
            {
                return;
            }
            m_Playing = false;
            CubeModeData data = GameDataMgr.S.GetCubeModeData();
            data.lastPlayCells = (int[])m_Cells.Clone();
            data.lastPlayScore = m_Score;
            data.SetDataDirty();
        }

        /// <summary>
        /// Empties the lower half of the board so the play can go on.
        /// </summary>
        public void Revive()
        {
            for (int i = 0; i < Size * Size / 2; ++i)
            {
                m_Cells[i] = 0;
            }
            m_Playing = true;
            ShowedToolsPanel = false;
            RefreshGameState();
        }

        /// <summary>
        /// The change tool: three new items, each of another shape than the one it replaces.
        /// </summary>
        public void RefreshCubeItem()
        {
            for (int i = 0; i < k_ItemCount; ++i)
            {
                m_CubeItems[i] = (m_CubeItems[i] + Random.Range(1, s_Shapes.Length)) % s_Shapes.Length;
            }
            RefreshGameState();
        }

        /// <summary>
        /// Board cleared: finish panel. No item fits: the play goes on while changes are left, offers
        /// the change tool once, then the revive panel.
        /// </summary>
        public void RefreshGameState()
        {
            if (!m_Playing)
            {
                return;
            }
            if (System.Array.TrueForAll(m_Cells, cell => cell == 0))
            {
                m_Playing = false;
                UIMgr.S.OpenPanel(UIID.CubeModeGameFinishPanel);
                return;
            }
            if (CanPlaceAnyItem() || GameDataMgr.S.GetCubeModeData().changeCount > 0)
            {
                return;
            }
            if (!ShowedToolsPanel)
            {
                UIMgr.S.OpenPanel(UIID.CubeModeToolPanel, 1);
                return;
            }
            m_Playing = false;
            UIMgr.S.OpenPanel(UIID.CubeModeRevivePanel);
        }

        public bool CheckGridFilledByPosition(Vector3 worldPos, out int row, out int col)
        {
            Vector3 local = worldPos - transform.position;
            col = Mathf.RoundToInt(local.x / m_CellSize);
            row = Mathf.RoundToInt(local.y / m_CellSize);
            return IsFilled(row, col);
        }

        public Vector3 GetCellPosition(int row, int col)
        {
            return transform.position + new Vector3(col * m_CellSize, row * m_CellSize, 0);
        }

        /// <summary>
        /// Smashes the 3x3 cubes around the cell.
        /// </summary>
        public void OnUsingHammer(int row, int col)
        {
            Smash(row, col);
        }

        /// <summary>
        /// The bomb at board cell bombIndex (row * Size + col) blows up the 3x3 cubes around it.
        /// </summary>
        public void OnUsingBombAtCube(int bombIndex)
        {
            Smash(bombIndex / Size, bombIndex % Size);
        }

        private void Smash(int row, int col)
        {
            int count = 0;
            for (int r = row - 1; r <= row + 1; ++r)
            {
                for (int c = col - 1; c <= col + 1; ++c)
                {
                    if (IsFilled(r, c))
                    {
                        m_Cells[r * Size + c] = 0;
                        count++;
                    }
                }
            }
            if (count > 0)
            {
                AddScore(GetCellPosition(row, col), count * k_CubeScore);
            }
            RefreshGameState();
        }

        private void AddScore(Vector3 worldPos, int score)
        {
            m_Score += score;
            CubeModeData data = GameDataMgr.S.GetCubeModeData();
            if (m_Score > data.historyScore)
            {
                data.historyScore = m_Score;
                data.SetDataDirty();
            }
            EventSystem.S.Send(EventID.OnAddCubeModeScore, worldPos, score);
        }

        private void StartPlay(int[] cells, int score)
        {
            m_Cells = cells;
            m_Score = score;
            m_Playing = true;
            ShowedToolsPanel = false;
            for (int i = 0; i < k_ItemCount; ++i)
            {
                m_CubeItems[i] = Random.Range(0, s_Shapes.Length);
            }
            EventSystem.S.Send(EventID.OnAddCubeModeScore);
        }

        /// <summary>
        /// A level starts with its lowest rows three-quarters full: two rows, one more per level up
        /// to four.
        /// </summary>
        private static int[] NewBoard(int level)
        {
            int[] cells = new int[Size * Size];
            for (int r = 0; r < Mathf.Min(level + 1, 4); ++r)
            {
                for (int c = 0; c < Size; ++c)
                {
                    cells[r * Size + c] = (r + c + level) % 4 == 0 ? 0 : 1;
                }
            }
            return cells;
        }

        private bool IsFilled(int row, int col)
        {
            return row >= 0 && row < Size && col >= 0 && col < Size && m_Cells[row * Size + col] != 0;
        }

        private bool CanPlaceAnyItem()
        {
            foreach (int item in m_CubeItems)
            {
                int[] shape = s_Shapes[item];
                for (int cell = 0; cell < Size * Size; ++cell)
                {
                    bool fits = true;
                    for (int i = 0; i < shape.Length && fits; i += 2)
                    {
                        int r = cell / Size + shape[i];
                        int c = cell % Size + shape[i + 1];
                        fits = r < Size && c < Size && !IsFilled(r, c);
                    }
                    if (fits)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The pooled "+score" popup: shows the points, flies to the score text, then goes back to the
    /// pool by deactivating.
    /// </summary>
    public class ScoreItem : MonoBehaviour
    {
        private const float k_MoveTime = 0.5f;

        [SerializeField]
        private Text m_ScoreText;

        public void SetScoreValue(int score)
        {
            m_ScoreText.text = "+" + score;
        }

        public void Move(Vector3 targetWorldPos)
        {
            StartCoroutine(DoMove(targetWorldPos));
        }

        private IEnumerator DoMove(Vector3 target)
        {
            Vector3 start = transform.position;
            for (float t = 0; t < k_MoveTime; t += Time.deltaTime)
            {
                transform.position = start + (target - start) * (t / k_MoveTime);
                yield return null;
            }
            transform.position = target;
            gameObject.SetActive(false);
        }
    }
}
