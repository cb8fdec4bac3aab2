// Stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn; a button answers a click of this
// frame in its rect (GUI coordinates, y down), and the text drawn this frame can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText = true, stretchWidth, stretchHeight;
		public float fixedWidth, fixedHeight;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
			alignment = other.alignment; wordWrap = other.wordWrap; normal = other.normal;
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
		// Rough metrics: a character is about half as wide as the font is high.
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13;
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * size * 0.5f, lines.Length * size * 1.2f);
		}
		public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" }, box = new GUIStyle { name = "box" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle GetStyle(string styleName)
		{
			switch (styleName.ToLowerInvariant())
			{
				case "label": return label;
				case "button": return button;
				case "box": return box;
				case "textfield": return textField;
				default: return new GUIStyle { name = styleName };
			}
		}
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI
	{
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;
		public static Color color = Color.white, contentColor = Color.white, backgroundColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();
		public static int depth;
		public static bool enabled = true, changed;
		/// <summary>host: the text that labels and buttons showed this frame.</summary>
		public static readonly List<string> shownText = new List<string>();

		internal static void ResetState()
		{
			groups.Clear();
			offset = Vector2.zero;
			matrix = Matrix4x4.identity;
			color = contentColor = backgroundColor = Color.white;
		}

		static bool Clicked(Rect r)
		{
			if (!enabled || !Input.GetMouseButtonDown(0)) return false;
			Vector3 m = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint(new Vector3(m.x, Screen.height - m.y, 0));
			return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height).Contains(new Vector2(p.x, p.y));
		}

		public static void Label(Rect r, string text) { shownText.Add(text); }
		public static void Label(Rect r, string text, GUIStyle style) { shownText.Add(text); }
		public static void Label(Rect r, GUIContent content) { shownText.Add(content.text); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { shownText.Add(content.text); }
		public static void Label(Rect r, Texture image) { }
		public static void Box(Rect r, string text) { shownText.Add(text); }
		public static void Box(Rect r, string text, GUIStyle style) { shownText.Add(text); }
		public static void Box(Rect r, Texture image) { }
		public static bool Button(Rect r, string text) { shownText.Add(text); return Clicked(r); }
		public static bool Button(Rect r, string text, GUIStyle style) { shownText.Add(text); return Clicked(r); }
		public static bool Button(Rect r, Texture image) { return Clicked(r); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return Clicked(r); }
		public static bool Button(Rect r, GUIContent content) { shownText.Add(content.text); return Clicked(r); }
		public static bool Button(Rect r, GUIContent content, GUIStyle style) { shownText.Add(content.text); return Clicked(r); }
		public static void DrawTexture(Rect r, Texture image) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { }
		public static void BeginGroup(Rect r)
		{
			groups.Push(offset);
			offset += new Vector2(r.x, r.y);
		}
		public static void EndGroup() { offset = groups.Count > 0 ? groups.Pop() : Vector2.zero; }
	}
}
