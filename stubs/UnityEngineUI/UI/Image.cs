// Stand-in for UnityEngine.UI Image / RawImage / Text: components that hold what they would show.
namespace UnityEngine.UI
{
    /// <summary>
    /// These setters only store the value, while Unity's also mark the graphic dirty for redrawing.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        private float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }
    }
}
