// Stand-in for ModTool's ModTool.Interface: a mod's scripts derive from ModBehaviour, which the game
// runs as a MonoBehaviour.
using UnityEngine;

namespace ModTool.Interface
{
    public class ModBehaviour : MonoBehaviour
    {
    }
}
