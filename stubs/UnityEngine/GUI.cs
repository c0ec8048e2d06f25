// Stand-in for UnityEngine.GUI, GUILayout, GUILayoutOption, GUIStyle, TextAnchor and Space
// (Unity 4 engine): immediate-mode GUI calls draw nothing here.
namespace UnityEngine
{
	public enum TextAnchor { LowerRight = 8 }
	public enum Space { World = 0, Self = 1 }

	public class GUIStyle
	{
		TextAnchor _alignment;

		public TextAnchor alignment { get { return _alignment; } set { _alignment = value; } }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		/// <summary>
		/// The returned option records nothing, so the expand flag is dropped, while Unity's option
		/// carries it.
		/// </summary>
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
	}
}
