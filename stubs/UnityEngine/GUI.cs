// Stand-in for the Unity engine, used because the real engine cannot be had here.
// Immediate-mode GUI without drawing: each control call records what it would show, and a click
// or typed text given by the host reaches its control in the next pass.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	/// <summary>One control of a GUI pass; Rect is on screen (top-down y), after GUI.matrix, groups and scroll views.</summary>
	public sealed class GUIRecord {
		public string Kind { get; private set; }
		public string Text { get; private set; }
		public string Style { get; private set; }
		public Rect Rect { get; private set; }

		internal GUIRecord(string kind, string text, string style, Rect rect) {
			Kind = kind;
			Text = text ?? "";
			Style = style ?? "";
			Rect = rect;
		}

		internal bool Interactive {
			get { return Kind == "Button" || Kind == "Toggle" || Kind == "Slider" || Kind == "SelectionGrid" || Kind == "TextField"; }
		}
	}

	/// <summary>The host's clicks and typing, delivered in the next GUI pass.</summary>
	public static class GUIInput {
		static int clickIndex = -1, focusIndex = -1;
		static string clickKind;
		static Rect clickRect;
		static Vector2 clickPoint;
		static string typed;

		/// <summary>Clicks the top-most interactive control under the point in the last pass.</summary>
		public static void Click(Vector2 screenPoint) {
			clickIndex = -1;
			focusIndex = -1;
			IReadOnlyList<GUIRecord> pass = GUI.LastPass;
			for (int i = pass.Count - 1; i >= 0; i--) {
				if (pass[i].Interactive && pass[i].Rect.Contains(screenPoint)) {
					clickIndex = i;
					clickKind = pass[i].Kind;
					clickRect = pass[i].Rect;
					clickPoint = screenPoint;
					return;
				}
			}
		}

		/// <summary>Text for the focused TextField.</summary>
		public static void Type(string text) { typed += text; }

		/// <summary>
		/// The clicked control is known by its kind and place, so controls drawn or left out before it
		/// in the next pass do not move the click; it is delivered once.
		/// </summary>
		internal static bool Clicked(Rect r, string kind) {
			if (clickIndex < 0 || kind != clickKind || r.x != clickRect.x || r.y != clickRect.y || r.width != clickRect.width || r.height != clickRect.height) return false;
			clickIndex = -1;
			return true;
		}
		internal static Vector2 Point { get { return clickPoint; } }

		internal static string TakeTyped(int index, bool clicked) {
			if (clicked) focusIndex = index;
			if (focusIndex != index || typed == null) return null;
			string t = typed;
			typed = null;
			return t;
		}

		internal static void EndPass() {
			clickIndex = -1;
			typed = null;
		}

		internal static void ResetState() {
			EndPass();
			focusIndex = -1;
		}
	}

	public static class GUI {
		static List<GUIRecord> pass = new List<GUIRecord>();
		static IReadOnlyList<GUIRecord> lastPass = new List<GUIRecord>().AsReadOnly();
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static Vector2 offset;

		static GUISkin currentSkin;

		/// <summary>Setting null goes back to the default skin, as in Unity.</summary>
		public static GUISkin skin { get { return currentSkin ?? (currentSkin = new GUISkin()); } set { currentSkin = value; } }
		public static Color color = Color.white;
		public static bool changed;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		/// <summary>The controls of the last complete pass, in drawing order.</summary>
		public static IReadOnlyList<GUIRecord> LastPass { get { return lastPass; } }

		internal static void RunPass() {
			pass = new List<GUIRecord>();
			Event.current = new Event { type = EventType.Repaint };
			Engine.SendToReady("OnGUI", BeginCall);
			lastPass = pass.AsReadOnly();
			GUIInput.EndPass();
		}

		// Each OnGUI starts from the default state, as in Unity.
		static void BeginCall() {
			skin = null;
			color = Color.white;
			changed = false;
			matrix = Matrix4x4.identity;
			offsets.Clear();
			offset = Vector2.zero;
		}

		internal static void ResetState() {
			BeginCall();
			pass = new List<GUIRecord>();
			lastPass = pass.AsReadOnly();
			GUIInput.ResetState();
		}

		static Rect ToScreen(Rect r) {
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + offset.x, r.y + offset.y, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax + offset.x, r.yMax + offset.y, 0f));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		static int Record(string kind, string text, string style, Rect r) {
			pass.Add(new GUIRecord(kind, text, style, ToScreen(r)));
			return pass.Count - 1;
		}

		// Whether the host's click reaches this control, known by its kind and its place on screen.
		static bool Clicked(string kind, Rect r) { return GUIInput.Clicked(ToScreen(r), kind); }

		// A null style stands for the control's default style.
		static string Or(GUIStyle style, string fallback) { return style != null ? style.name : fallback; }

		// ---- plain controls ----

		public static void Label(Rect position, string text, GUIStyle style = null) { Record("Label", text, Or(style, "label"), position); }

		public static void Box(Rect position, string text, GUIStyle style = null) { Record("Box", text, Or(style, "box"), position); }

		public static void DrawTexture(Rect position, Texture image) {
			Record("Texture", image != null ? image.name : "", "texture", position);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }

		// ---- interactive controls ----

		public static bool Button(Rect position, string text, GUIStyle style = null) { return Button(position, new GUIContent(text), style); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style = null) {
			Record("Button", content.text, Or(style, "button"), position);
			bool clicked = Clicked("Button", position);
			if (clicked) changed = true;
			return clicked;
		}

		/// <summary>A click flips it.</summary>
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style = null) {
			Record("Toggle", text, Or(style, "toggle"), position);
			if (!Clicked("Toggle", position)) return value;
			changed = true;
			return !value;
		}

		/// <summary>A click sets the value under the point: left + (x - rect left) / width * (right - left).</summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			int index = Record("Slider", value.ToString("0.##", CultureInfo.InvariantCulture), "horizontalslider", position);
			if (!Clicked("Slider", position)) return value;
			Rect r = pass[index].Rect;
			float f = r.width > 0f ? Mathf.Clamp01((GUIInput.Point.x - r.x) / r.width) : 0f;
			float v = leftValue + f * (rightValue - leftValue);
			if (v != value) changed = true;
			return v;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style = null) {
			GUIContent[] contents = new GUIContent[texts.Length];
			for (int i = 0; i < texts.Length; i++) contents[i] = new GUIContent(texts[i]);
			return SelectionGrid(position, selected, contents, xCount, style);
		}

		/// <summary>One record a cell, laid out in rows of xCount; a click selects its cell.</summary>
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style = null) {
			int columns = Math.Max(1, xCount), rows = Math.Max(1, (contents.Length + columns - 1) / columns);
			float w = position.width / columns, h = position.height / rows;
			int result = selected;
			for (int i = 0; i < contents.Length; i++) {
				Rect cell = new Rect(position.x + (i % columns) * w, position.y + (i / columns) * h, w, h);
				Record("SelectionGrid", contents[i].text, Or(style, "button"), cell);
				if (Clicked("SelectionGrid", cell)) result = i;
			}
			if (result != selected) changed = true;
			return result;
		}

		/// <summary>A click gives it focus; typed text is added to the focused field, cut at maxLength (-1: no limit).</summary>
		public static string TextField(Rect position, string text, int maxLength = -1) {
			int index = pass.Count;
			string added = GUIInput.TakeTyped(index, Clicked("TextField", position));
			string result = text ?? "";
			if (added != null) {
				result += added;
				if (maxLength >= 0 && result.Length > maxLength) result = result.Substring(0, maxLength);
				if (result != text) changed = true;
			}
			Record("TextField", result, "textfield", position);
			return result;
		}

		// ---- groups and scroll views ----

		/// <summary>Controls inside are placed relative to the group's corner.</summary>
		public static void BeginGroup(Rect position) {
			offsets.Push(offset);
			offset += position.position;
		}

		public static void EndGroup() {
			if (offsets.Count > 0) offset = offsets.Pop();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			return BeginScrollView(position, scrollPosition, viewRect, false, false);
		}

		/// <summary>The point viewRect's corner, less the scroll position, shows at the view's corner.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			Record("ScrollView", "", "scrollview", position);
			offsets.Push(offset);
			offset += position.position - viewRect.position - scrollPosition;
			return scrollPosition;
		}

		public static void EndScrollView() { EndGroup(); }
	}
}
