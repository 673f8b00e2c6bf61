// Stand-in for Unity's UnityEngine.UI (engine not available here): the namespace exists so `using UnityEngine.UI;` compiles; no UGUI type is used.
namespace UnityEngine.UI
{
    internal static class UINamespace { }
}
