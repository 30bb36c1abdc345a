// Stands in for Unity's engine (see README.md): the UI and image-effect components that the game
// touches, and the namespaces it names.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class CanvasScaler : Behaviour { }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// An image effect: only whether it is enabled matters here.
    /// </summary>
    public class ColorCorrectionCurves : UnityEngine.Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    // Only so that the namespace exists.
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    // Only so that the namespace exists.
    public class EventSystem : Behaviour { }
}
