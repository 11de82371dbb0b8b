// Stands in for the Unity engine: uGUI types as plain state.
using UnityEngine;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
    public class Canvas : Behaviour { public int sortingOrder { get; set; } }
    // The code also uses this name for a clipping panel (ClipRegion, ConstrainTargetToBounds).
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public Vector4 ClipRegion { get; set; }
        public bool ConstrainTargetToBounds(Transform target, bool immediate) => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? (go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>());
        /// <summary>
        /// Sets the color's alpha at once, ignoring duration and ignoreTimeScale; Unity fades the
        /// CanvasRenderer's alpha over the duration and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }
    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public float preferredWidth => text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * (1 + text.Split('\n').Length - 1) * 1.2f;
    }
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }
}
