// Stand-in for DOTween (not available here): the ease types the game uses (DOTween's numbering).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        InOutSine = 4,
        InQuad = 5,
        OutQuad = 6,
        OutCubic = 9,
        InOutCubic = 10,
        InCirc = 20,
        OutCirc = 21,
        InElastic = 23,
        OutElastic = 24,
    }
}
