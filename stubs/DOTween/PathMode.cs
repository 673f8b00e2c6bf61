// Stand-in for DOTween (not available here): the path mode, which decides how SetLookAt orients the transform.
namespace DG.Tweening
{
    public enum PathMode
    {
        Full3D = 1,
        TopDown2D = 2,
    }
}
