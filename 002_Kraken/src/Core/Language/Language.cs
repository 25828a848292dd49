/*
 * Holds one language's string table keyed by reference name. It can be built from a dictionary or
 * from a ParsedPackage. XMLToParsedPackage turns a language XML element into such a package, and
 * the internal constructor unpacks it back into Text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;

namespace Kraken.Core.Language
{
	public class Language
	{
		/// <summary>
		/// Package type name given to packages built by XMLToParsedPackage.
		/// </summary>
		internal const string PARSEDPACKAGENAME = "Language";

		public string LanguageCode { get; }

		public Dictionary<string, string> Text { get; }

		public Language(string languageCode, Dictionary<string, string> text)
		{
			Text = text;
			LanguageCode = languageCode;
		}

		/// <summary>
		/// Only a "LanguageCode" entry and a nested "Strings" packet are read; other entries are
		/// ignored. A repeated reference name throws ArgumentException. A missing or empty code
		/// throws BadLayoutXML once the loop ends.
		/// </summary>
		internal Language(ParsedPackage package)
		{
			Text = new Dictionary<string, string>();
			foreach (Tuple<string, object> tuple in package.Values)
			{
				string text = tuple.Item1;
				if (text != null)
				{
					if (!(text == "LanguageCode"))
					{
						if (text == "Strings")
						{
							ParsedPackage parsedPackage = new ParsedPackage((Sbatman.Serialize.Packet)tuple.Item2);
							foreach (Tuple<string, object> tuple2 in parsedPackage.Values)
							{
								if (Text.ContainsKey(tuple2.Item1))
								{
									throw new ArgumentException($"The ReferenceName {tuple2.Item1} already exists for language {LanguageCode}");
								}
								Text.Add(tuple2.Item1, (string)tuple2.Item2);
							}
						}
					}
					else
					{
						LanguageCode = (string)tuple.Item2;
					}
				}
			}
			if (string.IsNullOrEmpty(LanguageCode))
			{
				throw new BadLayoutXML("The language you are trying to load does not have a LanguageCode!");
			}
		}

		
		/// <summary>
		/// Returns false with an empty string instead of throwing, so callers can fall back to
		/// another language.
		/// </summary>
		public bool GetString(string referenceCode, out string text)
		{
			if (Text.ContainsKey(referenceCode))
			{
				text = Text[referenceCode];
				return true;
			}
			text = string.Empty;
			return false;
		}

		/// <summary>
		/// Entries are added one at a time, so if a duplicate throws midway, the earlier entries
		/// stay in Text.
		/// </summary>
		public void AddText(Dictionary<string, string> text)
		{
			foreach (KeyValuePair<string, string> keyValuePair in text)
			{
				if (Text.ContainsKey(keyValuePair.Key))
				{
					throw new ArgumentException($"The given ReferenceName {keyValuePair.Key} already exists for language {LanguageCode}");
				}
				Text.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}

		/// <summary>
		/// Each child element becomes one string, with its ReferenceName attribute as the key and
		/// its inner text as the value; the element name itself is not checked.
		/// </summary>
		public static ParsedPackage XMLToParsedPackage(XElement node)
		{
			ParsedPackage returnPackage = new ParsedPackage(PARSEDPACKAGENAME);
			if (node.Attribute("Code") == null)
			{
				throw new BadLayoutXML("The language specified does not have a Code attribute!");
			}
			string lang = node.Attribute("Code").Value;
			returnPackage.Values.Add(new Tuple<string, object>("LanguageCode", lang));
			ParsedPackage strings = new ParsedPackage("Strings");
			foreach (XElement node2 in node.Elements())
			{
				if (node2.Attribute("ReferenceName") == null)
				{
					throw new BadLayoutXML($"The string element for language {lang} does not have a ReferenceName");
				}
				string referenceName = node2.Attribute("ReferenceName").Value;
				string stringValue = node2.Value;
				strings.Values.Add(new Tuple<string, object>(referenceName, stringValue));
			}
			returnPackage.Values.Add(new Tuple<string, object>("Strings", strings.ToPacket()));
			return returnPackage;
		}
	}
}
