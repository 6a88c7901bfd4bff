// Stand-in for Unity (not Unity's code): the UI components, as plain data holders. There is no
// layout engine and no drawing.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth = -1;
        public float minHeight = -1;
    }
}
