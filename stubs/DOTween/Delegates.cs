// Stand-in for DOTween (not available here): the callback, getter and setter delegates the game binds through lambdas.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
