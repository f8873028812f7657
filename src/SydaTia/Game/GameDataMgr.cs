/*
 * Holds the cube mode's saved values and gives the rest of the game one access point to them. Each
 * change marks the data dirty, and tool count changes also broadcast the new total.
 */
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Cube-mode progress kept across runs: tool charges, best score, level and the board of an
    /// unfinished play.
    /// </summary>
    public class CubeModeData : DataClassHandler<CubeModeData>
    {
        public int changeCount;
        public int hammerCount;
        public int historyScore;
        /// <summary>
        /// A new player starts at level 1.
        /// </summary>
        public int level = 1;
        /// <summary>
        /// Null when no unfinished play is kept.
        /// </summary>
        public int[] lastPlayCells;
        public int lastPlayScore;

        public void OnChangeCountRefresh(int delta)
        {
            // Delta may be negative to spend a charge. The event carries the new total, not the
            // delta.
            changeCount += delta;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(EventID.OnChangeToolCountChange, changeCount);
        }

        public void OnHammerCountRefresh(int delta)
        {
            hammerCount += delta;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(EventID.OnHammerToolCountChange, hammerCount);
        }

        public void ClearLastPlayData()
        {
            lastPlayCells = null;
            lastPlayScore = 0;
            SetDataDirty();
        }
    }

    public class GameDataMgr : TSingleton<GameDataMgr>
    {
        public CubeModeData GetCubeModeData()
        {
            return CubeModeData.data;
        }
    }
}
