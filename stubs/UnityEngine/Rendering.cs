// Stand-in for the Unity engine (not Unity's code): renderers, materials, textures, particles, the
// immediate-mode GUI (recorded each frame for the host to show) and Resources. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleRight }
	public enum ScaleMode { StretchToFill, ScaleToFit }

	public class Texture : Object {
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	// Its pixels repeat past the edges.
	public class Texture2D : Texture {
		readonly Color[] pixels;
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		int Index(int x, int y) { return ((y % height + height) % height) * width + (x % width + width) % width; }
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
		/// <summary>
		/// Does nothing in this stub, while Unity's Apply uploads the pixels set with SetPixel to
		/// the graphics card, which leaves them unused in rendering until it is called.
		/// </summary>
		public void Apply() { }
	}

	public class Material : Object {
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Texture mainTexture;
		public Color color = Color.white;
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
	}

	public class Font : Object {
		public Material material = new Material();
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
		internal override Component Clone() {
			var copy = (Renderer)base.Clone();
			copy.materials = (Material[])materials.Clone();
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class LineRenderer : Renderer {
		/// <summary>
		/// Both setters ignore their arguments here, while Unity's LineRenderer keeps the positions
		/// and widths it then draws.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
	}

	// Counts what it emits: particleCount is every particle emitted so far.
	public class ParticleEmitter : Component {
		public bool enabled = true, emit;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3, maxEnergy = 3, minEmission = 50, maxEmission = 50;
		public Vector3 rndVelocity;
		public int particleCount;
		public void Emit() { particleCount += (int)Random.Range(minEmission, maxEmission); }
	}

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
		public bool wordWrap;
	}

	// One thing the GUI showed: what, where on the screen, the texture or the text, and GUI.color.
	public class GUIItem {
		public string kind, texture, text, font;
		public Rect rect;
		public Color color;
		public int depth;
		public override string ToString() {
			string what = texture != null ? "[" + texture + "]" : "";
			if (text != null) what += (what.Length > 0 ? " " : "") + "\"" + text.Trim().Replace("\n", " ") + "\"";
			string tint = (font == null ? "" : " font " + font) + (color == Color.white ? "" : " color " + color);
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} at ({2:0},{3:0} {4:0}x{5:0}){6}",
				kind, what, rect.x, rect.y, rect.width, rect.height, tint);
		}
	}

	public static class GUI {
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static int depth;
		static List<GUIItem> drawing = new List<GUIItem>();
		// What the last frame's GUI showed, back to front (a lower GUI.depth is in front).
		public static List<GUIItem> shown = new List<GUIItem>();

		internal static void Begin() { drawing = new List<GUIItem>(); }
		internal static void BeginScript() { matrix = Matrix4x4.identity; color = Color.white; depth = 0; }
		internal static void End() { shown = drawing.OrderByDescending(i => i.depth).ToList(); }

		static Rect ToScreen(Rect r) {
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		static Rect Record(string kind, Rect position, Texture texture, string text, GUIStyle style = null) {
			var item = new GUIItem { kind = kind, rect = ToScreen(position), texture = texture == null ? null : texture.name, text = text, color = color, depth = depth };
			if (style != null && style.font != null) item.font = style.font.name;
			drawing.Add(item);
			return item.rect;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
			if (image == null) throw new ArgumentException("null texture passed to GUI.DrawTexture");
			Record("texture", position, image, null);
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, null, text, style); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("box", position, style.normal.background, text, style); }

		public static bool Button(Rect position, Texture image) { return Clicked(Record("button", position, image, null)); }
		public static bool Button(Rect position, string text, GUIStyle style) {
			return Clicked(Record("button", position, style.normal.background, string.IsNullOrEmpty(text) ? null : text, style));
		}

		// A click is used by the first button it falls on.
		static bool Clicked(Rect onScreen) {
			if (Input.frameClick == null || !onScreen.Contains(Input.frameClick.Value)) return false;
			Input.frameClick = null;
			return true;
		}
	}

	// Loads the blank placeholder assets copied beside the program from the scripts' Resources
	// folder: a .wav gives an AudioClip as long as its header says, a .png a Texture2D of its size.
	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) {
			if (loaded.TryGetValue(path, out Object asset)) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".wav")) {
				byte[] b = File.ReadAllBytes(file + ".wav");
				int byteRate = BitConverter.ToInt32(b, 28), pos = 12;
				while (pos + 8 <= b.Length && !(b[pos] == 'd' && b[pos + 1] == 'a' && b[pos + 2] == 't' && b[pos + 3] == 'a')) pos += 8 + BitConverter.ToInt32(b, pos + 4);
				asset = new AudioClip(name, BitConverter.ToInt32(b, pos + 4) / (float)byteRate);
			} else if (File.Exists(file + ".png")) {
				byte[] b = File.ReadAllBytes(file + ".png");
				asset = new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) { name = name };
			}
			return loaded[path] = asset;
		}

		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

		/// <summary>
		/// Does nothing in this stub, while Unity's version frees loaded assets that nothing
		/// references any more and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}
}
