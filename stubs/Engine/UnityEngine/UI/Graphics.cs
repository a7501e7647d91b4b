// Stand-in for the engine's UI graphics: Graphic, MaskableGraphic, Image, RawImage, Text, the mesh
// builder VertexHelper (UnityEngine.UI) and TextGenerator with its settings (UnityEngine). Nothing is
// drawn (VertexHelper drops the mesh it is given); the values are kept and the text layout is measured
// on a simple glyph-width model.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear()
        {
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv)
        {
        }

        public void AddTriangle(int a, int b, int c)
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_defaultMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        public static Material defaultGraphicMaterial => s_defaultMaterial ??= new Material(Shader.Find("UI/Default"));

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }
        public virtual Material materialForRendering => material;
        public RectTransform rectTransform => transform as RectTransform;
        protected bool useLegacyMeshGeneration { get; set; } = true;

        // Fills the mesh with the rect as one quad in the graphic's color.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        private Sprite m_OverrideSprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set => m_OverrideSprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { fontSize = fontSize, lineSpacing = lineSpacing, generationExtents = extents };
        }
    }
}

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public Vector2 generationExtents;
    }

    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }

        // Lays the text out in lines that wrap at the extents' width; a wide (CJK) glyph is fontSize
        // wide, any other half of it; counts the characters on the lines that fit the extents' height.
        public bool Populate(string str, TextGenerationSettings settings)
        {
            float size = settings.fontSize > 0 ? settings.fontSize : 14;
            float lineHeight = size * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f);
            int maxLines = (int)(settings.generationExtents.y / lineHeight);
            float width = settings.generationExtents.x;
            int lines = str.Length > 0 ? 1 : 0, visible = 0;
            float x = 0;
            foreach (char ch in str)
            {
                if (ch == '\n')
                {
                    lines++;
                    x = 0;
                    if (lines > maxLines) break;
                    visible++;
                    continue;
                }
                float w = ch >= 0x2E80 ? size : size * 0.5f;
                if (x > 0 && x + w > width)
                {
                    lines++;
                    x = 0;
                }
                if (lines > maxLines) break;
                x += w;
                visible++;
            }
            characterCountVisible = visible;
            return true;
        }
    }
}
