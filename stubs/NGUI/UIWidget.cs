// Stand-in for the widget kit's widgets (sprites, labels, textures) and sprite atlas: they keep what the
// game sets (colour, alpha, size, depth, sprite, text...) and give it back; nothing is drawn.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIWidget : UIWidgetContainer
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	/// <summary>Where the pivot sits in the widget's rectangle, 0..1 on each axis from the bottom left.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public UIPanel panel
	{
		get { return NGUITools.FindInParents<UIPanel>(gameObject); }
	}

	public virtual void MakePixelPerfect()
	{
	}

	public void MarkAsChanged()
	{
	}

	public void ParentHasChanged()
	{
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
	}

	public Type type = Type.Simple;
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Material material;
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ResizeFreely,
		ResizeHeight,
	}

	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	public string text = "";
	public int fontSize = 16;
	public Object trueTypeFont;	// a font object of any type: nothing is drawn
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public bool isTitle;
}

/// <summary>An atlas of sprites; without art it holds none.</summary>
public class UIAtlas : MonoBehaviour
{
	public UISpriteData GetSprite(string name)
	{
		return null;
	}
}

public class UISpriteData
{
}
