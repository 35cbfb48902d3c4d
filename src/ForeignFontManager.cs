using UnityEngine;

/// <summary>
/// The font of the labels built at run time, for the current language. The Latin languages use
/// the game's normal font; Russian needs a font with Cyrillic letters, whose glyphs are wider, so
/// its texts are drawn smaller. Screens that lay text out listen to LanguageChanged.
/// </summary>
public class ForeignFontManager
{
	public delegate void LanguageChangedEvent();

	public static event LanguageChangedEvent LanguageChanged;

	private static ForeignFontManager _instance = null;

	public static ForeignFontManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ForeignFontManager();
			}
			return _instance;
		}
	}

	private Object normalFont;
	private Vector2 fontSizeMultiplier = Vector2.one;

	/// <summary>
	/// Picks the font and size multiplier of Localization.language.
	/// </summary>
	public void Init()
	{
		if (Localization.language == "Russian")
		{
			normalFont = Resources.Load("Fonts/CyrillicFont");
			fontSizeMultiplier = new Vector2(0.85f, 0.85f);
		}
		else
		{
			normalFont = Resources.Load("Fonts/NormalFont");
			fontSizeMultiplier = Vector2.one;
		}
		Logger.Log(Logger.Mask_Startup, "Font set up for " + Localization.language);
	}

	public Object GetNormalFont()
	{
		return normalFont;
	}

	/// <summary>
	/// Scale of the current language's texts (x: width, y: height) against the normal font.
	/// </summary>
	public Vector2 GetFontSizeMultiplier()
	{
		return fontSizeMultiplier;
	}

	/// <summary>
	/// Called once Localization.language has changed: sets the new font up, then tells the screens.
	/// </summary>
	public static void UpdateAfterLanguageChanged()
	{
		instance.Init();
		if (LanguageChanged != null)
		{
			LanguageChanged();
		}
	}
}
