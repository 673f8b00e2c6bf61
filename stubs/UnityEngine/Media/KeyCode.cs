// Stand-in for Unity's UnityEngine (engine not available here): KeyCode with Unity's numbers for the common keys.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Minus = 45,
        Equals = 61
    }
}
