/*
 * In play mode, replaces each [key] in the label's initial text with its localized string.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class LocalizedUILabel : UILabel {
	private string keyString;
	
	protected override void Awake () {
		base.Awake();
		keyString = text;
		if ( Application.isPlaying )
			text = Localize( keyString );
	}
	
	private string Localize (string source) {
		string pattern = @"(?<=\[)(\w*\s*\d*)*(?=\])";
		string temp = source;
		
		MatchCollection matches = Regex.Matches( source, pattern );
		
		int offset = 0;
		
		foreach ( Match m in matches ) {
			string loc = Localizator.GetString( m.Value );
			// Indices refer to the original text; offset adds the length change so far, which is
			// loc length minus key and two brackets.
			temp = temp.Substring(0, m.Index - 1 + offset ) + loc + temp.Substring( m.Index + m.Length + 1 + offset);
			offset += loc.Length - m.Length - 2;
		}
		
		return temp;
	}
}
