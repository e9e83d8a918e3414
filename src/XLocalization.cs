using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts of the text asset Localization, one "key=text" a line.
/// </summary>
public static class XLocalization {

	static Dictionary<string, string> texts;

	/// <summary>
	/// A key with no line is its own text.
	/// </summary>
	public static string Get(string key)
	{
		if (texts == null) {
			texts = new Dictionary<string, string> ();
			foreach (var line in Resources.Load<TextAsset> ("Localization").text.Split ('\n')) {
				int i = line.IndexOf ('=');
				if (i > 0)
					texts [line.Substring (0, i)] = line.Substring (i + 1).Trim ();
			}
		}
		string text;
		return texts.TryGetValue (key, out text) ? text : key;
	}
}
