// Stand-in for the Unity engine: GUI textures, texts, styles and skins; they keep their data, nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUITexture : Behaviour
    {
        public Color color { get; set; }
        public Rect pixelInset { get; set; }
        public Texture texture { get; set; }

        public GUITexture()
        {
            color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            GUITexture s = (GUITexture)source;
            color = s.color;
            pixelInset = s.pixelInset;
            texture = s.texture;
        }
    }

    public sealed class GUIText : Behaviour
    {
        public Color color { get; set; }
        public Vector2 pixelOffset { get; set; }
        public int fontSize { get; set; }
        public string text { get; set; }

        public GUIText()
        {
            color = Color.white;
            text = "";
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            GUIText s = (GUIText)source;
            color = s.color;
            pixelOffset = s.pixelOffset;
            fontSize = s.fontSize;
            text = s.text;
        }
    }

    public sealed class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }

        /// <summary>
        /// The other style is ignored, so the copy is blank; Unity's copy constructor takes every
        /// setting from it.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
        }

        GUIStyle()
        {
        }

        /// <summary>
        /// Any name gives a blank style here; Unity looks the name up in the current GUI skin.
        /// </summary>
        public static implicit operator GUIStyle(string name)
        {
            return new GUIStyle();
        }
    }

    public sealed class GUISkin : Object, IEnumerable
    {
        readonly GUIStyle[] styles = new GUIStyle[] { "box", "button", "toggle", "label", "textField", "textArea", "window" };

        public Font font { get; set; }
        public GUIStyle[] customStyles { get; set; }

        public IEnumerator GetEnumerator()
        {
            return styles.GetEnumerator();
        }
    }
}
