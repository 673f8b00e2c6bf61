// Stand-in for DOTween (not available here): the options of a path tween (local or world, look-ahead).
namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        internal bool isLocal;
        internal bool hasLookAt;
        internal float lookAhead;
    }
}
