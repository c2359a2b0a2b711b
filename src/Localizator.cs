using UnityEngine;

/// <summary>
/// Strings of the Localization resource for the language AppSettings gives; a key with no string
/// is returned as it is.
/// </summary>
public static class Localizator
{
    private static XMLNode strings;

    public static string GetString(string key)
    {
        if (strings == null)
        {
            strings = new XMLParser().Parse(Resources.Load("Localization").ToString());
        }

        XMLNode body = (XMLNode)((XMLNodeList)strings["body"])[0];
        XMLNodeList language = (XMLNodeList)body[AppSettings.Language.ToString()];
        if (language != null)
        {
            XMLNodeList value = (XMLNodeList)((XMLNode)language[0])[key];
            if (value != null)
            {
                return ((XMLNode)value[0])["_text"].ToString();
            }
        }
        return key;
    }
}
