// Stand-in for Unity's UnityEngine.UI and UnityEngine.SceneManagement, with the members the mod calls.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    // The mod names this namespace and calls nothing in it.
    public static class SceneManager
    {
    }
}
