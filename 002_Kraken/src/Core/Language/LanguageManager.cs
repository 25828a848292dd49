/*
 * Keeps a registry of loaded languages keyed by language code. It resolves reference codes to text
 * in the current culture's language, falling back to "en". StaticInit must run before LoadLanguage
 * or GetString, because it creates the registry and picks the code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Language
{
	public static class LanguageManager
	{
		private const string DEFAULT_LANGUAGE = "en";

		private static string _LanguageCode;

		private static Dictionary<string, Language> _Language;

		public static void StaticInit()
		{
			_Language = new Dictionary<string, Language>();
			// This is a two-letter ISO code such as "fr", so loaded languages must use the same
			// form to be matched.
			_LanguageCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
		}

		public static void LoadLanguage(ParsedPackage language)
		{
			Language language2 = new Language(language);
			if (_Language.ContainsKey(language2.LanguageCode))
			{
				throw new ArgumentException($"The language {language2.LanguageCode} already exists in the LanguageManager");
			}
			_Language.Add(language2.LanguageCode, language2);
		}

		public static string GetString(string referenceCode)
		{
			string result;
			if (_Language.ContainsKey(_LanguageCode))
			{
				if (_Language[_LanguageCode].GetString(referenceCode, out result))
				{
					return result;
				}
				Logger.Log(Logger.LogType.WARNING, $"Reference code {referenceCode} could not be found for language code {_LanguageCode} - defaulting to English");
			}
			else
			{
				Logger.Log(Logger.LogType.WARNING, $"The language {_LanguageCode} does not have any text defined - defaulting to English");
			}
			// This line is reached only when the current language is missing or lacks the code. If
			// the current language is already "en", there is no second lookup and the call throws.
			if (_LanguageCode != DEFAULT_LANGUAGE && _Language[DEFAULT_LANGUAGE].GetString(referenceCode, out result))
			{
				return result;
			}
			throw new ArgumentOutOfRangeException(nameof(referenceCode), string.Format("The given reference code {0} is not found for the given language: {1}", referenceCode, _LanguageCode));
		}
	}
}
