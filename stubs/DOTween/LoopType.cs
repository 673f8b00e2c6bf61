// Stand-in for DOTween (not available here): how a looping tween starts each new loop.
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart = 0,
        Yoyo = 1,
        Incremental = 2,
    }
}
