/*
 * Builds scene objects in code. Obj makes a named GameObject under an optional parent, and the
 * extension methods At and Add set its local position and fetch or attach components, each
 * returning something to chain on. Label and Button are built from these, and On attaches a
 * UIButton that stores a target, a method name and arguments. Many fills an array from a factory
 * that takes the index.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

/// <summary>
/// Helpers that build the scenes' objects in code, as the editor's scenes would hold them.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    public static GameObject At(this GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        // An existing component of type T is reused before a new one is added, so a second Add<T>
        // on the same object configures the same instance; Button relies on this when callers
        // later ask for its UIWidget.
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (set != null)
            set(c);
        return c;
    }

    public static T Label<T>(string name, GameObject parent, string text) where T : UILabel
    {
        return Obj(name, parent).Add<T>(l => l.text = text);
    }

    public static UILabel Label(string name, GameObject parent, string text)
    {
        return Label<UILabel>(name, parent, text);
    }

    /// <summary>
    /// A button calling its handlers in turn, with a label showing the localized key when one is
    /// given.
    /// </summary>
    public static GameObject Button(string name, GameObject parent, string key, MonoBehaviour target, string method, params object[] arguments)
    {
        GameObject go = Obj(name, parent);
        go.Add<UIWidget>();
        // The child label is named name + "Label" and holds the key in brackets, so key "Back"
        // gives text "[Back]"; a null key leaves the button without a label.
        if (key != null)
            Label<LocalizedUILabel>(name + "Label", go, "[" + key + "]");
        return On(go, target, method, arguments);
    }

    public static GameObject On(GameObject button, MonoBehaviour target, string method, params object[] arguments)
    {
        // AddComponent is used rather than Add, so every call attaches a further UIButton to the
        // same object; Shop gives its Back button one per back target this way.
        UIButton b = button.AddComponent<UIButton>();
        b.target = target;
        b.method = method;
        b.arguments = arguments;
        return button;
    }

    public static T[] Many<T>(int count, Func<int, T> make)
    {
        var all = new T[count];
        for (int i = 0; i < count; i++)
            all[i] = make(i);
        return all;
    }
}
