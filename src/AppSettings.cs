/*
 * Reads build settings once from the AppSettings XML resource in the static constructor and
 * exposes the banner flag, bundle identifier and language as read-only statics. Any exception
 * there, such as a missing node or an unparsable value, surfaces as a TypeInitializationException
 * on every later access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppSettings {
	private static bool banner;
	private static string boundle;
	private static SystemLanguage language;

	static AppSettings () {
		string file = "AppSettings";
		string data = Resources.Load( file ).ToString();
		XMLParser parser = new XMLParser();
		XMLNode node = parser.Parse(data);
		XMLNodeList body = (XMLNodeList)node["body"];
		XMLNodeList build = FindNode(body, "Build");
		XMLNodeList bannerNode = FindNode( build, "Banner" );
		
		// bool.Parse throws on an empty string, so the Banner node must hold true or false.
		banner = bool.Parse( GetValue( bannerNode, "Banner" ) );
		
		//BUNDLE ID
		XMLNodeList bundleNode = FindNode( build, "BundleIdentifier" );
		boundle = GetValue( bundleNode, "BundleIdentifier" );
		
		//LANGUAGE
		XMLNodeList languageNode = FindNode( build, "Language" );
		List<string> arr = new List<string>();
		arr.Add( GetValue (languageNode, "Language") );
		language = GetLanguage( arr );
	}

	
	public static bool Banner {
		get {
			return banner;
		}
	}

	public static string Boundle {
		get {
			return boundle;
		}
	}

	public static SystemLanguage Language	{
		get {
			return language;
		}
	}
	
	/// <summary>
	/// Returns the last child of source holding key, or null when none does.
	/// </summary>
	private static XMLNodeList FindNode (XMLNodeList source, object key) 
	{
		XMLNodeList foundNode = null;
		foreach (XMLNode node in source) {
			if (node.ContainsKey (key))	{
				foundNode = (XMLNodeList)node [key];
			}
		}
		return foundNode;
	}
	
	private static string GetValue (XMLNodeList source, object key)	{
		string value = string.Empty;
		foreach (XMLNode node in source) {
			if (node ["_name"].ToString () == key.ToString ()) {
				value = node ["_text"].ToString ();
			}
		}
		return value;
	}

	/// <summary>
	/// Enum.Parse throws for a name that isn't a SystemLanguage member. A configured language is
	/// kept only if it equals the device language, else English; for example, German on a French
	/// device gives English.
	/// </summary>
	private static SystemLanguage GetLanguage (List<string> langs) 
	{
		SystemLanguage custom = SystemLanguage.Unknown;
		foreach ( string l in langs ) {
			SystemLanguage temp = (SystemLanguage)Enum.Parse( typeof( SystemLanguage ), l );
			if ( Application.systemLanguage == temp ) {
				custom = temp;
			}
		}
		if ( custom != SystemLanguage.Unknown ) {
			return custom;
		} else {
			return SystemLanguage.English;
		}
	}
}
