using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Texts in the player's language. The tables are GeneratedLocale's; the language is the one
/// picked in the settings, else the device's.
/// </summary>
public static class Locale
{
	public enum Language
	{
		ru,
		en,
		ja,
		es,
		zhcn,
		zhtw,
		th
	}

	/// <summary>
	/// One language: text by key.
	/// </summary>
	public class Translation : Dictionary<string, string>
	{
	}

	/// <summary>
	/// Every language's table by locale id.
	/// </summary>
	public class Locales : Dictionary<string, Translation>
	{
	}

	static Language? current;

	static Language Current
	{
		get {
			if (current == null)
			{
				string id = Model.CommonSettings.Get.GetLocale();
				current = Parse(id == string.Empty ? GetDeviceLocale() : id);
			}
			return current.Value;
		}
	}

	/// <summary>
	/// The text is a format string for args. A key that no table holds gives the key itself,
	/// followed by the args.
	/// </summary>
	public static string T(string key, params object[] args)
	{
		string text = Find(GetTranslation(Current), key) ?? Find(GeneratedLocale.en, key);
		if (text == null)
		{
			return args.Length == 0 ? key : key + " " + string.Join(" ", args);
		}
		return string.Format(text, args);
	}

	/// <summary>
	/// As T, with each written "\n" turned into a line break.
	/// </summary>
	public static string TranslateMultiline(string key, params object[] args)
	{
		return T(key, args).Replace("\\n", "\n");
	}

	public static string GetLocaleId()
	{
		return Current.ToString();
	}

	public static string GetCountryId()
	{
		return RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}

	public static string GetLocaleFlag()
	{
		switch (Current)
		{
			case Language.en:
				return "us";
			case Language.ja:
				return "jp";
			case Language.zhcn:
				return "cn";
			case Language.zhtw:
				return "tw";
			default:
				return Current.ToString();
		}
	}

	/// <summary>
	/// Hieroglyph locales: Japanese, Chinese and Thai texts are shorter and use their own fonts.
	/// </summary>
	public static bool IsHierLocale()
	{
		return Current == Language.ja || Current == Language.zhcn || Current == Language.zhtw || Current == Language.th;
	}

	/// <summary>
	/// The choice is saved at once; texts read afterwards are in the new language.
	/// </summary>
	public static void ChangeLocale(Language language)
	{
		current = language;
		Model.CommonSettings.Get.SetLocale(language.ToString());
	}

	static Translation GetTranslation(Language language)
	{
		switch (language)
		{
			case Language.ru:
				return GeneratedLocale.ru;
			case Language.ja:
				return GeneratedLocale.ja;
			case Language.es:
				return GeneratedLocale.es;
			case Language.zhcn:
				return GeneratedLocale.zhcn;
			case Language.zhtw:
				return GeneratedLocale.zhtw;
			case Language.th:
				return GeneratedLocale.th;
			default:
				return GeneratedLocale.en;
		}
	}

	static string Find(Translation translation, string key)
	{
		string text;
		if (translation != null && translation.TryGetValue(key, out text))
		{
			return text;
		}
		return null;
	}

	static string GetDeviceLocale()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		if (culture.TwoLetterISOLanguageName == "zh")
		{
			return culture.Name.Contains("TW") || culture.Name.Contains("HK") || culture.Name.Contains("Hant") ? "zhtw" : "zhcn";
		}
		return culture.TwoLetterISOLanguageName;
	}

	/// <summary>
	/// A language without a table of its own reads as English.
	/// </summary>
	static Language Parse(string id)
	{
		foreach (Language language in System.Enum.GetValues(typeof(Language)))
		{
			if (language.ToString() == id)
			{
				return language;
			}
		}
		return Language.en;
	}
}
