// Stand-in for the Google Universal Analytics client (Analytics, GoogleUniversalAnalytics): a small
// working replacement that builds each hit from its fields and records it, one output line a hit,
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
        Pageview,
        Screenview,
        Event
    }

    List<KeyValuePair<string, string>> hit;
    public readonly List<string> sent = new List<string>();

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
        sent.Add(line);
        Debug.Log("Analytics: " + line);
    }
}
