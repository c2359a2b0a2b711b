// Stand-in for the Google Universal Analytics client (Analytics, GoogleUniversalAnalytics): a small
// working replacement that builds each hit from its fields and writes it as one output line,
// sending nothing over the network.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static Analytics Instance;
    public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();

    void Awake()
    {
        if (Instance == null || Instance == this)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }
}

public class GoogleUniversalAnalytics
{
    public enum HitType
    {
        Event
    }

    List<KeyValuePair<string, string>> hit;

    void Add(string field, object value)
    {
        hit.Add(new KeyValuePair<string, string>(field, value.ToString()));
    }

    public void beginHit(HitType type)
    {
        hit = new List<KeyValuePair<string, string>>();
        Add("t", type.ToString().ToLowerInvariant());
    }

    public void addEventCategory(string category) { Add("ec", category); }
    public void addEventAction(string action) { Add("ea", action); }
    public void addEventLabel(string label) { Add("el", label); }
    public void addEventValue(int value) { Add("ev", value); }
    public void addScreenName(string screen) { Add("cd", screen); }
    public void addCustomMetric(int index, int value) { Add("cm" + index, value); }

    public void sendHit()
    {
        string line = string.Join(" ", hit.Select(p => p.Key + "=" + p.Value));
        Debug.Log("Analytics: " + line);
    }
}
