// Stand-in for libraries the game names only in using lines (DOTween, ThinkingAnalytics, a big-number
// library and two engine modules): empty namespaces, no types.
namespace DG.Tweening
{
}

namespace ThinkingAnalytics
{
}

namespace BigNumber
{
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.Rendering
{
}
