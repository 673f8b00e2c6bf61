// Stand-in for DOTween (not available here): Fast takes the shortest way to the end angles,
// FastBeyond360 turns through the literal difference (so 0 -> 360 is a full turn).
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast = 0,
        FastBeyond360 = 1,
    }
}
