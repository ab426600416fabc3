// 宿主：做 Unity 的那一份事，不多做。用游戏自己的组件搭两个场景（StartGame、MainGame），
// 像 Unity 载入场景那样填好检视面板上的字段，然后跑帧，接收键入的命令（点击、输入、按键、Fungus 的调用）。
// 它画出来的只有：每条命令之后变了的 Text 和发出的 Fungus 消息。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Fungus;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Run turns a typed command into reflection calls on the game's components, and Step then runs
/// frames and reports what changed; Build is the scene builder, run again on every scene load.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Seconds per frame; wait divides by it, so "wait 1" runs 50 frames and "wait 0.5" runs 25.
    /// </summary>
    public const float Frame = 0.02f;
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // 按代码用到的最大下标定数组大小
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        { "CP", 6 }, { "Equip", 5 }, { "Weapon", 2 }, { "PanelPet", 3 }, { "Stats", 15 }, { "EquipPic", 6 }, { "cardsimage", 6 }
    };
    // 场景里一开始就显示的对象；其余面板一开始隐藏
    static readonly HashSet<string> shown = new HashSet<string> { "NormalScene", "MapContent", "Message", "Profile", "CardBack",
        "mGoodState", "yGoodState", "mBadState", "yBadState", "mDemage", "yDemage" };

    /// <summary>
    /// Printed names of objects made by Add and Make: a type name for Add, or "Owner.field[2]" for
    /// an array element from Fill. PathOf stops at the first labelled ancestor.
    /// </summary>
    readonly Dictionary<GameObject, string> labels = new Dictionary<GameObject, string>();
    /// <summary>
    /// Text last reported for each Text component; Step prints a Text only when its string differs
    /// from this.
    /// </summary>
    readonly Dictionary<Text, string> seen = new Dictionary<Text, string>();
    public bool Quit { get; private set; }

    public GameHost()
    {
        // SceneManager calls this at the end of the frame that loaded a scene, with Frames.loading
        // set, so no component awakes until the whole scene is built and AwakeAll runs.
        Frames.sceneBuilder = Build;
        Application.quitting += () => Quit = true;
    }

    /// <summary>像 Unity 启动游戏那样载入 StartGame 场景</summary>
    public string Start()
    {
        SceneManager.LoadScene("StartGame");
        // LoadScene only records the name; the scene is built and awoken at the end of this one
        // frame, so Start runs on the next.
        return Step(1);
    }

    public T Get<T>() where T : Component
    {
        return Frames.objects.SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
    }

    // 场景里按类型名找组件
    static Component Named(string component)
    {
        return Frames.objects.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(x => x.GetType().Name == component)
            ?? throw new ArgumentException("no component " + component + " in scene " + SceneManager.current);
    }

    void Build(string scene)
    {
        // Frames.Clear destroyed the previous scene's objects before this call, so their labels
        // and recorded texts are dropped.
        labels.Clear();
        seen.Clear();
        if (scene == "StartGame")
        {
            Add<CommonController>();
        }
        else if (scene == "MainGame")
        {
            Add<GameManager>(); Add<Cards>(); Add<ShowUI>(); Add<WhatAction>(); Add<Battle>();
            Add<MyDialogue>(); Add<MyPhone>(); Add<Wonderland>();
            var flowchart = Get<MyDialogue>().m_flowchart;
            flowchart.Variables.Add(new Variable());
            flowchart.Variables.Add(new Variable());
            var gm = Get<GameManager>();
            // 技能、装备、武器、宠物面板在角色面板里，宝物面板在背包里（GameManager.Update 只看这两个面板）
            foreach (var panel in new[] { gm.PanelSkill, gm.PanelEquipment, gm.PanelWeapon, gm.PanelPet }) panel.transform.SetParent(gm.PanelCharacter.transform);
            // Reparented panels share their parent's activeInHierarchy, so hiding the parent also
            // stops their Update calls and coroutines.
            Get<ShowUI>().PanelTreasure.transform.SetParent(gm.PanelInventory.transform);
            // Added during loading, so it is not awoken before the scene is complete; Fill then
            // gives its fields placeholders labelled "ProcessBar.field".
            var bar = gm.ProgressBar.AddComponent<ProcessBar>();
            Fill(bar, "ProcessBar");
            bar.speed = 0.3f;
            // 作弊面板就是场景里的 Canvas/Cheat
            Get<Cards>().Cheat = GameObject.Find("Canvas/Cheat");
            Get<Cards>().Cheat.SetActive(false);
        }
        // 提示框的预制体带 Info 组件，文字在子对象 0
        var info = Resources.Load<GameObject>("MessageInfo");
        // Resources returns the same cached prefab on every scene load, so this check keeps a
        // second Info from being added.
        if (info.GetComponents<Info>().Length == 0)
        {
            info.AddComponent<Info>();
            // Only the side effect matters: GetChild and GetComponent create child 0 and its Text
            // when absent, so every copy of the prefab carries them.
            info.transform.GetChild(0).GetComponent<Text>();
        }
    }

    void Add<T>() where T : MonoBehaviour
    {
        var g = new GameObject(typeof(T).Name);
        labels[g] = typeof(T).Name;
        Fill(g.AddComponent<T>(), typeof(T).Name);
    }

    // 像 Unity 载入场景那样填字段：对象和组件引用给以字段命名的替身对象，字符串为 ""，列表为空
    void Fill(Component c, string owner)
    {
        // Only fields declared by the component's own class; serialized fields inherited from a
        // base class are left as they are.
        foreach (var f in c.GetType().GetFields(All | BindingFlags.DeclaredOnly))
        {
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
            if (f.GetValue(c) != null) continue;
            Type t = f.FieldType;
            if (t == typeof(string)) f.SetValue(c, "");
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            else if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()))
            {
                // A field name missing from sizes gives n = 0 and so an empty array; "Stats" gives
                // 15 elements labelled Owner.Stats[0] to Owner.Stats[14].
                sizes.TryGetValue(f.Name, out int n);
                var a = Array.CreateInstance(t.GetElementType(), n);
                for (int i = 0; i < n; i++) a.SetValue(Make(t.GetElementType(), f.Name, owner + "." + f.Name + "[" + i + "]"), i);
                f.SetValue(c, a);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) f.SetValue(c, Make(t, f.Name, owner + "." + f.Name));
        }
    }

    object Make(Type t, string name, string label)
    {
        // A sprite is not a scene object: it only takes the label after the first dot, so
        // "Owner.EquipPic[3]" names it "EquipPic[3]".
        if (t == typeof(Sprite)) return new Sprite { name = label.Substring(label.IndexOf('.') + 1) };
        var g = new GameObject(name);
        labels[g] = label;
        if (t == typeof(GameObject))
        {
            g.SetActive(shown.Contains(name));
            return g;
        }
        return g.AddComponent(t);
    }

    /// <summary>跑一条命令（一帧），返回这一帧显示出来的东西</summary>
    public string Run(string line)
    {
        // Splits into at most four words, so the last keeps its spaces: "call X M hi there" gives
        // w[3] = "hi there".
        string[] w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        try
        {
            switch (w[0])
            {
                case "call": Call(w[1], w[2], w.Length > 3 ? w[3] : null); break;
                // Without create, index parts reach only children that already exist, so a click
                // cannot land on a button the game never made.
                case "click": Find(w[1], false).GetComponent<Button>().onClick.Invoke(); break;
                case "set": Set(Find(w[1]), w[2], w.Length > 3 ? w[3] : ""); break;
                case "vars":
                    var v = Get<MyDialogue>().m_flowchart.Variables;
                    v[0].value = w.Length > 1 ? w[1] : "";
                    v[1].value = w.Length > 2 ? w[2] : "";
                    break;
                // The key is queued for the next frame, and Step(1) below runs that frame, where
                // GetKeyUp sees it.
                case "key": Frames.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
                // At least one frame: "wait 0.001" rounds to 0 frames and becomes 1.
                case "wait": frames = Math.Max(1, (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / Frame)); break;
                default: return "unknown command: " + w[0] + "\n";
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException) e = e.InnerException;
            Frames.Report(e);
            // A failed command still runs one frame; Step lists only errors raised during its own
            // frames, so this one is not printed twice.
            return "error: " + e.Message + "\n" + Step(1);
        }
        return Step(frames);
    }

    void Call(string component, string method, string arg)
    {
        Component c = Named(component);
        // 参数以空格分开；只有一个参数的方法拿到整行
        string[] given = arg == null ? new string[0] : arg.Split(' ');
        var methods = c.GetType().GetMethods(All).Where(x => x.Name == method).ToList();
        // Prefers an overload with exactly as many parameters as words; otherwise a one-parameter
        // overload gets the whole text, so "hi there" reaches a one-string method as one value.
        MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == given.Length)
            ?? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && arg != null)
            ?? throw new ArgumentException("no method " + component + "." + method + " with " + given.Length + " argument(s)");
        if (m.GetParameters().Length == 1) given = new[] { arg };
        object[] args = m.GetParameters().Select((p, i) => Convert.ChangeType(given[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        object r = m.Invoke(c, args);
        // A returned enumerator is run as a coroutine on that component; it advances to its first
        // yield at once.
        if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
    }

    /// <summary>路径：Component.field（或 field[i]）后接 /i 子对象，或根路径 Canvas/Cheat</summary>
    public GameObject Find(string path, bool create = true)
    {
        string[] parts = path.Split('/');
        Transform t;
        int dot = parts[0].IndexOf('.');
        if (dot > 0)
        {
            string comp = parts[0].Substring(0, dot), field = parts[0].Substring(dot + 1);
            int index = -1;
            if (field.EndsWith("]"))
            {
                index = int.Parse(field.Substring(field.IndexOf('[') + 1).TrimEnd(']'));
                field = field.Substring(0, field.IndexOf('['));
            }
            Component c = Named(comp);
            object v = c.GetType().GetField(field, All).GetValue(c);
            if (index >= 0) v = ((Array)v).GetValue(index);
            t = v is GameObject g2 ? g2.transform : ((Component)v).transform;
            // With create off, an index past the last child falls through to a name lookup, which
            // throws unless a child has that name.
            for (int i = 1; i < parts.Length; i++)
            {
                // 点击只点游戏建好的按钮；set 可以摆出场景本来就有的对象（如地图上的地点）
                if (int.TryParse(parts[i], out int k) && (create || k < t.childCount)) t = t.GetChild(k);
                else t = t.Find(parts[i]) ?? throw new ArgumentException("nothing at " + path);
            }
            return t.gameObject;
        }
        return GameObject.Find(path);
    }

    static void Set(GameObject g, string member, string value)
    {
        if (member == "name") { g.name = value; return; }
        if (member == "localPosition")
        {
            float[] p = value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            g.transform.localPosition = new Vector3(p[0], p[1], p.Length > 2 ? p[2] : 0);
            return;
        }
        if (member == "active") { g.SetActive(bool.Parse(value)); return; }
        // The first non-Transform component with a field of that name, or a public property, gets
        // the converted value; later components are not touched.
        foreach (var c in g.GetComponents<Component>())
        {
            if (c is Transform) continue;
            FieldInfo f = c.GetType().GetField(member, All);
            PropertyInfo p = c.GetType().GetProperty(member);
            if (f != null) f.SetValue(c, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
            else if (p != null) p.SetValue(c, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
            else continue;
            return;
        }
        // 场景里这里本来就有的控件：玩家在 InputField 里打字，在 Dropdown 里选
        if (member == "text") g.GetComponent<InputField>().text = value;
        else if (member == "value") g.GetComponent<Dropdown>().value = int.Parse(value);
        else throw new ArgumentException("no member " + member + " on " + g.name);
    }

    /// <summary>跑 n 帧，返回变了的 Text 和 Fungus 消息</summary>
    public string Step(int n)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < n && !Quit; i++)
        {
            // Errors are never removed, so the count taken before each frame marks which ones that
            // frame added.
            int errors = Frames.errors.Count;
            Frames.Step(Frame);
            foreach (var e in Frames.errors.Skip(errors)) sb.Append("error: " + e.GetType().Name + ": " + e.Message + "\n");
        }
        // Messages collected since the last Step, including those raised by the command itself,
        // are printed once and cleared.
        foreach (string m in Flowchart.messages) sb.Append("fungus: " + m + "\n");
        Flowchart.messages.Clear();
        foreach (var g in Frames.objects.ToList())
        {
            var text = g.GetComponents<Text>().FirstOrDefault();
            if (text == null) continue;
            if (seen.TryGetValue(text, out string old) && old == text.text) continue;
            // An empty text seen for the first time is recorded silently; a later change back to
            // empty is printed.
            if (old == null && text.text == "") { seen[text] = ""; continue; }
            seen[text] = text.text;
            sb.Append("  " + PathOf(g) + ": " + text.text + "\n");
        }
        if (Quit) sb.Append("(quit)\n");
        return sb.ToString();
    }

    /// <summary>
    /// Walks up from g, writing sibling indices for unlabelled objects until a labelled ancestor
    /// supplies the rest; an unlabelled root gives its name, so Cheat prints as "Canvas/0" when it
    /// is Canvas's first child.
    /// </summary>
    public string PathOf(GameObject g)
    {
        var parts = new List<string>();
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            if (labels.TryGetValue(t.gameObject, out string label)) { parts.Insert(0, label); break; }
            parts.Insert(0, t.parent == null ? t.name : t.GetSiblingIndex().ToString());
        }
        return string.Join("/", parts);
    }
}
