// Stand-in for DOTween (DG.Tweening, library not rebuilt): src/ only imports the namespace and calls nothing in it,
// so one empty marker type makes the namespace exist.

namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
