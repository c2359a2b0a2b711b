// Stand-in for the Unity 4 engine (UnityEngine): the frame loop, scenes, time, input, application,
// resources, player prefs and the debug log. A plain replacement; the host in example/ registers the
// scenes, sets the input and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host calls: scene registration, the frame loop and the player's input.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static int pendingLevel = -1;
        static float fixedTime;
        /// <summary>
        /// Every frame advances the clock by exactly this much in this stub, with deltaTime scaled
        /// by Time.timeScale, while Unity measures the real time between frames.
        /// </summary>
        public static float frameLength = 1f / 60f;
        public static bool quit;

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => !o.destroyed); }
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings");
            else
                pendingLevel = index;
        }

        /// <summary>
        /// Destroys every object not kept with DontDestroyOnLoad, builds the scene with Awake held
        /// back, then wakes the new objects in creation order, tells every behaviour the level was
        /// loaded and removes what was destroyed meanwhile (a duplicate service) before any Start.
        /// </summary>
        public static void Load(int index)
        {
            pendingLevel = -1;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.kept)
                    DestroyNow(go);
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].Key;
            int first = objects.Count;
            building = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    Wake(go, false);
            Call("OnLevelWasLoaded", index, false);
            Flush();
        }

        internal static Transform RootOf(Object o)
        {
            return o is Component ? ((Component)o).transform : ((GameObject)o).transform;
        }

        internal static void Wake(GameObject go, bool children)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy)
                    WakeBehaviour((MonoBehaviour)c);
            if (children)
                foreach (Transform t in go.transform.children.ToArray())
                    if (t.gameObject.activeSelf)
                        Wake(t.gameObject, true);
        }

        internal static void WakeBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.Send("Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                mb.Send("OnEnable");
        }

        internal static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled)
                    ((MonoBehaviour)c).Send("OnDisable");
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf)
                    Disable(t.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyNow(c);
                go.destroyed = true;
                go.transform.SetParentRaw(null);
                objects.Remove(go);
                return;
            }
            var mb = obj as MonoBehaviour;
            if (mb != null && mb.awoken)
                mb.Send("OnDestroy");
            obj.destroyed = true;
            if (obj is Component && !(obj is Transform))
                ((Component)obj).gameObject.components.Remove((Component)obj);
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
        {
            var copy = new GameObject(source.name);
            copy.active = source.activeSelf;
            copy.layer = source.layer;
            created.Add(copy);
            map[source] = copy;
            Transform s = source.transform, t = copy.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            map[s] = t;
            if (parent != null)
                t.SetParentRaw(parent);
            foreach (Component c in source.components)
                if (!(c is Transform))
                    map[c] = copy.AddCopy((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in s.children)
                CloneTree(child.gameObject, t, map, created);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        /// <summary>
        /// Copies what Unity's serializer keeps: public and [SerializeField] fields of the scripts,
        /// every field of the engine's own components.
        /// </summary>
        internal static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
                if (Serialized(f) || f.DeclaringType.Assembly == typeof(Engine).Assembly)
                    f.SetValue(target, Remap(f.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>
        /// As Unity's serializer does, null public and [SerializeField] strings, arrays and lists
        /// get their empty value.
        /// </summary>
        internal static void InitSerialized(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (!Serialized(f) || f.GetValue(c) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(c, string.Empty);
                else if (t.IsArray)
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && !mb.destroyed && mb.awoken && go.activeInHierarchy)
                            yield return mb;
                    }
        }

        static void Call(string message, object arg = null, bool started = true)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if ((mb.enabled || !started) && (mb.started || !started) && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    mb.Send(message, arg);
        }

        internal static void CallAll(string message)
        {
            Call(message, null, false);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.enabled && !mb.started && !mb.destroyed)
                    {
                        mb.started = any = true;
                        mb.Send("Start");
                    }
            }
        }

        /// <summary>
        /// One frame: Start, the FixedUpdate steps of 0.02 s of scaled time with the physics,
        /// Update, LateUpdate, the destruction queue, then a pending scene load.
        /// </summary>
        public static void Frame()
        {
            Time.unscaledDeltaTime = frameLength;
            Time.deltaTime = frameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                RunStarts();
            }
            Time.deltaTime = frameDelta;
            Call("Update");
            foreach (GameObject go in objects.ToArray())
                foreach (AudioSource a in go.components.OfType<AudioSource>().ToArray())
                    a.Tick(Time.unscaledDeltaTime);
            Call("LateUpdate");
            Input.EndFrame();
            Flush();
            if (pendingLevel >= 0)
                Load(pendingLevel);
        }

        static void Flush()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue)
                    DestroyNow(o);
            }
        }

        static int nextFinger;

        public static void Touch(float x, float y, bool tap)
        {
            Input.list.RemoveAll(t => !t.tap);
            Input.list.Add(new Touch { fingerId = nextFinger++, position = new Vector2(x, y), phase = TouchPhase.Began, tap = tap });
        }

        public static void Release()
        {
            for (int i = 0; i < Input.list.Count; i++)
                if (!Input.list[i].tap)
                {
                    Touch t = Input.list[i];
                    t.phase = TouchPhase.Ended;
                    t.tap = true;
                    Input.list[i] = t;
                }
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
        internal bool tap;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static List<Touch> list = new List<Touch>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static Touch[] touches
        {
            get { return list.ToArray(); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // Every axis reads 0 in this stub, whatever the input; Unity returns the value of the
            // named axis from its input settings.
            return 0f;
        }

        /// <summary>
        /// A touch begins for one frame and then holds still; an ended one goes the frame after.
        /// </summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            list.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < list.Count; i++)
            {
                Touch t = list[i];
                // Touches in this stub never move: a held touch is Stationary from its second
                // frame on, while Unity reports Moved whenever the finger shifts.
                t.phase = t.tap ? TouchPhase.Ended : TouchPhase.Stationary;
                list[i] = t;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 800 by 480 in this stub; Unity gives the device's actual
        /// resolution.
        /// </summary>
        public static int width = 800;
        public static int height = 480;
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName = string.Empty;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// The platform is always Android in this stub, whatever machine runs it; Unity reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// The device's language, from the machine's LANG (ru_RU.UTF-8 is Russian).
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).Split('_', '.', '-')[0];
                SystemLanguage result;
                try
                {
                    if (lang.Length > 0 && Enum.TryParse(new CultureInfo(lang).EnglishName.Split(' ')[0], out result))
                        return result;
                }
                catch (CultureNotFoundException)
                {
                }
                return SystemLanguage.Unknown;
            }
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index);
        }

        public static void LoadLevel(string name)
        {
            int index = Engine.SceneIndex(name);
            if (index < 0)
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings");
            else
                Engine.RequestLoad(index);
        }

        public static void Quit()
        {
            if (Engine.quit)
                return;
            Engine.CallAll("OnApplicationQuit");
            Engine.quit = true;
            Debug.Log("Application: quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e)
        {
            // Only the first line of the stack trace is written in this stub, while Unity logs the
            // whole trace.
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim());
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>
    /// Loads from the Resources folder copied beside the build: text files as TextAsset, .wav files
    /// as AudioClip; the same file is the same object each time.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        static Object LoadFile(string file)
        {
            Object o;
            if (cache.TryGetValue(file, out o))
                return o;
            string name = Path.GetFileNameWithoutExtension(file);
            // Every file other than .wav becomes a TextAsset in this stub, whereas Unity loads
            // images, prefabs and other assets as their own types.
            if (Path.GetExtension(file).ToLowerInvariant() == ".wav")
                o = AudioClip.FromWav(name, File.ReadAllBytes(file));
            else
                o = new TextAsset { name = name, text = File.ReadAllText(file) };
            cache[file] = o;
            return o;
        }

        public static Object Load(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path));
            if (!Directory.Exists(dir))
                return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : LoadFile(file);
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
                return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(LoadFile).ToArray();
        }
    }

    /// <summary>
    /// Kept in a file (PLAYERPREFS_FILE, else playerprefs.txt in the working folder), one key a line,
    /// so a second run starts where the first ended.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once in this stub; Unity keeps changes in memory
            // until PlayerPrefs.Save or a normal quit writes them.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s;
            float v;
            return Values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }
}
