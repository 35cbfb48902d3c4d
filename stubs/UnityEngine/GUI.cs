// Plain stand-in of the engine's immediate-mode GUI: styles hold their settings; nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleLeft = 3,
		MiddleCenter = 4
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public RectOffset margin = new RectOffset();
		public bool stretchWidth;
		public float fixedHeight;
		public bool wordWrap;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;

		public static void Label(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginVertical()
		{
		}

		public static void EndVertical()
		{
		}

		public static bool Button(string text)
		{
			return false;
		}
	}
}
