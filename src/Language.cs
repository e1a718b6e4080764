/*
 * Text lookup for messages: Get(key) returns the entry of that key in the key=value lines of
 * Resources/Language, or the key itself when there is none.
 */
using UnityEngine;
using System.Collections.Generic;

public class Language {

	public const string RESOURCE = "Language";

	private static Dictionary<string, string> texts;

	public static string Get(string key){
		if(texts == null){
			TextAsset asset = Resources.Load(RESOURCE) as TextAsset;
			if(asset == null){
				Debug.LogWarning("Language / no " + RESOURCE + " resource");
				return key;
			}
			texts = new Dictionary<string, string>();
			foreach(string line in asset.text.Split('\n')){
				int split = line.IndexOf('=');
				if(split > 0)
					texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
			}
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

}
