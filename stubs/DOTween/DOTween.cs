// Stand-in for DOTween (DG.Tweening): the scripts only import the namespace, so it holds no tweens.
namespace DG.Tweening {
}
