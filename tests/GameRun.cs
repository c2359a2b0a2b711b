using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game: the host, the scripts and the engine stand-in loaded afresh, so every
/// static starts anew as in a new process; commands are typed as at the host's prompt.
/// </summary>
public class GameRun
{
    readonly Assembly[] assemblies;
    public readonly string Prefs = Path.GetTempFileName();
    public string Output = string.Empty;

    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return new[] { "Example", "Game", "Stubs" }.Contains(name.Name) ? LoadFromAssemblyPath(path) : null;
        }
    }

    public GameRun(params string[] prefs)
    {
        File.WriteAllLines(Prefs, prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Prefs);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        var context = new Context();
        assemblies = new[] { "Example", "Game", "Stubs" }.Select(n => context.LoadFromAssemblyName(new AssemblyName(n))).ToArray();
    }

    public Type Type(string name)
    {
        return assemblies.Select(a => a.GetType(name)).First(t => t != null);
    }

    public object Call(string type, string method, params object[] args)
    {
        return Capture(() => Type(type).GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args));
    }

    public object Get(string type, string member)
    {
        Type t = Type(type);
        PropertyInfo p = t.GetProperty(member);
        return p != null ? p.GetValue(null) : t.GetField(member).GetValue(null);
    }

    /// <summary>The live objects named so, as the engine holds them.</summary>
    public dynamic[] Named(string name)
    {
        var all = (System.Collections.IEnumerable)Get("UnityEngine.Engine", "Objects");
        return all.Cast<dynamic>().Where(o => o.name == name).ToArray();
    }

    /// <summary>
    /// Taps on an enemy, as a player aims at what the screen shows, then lets the shot fly, until
    /// the condition holds or the tries run out; returns the last show.
    /// </summary>
    public string ShootUntil(Func<string, bool> done, int tries = 30)
    {
        string shown = Do("show");
        for (int i = 0; i < tries && !done(shown); i++)
        {
            var enemies = System.Text.RegularExpressions.Regex.Matches(shown, @"screen (-?\d+) (-?\d+)");
            if (enemies.Count == 0)
                break;
            var e = enemies[i % enemies.Count];
            shown = Do("tap " + e.Groups[1].Value + " " + e.Groups[2].Value, "frames 45", "show");
        }
        return shown;
    }

    /// <summary>Deals each active enemy a fatal hit, as a bullet would.</summary>
    public string KillEnemies()
    {
        int from = Output.Length;
        foreach (dynamic e in Named("EnemyTank(Clone)").Where(o => o.activeInHierarchy))
        {
            object tank = e.GetComponent(Type("TankAI"));
            Capture(() => { ((dynamic)tank).TakeDamage(100f); return null; });
        }
        return Output.Substring(from);
    }

    public void Set(object target, string member, object value)
    {
        target.GetType().GetProperty(member).SetValue(target, value);
    }

    object Capture(Func<object> action)
    {
        TextWriter old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try
        {
            return action();
        }
        finally
        {
            Console.SetOut(old);
            Output += w.ToString();
        }
    }

    /// <summary>Starts the game: the menu scene loads.</summary>
    public GameRun Start()
    {
        Call("Host", "Start");
        return this;
    }

    /// <summary>Types the commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int from = Output.Length;
        foreach (string c in commands)
            Call("Host", "Execute", c);
        return Output.Substring(from);
    }

    public string Pref(string key)
    {
        return File.ReadAllLines(Prefs).Where(l => l.StartsWith(key + "\t")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
    }
}
