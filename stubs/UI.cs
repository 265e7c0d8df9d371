// Stand-in for Unity's UI (UnityEngine.UI): a text and an image that only keep what they show. Not Unity's code.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        /// <summary>
        /// Not clamped here, unlike Unity's Image, which clamps fillAmount to 0..1.
        /// </summary>
        public float fillAmount;
        public Color color;
    }
}
