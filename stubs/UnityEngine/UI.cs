// Stand-in for Unity's UI (UnityEngine.UI): graphics that hold their colour, text and faded alpha.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        internal float fadedAlpha = 1;
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => fadedAlpha = alpha;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }
}
