// Stand-in: namespaces of SDKs (tweening, analytics, big numbers) and engine modules that the game's files
// name only in `using` lines. Nothing from them is used, so they are declared empty.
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
