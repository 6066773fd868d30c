// Stand-in for UnityEngine.UI Graphic / MaskableGraphic / VertexHelper: hold colour and material; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = new Color(1f, 1f, 1f, 1f);
        private Material _material;
        [NonSerialized]
        private Material _defaultMaterial;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>The material set, or else a default UI material of this graphic's own.</summary>
        public virtual Material material
        {
            get
            {
                if (_material != null)
                {
                    return _material;
                }
                if (_defaultMaterial == null)
                {
                    _defaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return _defaultMaterial;
            }
            set { _material = value; }
        }

        /// <summary>The Canvas this graphic sits under (on itself or a parent).</summary>
        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        /// <summary>Marks layout, vertices and material for rebuilding; with no renderer there is nothing to rebuild.</summary>
        public virtual void SetAllDirty()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>The vertex list a graphic fills; it is never filled here since nothing is drawn.</summary>
    public class VertexHelper : IDisposable
    {
        public void Clear()
        {
        }

        public void Dispose()
        {
        }
    }
}
