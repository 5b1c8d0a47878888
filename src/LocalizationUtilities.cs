/// <summary>
/// The game's language and its localized texts, read through NGUI's Localization.
/// </summary>
public class LocalizationUtilities
{
	/// <summary>
	/// One of GameConstants.MainConstants.SupportedLanguages, kept as NGUI's current language.
	/// </summary>
	public static string LocalizationLanguage
	{
		get { return Localization.language; }
		set { Localization.language = value; }
	}

	public static bool IsThai
	{
		get { return LocalizationLanguage == "Thai"; }
	}

	/// <summary>
	/// A key with no entry comes back as itself.
	/// </summary>
	public static string GetLocalizedString(string key)
	{
		return Localization.Get(key);
	}

	public static void LocalizeLabel(UILabel label, string key)
	{
		label.text = GetLocalizedString(key);
	}
}
