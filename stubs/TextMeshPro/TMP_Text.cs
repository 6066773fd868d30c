// Stand-in for TextMesh Pro (TMPro): text components that hold their text and settings and lay the text out
// as plain per-character quads (one unit apart) so its character, vertex and colour data can be read and
// changed; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Top,
        TopFlush,
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = string.Empty;
        // Layout and mesh belong to this component: a copy (Instantiate) lays its text out anew.
        [NonSerialized]
        private TMP_TextInfo _textInfo;
        [NonSerialized]
        private Mesh _mesh;

        public virtual string text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                havePropertiesChanged = true;
            }
        }

        public override Color color
        {
            get { return base.color; }
            set
            {
                base.color = value;
                havePropertiesChanged = true;
            }
        }

        public TextAlignmentOptions alignment { get; set; }

        public float characterSpacing { get; set; }

        public float wordSpacing { get; set; }

        public float wordWrappingRatios { get; set; }

        /// <summary>True when the text or its look changed since the last layout; the layout is then redone when next read.</summary>
        public bool havePropertiesChanged { get; set; }

        /// <summary>The laid-out text: rebuilt from the current text when it changed since the last layout.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (_textInfo == null || havePropertiesChanged)
                {
                    ForceMeshUpdate();
                }
                return _textInfo;
            }
        }

        public void SetText(string text)
        {
            this.text = text;
        }

        public override void SetAllDirty()
        {
            havePropertiesChanged = true;
        }

        /// <summary>
        /// Lays the text out now: rich-text tags are left out of the characters (link tags are recorded),
        /// each visible character gets a quad of four vertices in the colour of the text, white space gets none.
        /// </summary>
        public void ForceMeshUpdate()
        {
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            string shown = StripTags(_text, links);
            int count = shown.Length;

            if (_textInfo == null)
            {
                _textInfo = new TMP_TextInfo();
            }
            if (_mesh == null)
            {
                _mesh = new Mesh();
            }

            TMP_CharacterInfo[] characters = new TMP_CharacterInfo[count];
            Vector3[] vertices = new Vector3[count * 4];
            Color32[] colors = new Color32[count * 4];
            Color32 vertexColor = ToColor32(color);
            int visible = 0;
            for (int i = 0; i < count; i++)
            {
                bool isVisible = !char.IsWhiteSpace(shown[i]);
                characters[i].isVisible = isVisible;
                characters[i].vertexIndex = visible * 4;
                characters[i].materialReferenceIndex = 0;
                if (!isVisible)
                {
                    continue;
                }
                int v = visible * 4;
                vertices[v + 0] = new Vector3(i, 0f, 0f);
                vertices[v + 1] = new Vector3(i, 1f, 0f);
                vertices[v + 2] = new Vector3(i + 1, 1f, 0f);
                vertices[v + 3] = new Vector3(i + 1, 0f, 0f);
                for (int k = 0; k < 4; k++)
                {
                    colors[v + k] = vertexColor;
                }
                visible++;
            }

            TMP_MeshInfo meshInfo = new TMP_MeshInfo();
            meshInfo.mesh = _mesh;
            meshInfo.vertices = vertices;
            meshInfo.colors32 = colors;

            _textInfo.characterCount = count;
            _textInfo.characterInfo = characters;
            _textInfo.meshInfo = new TMP_MeshInfo[] { meshInfo };
            _textInfo.linkInfo = links.ToArray();
            havePropertiesChanged = false;
        }

        /// <summary>Pushes changed vertex data to the mesh; with no renderer the arrays in textInfo are all there is.</summary>
        public void UpdateVertexData()
        {
        }

        private static Color32 ToColor32(Color c)
        {
            Color32 c32 = new Color32();
            c32.r = ToByte(c.r);
            c32.g = ToByte(c.g);
            c32.b = ToByte(c.b);
            c32.a = ToByte(c.a);
            return c32;
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round((f < 0f ? 0f : (f > 1f ? 1f : f)) * 255f);
        }

        // Drops every <...> tag from the text and records <link="id">...</link> spans.
        private static string StripTags(string source, List<TMP_LinkInfo> links)
        {
            StringBuilder shown = new StringBuilder(source.Length);
            int i = 0;
            string openLinkId = null;
            while (i < source.Length)
            {
                int close = source[i] == '<' ? source.IndexOf('>', i + 1) : -1;
                if (close < 0)
                {
                    shown.Append(source[i]);
                    i++;
                    continue;
                }
                string tag = source.Substring(i + 1, close - i - 1);
                if (tag.StartsWith("link=") || tag.StartsWith("link ="))
                {
                    openLinkId = tag.Substring(tag.IndexOf('=') + 1).Trim().Trim('"', '\'');
                }
                else if (tag == "/link" && openLinkId != null)
                {
                    links.Add(new TMP_LinkInfo(openLinkId));
                    openLinkId = null;
                }
                i = close + 1;
            }
            return shown.ToString();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int vertexIndex;
        public int materialReferenceIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    public struct TMP_LinkInfo
    {
        private readonly string _linkId;

        internal TMP_LinkInfo(string linkId)
        {
            _linkId = linkId;
        }

        public string GetLinkID()
        {
            return _linkId;
        }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>Nothing is drawn, so no point on the screen lies over a link: always -1 (no link).</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return -1;
        }
    }

    public class TMP_InputField : Selectable
    {
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            // What an input field shows is logged, as it would be seen (an id or password the game fills in).
            set { _text = value ?? string.Empty; UnityEngine.Debug.Log("[TMP_InputField] " + name + ": " + _text); }
        }
    }
}
