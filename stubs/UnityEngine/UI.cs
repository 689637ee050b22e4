// Stand-in for Unity's UnityEngine.UI, with the members the mod calls.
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
