// Stand-in for the Unity player: does the host part of starting the game (data and save folders, the first
// scene's object carrying AppLoader, frames at a fixed 1/30 s) and runs typed commands from standard input:
// wait, click, toggle, type, touch, key, tree, pause, focus, quit. After each command it prints what changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

static class Player
{
    const float Dt = 1f / 30f;

    static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        string src = args.Length > 0 ? args[0] : FindSrc();
        Application.dataPath = Path.GetFullPath(src);
        Application.persistentDataPath = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(src, "..", "run", "save"));
        Directory.CreateDirectory(Application.persistentDataPath);
        new GameObject("AppLoader").AddComponent<SydaTia.Game.AppLoader>();
        Frames(1);
        string line;
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            var before = State();
            try { Run(line); } catch (Exception e) { Console.WriteLine("! " + e.Message); }
            var after = State();
            foreach (var l in before.Except(after)) Console.WriteLine("- " + l);
            foreach (var l in after.Except(before)) Console.WriteLine("+ " + l);
        }
        EngineLoop.Quit();
    }

    static string FindSrc()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) return Path.Combine(d.FullName, "src");
        throw new Exception("src folder not found; pass it as the first argument");
    }

    static void Frames(int n) { for (int i = 0; i < n && !EngineLoop.quitRequested; i++) EngineLoop.Step(Dt); }

    static void Run(string line)
    {
        var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string cmd = p[0], arg = p.Length > 1 ? p[1] : null;
        switch (cmd)
        {
            case "wait": Frames((int)Math.Round(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) / Dt)); return;
            case "click":
                var b = Find(arg).GetComponent<Button>();
                if (b == null || !b.isActiveAndEnabled || !b.interactable) throw new Exception(arg + " is not an active, interactable button");
                // The listeners are invoked directly. In Unity a click reaches them through the
                // EventSystem from pointer input, so here UI lying over the button cannot block
                // the click.
                b.onClick.Invoke();
                break;
            case "toggle": Find(arg).GetComponent<Toggle>().isOn = p[2] == "on"; break;
            case "type": Find(arg).GetComponent<InputField>().text = string.Join(" ", p.Skip(2)); break;
            case "touch":
                HedgehogTeam.EasyTouch.EasyTouch.RaiseTouch(arg, new Vector2(F(p[2]), p.Length > 3 ? F(p[3]) : 0));
                break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Frames(1); break;
            case "tree":
                foreach (var r in arg == null ? EngineLoop.roots.ToArray() : new[] { Find(arg) })
                    if (r.activeInHierarchy) Print(r, 0);
                return;
            case "pause": EngineLoop.SetPause(arg == "on"); break;
            case "focus": EngineLoop.SetFocus(arg == "on"); break;
            default: throw new Exception("unknown command " + cmd);
        }
        Frames(1);
    }

    static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    static IEnumerable<GameObject> Active(GameObject g)
    {
        yield return g;
        foreach (Transform c in g.transform)
            if (c.gameObject.activeSelf) foreach (var x in Active(c.gameObject)) yield return x;
    }

    static List<GameObject> All() => EngineLoop.roots.Where(r => r.activeInHierarchy).SelectMany(Active).ToList();

    static GameObject Find(string path)
    {
        var hits = All().Where(g => { string f = PathOf(g); return f == path || f.EndsWith("/" + path); }).ToList();
        if (hits.Count == 1) return hits[0];
        throw new Exception(hits.Count == 0 ? "no active object " + path : "ambiguous " + path + ": " + string.Join(", ", hits.Select(PathOf)));
    }

    static string Describe(GameObject g)
    {
        var s = new StringBuilder();
        foreach (var t in g.GetComponents<Text>()) s.Append(" \"" + t.text.Replace("\n", "\\n") + "\"");
        foreach (var t in g.GetComponents<InputField>()) s.Append(" input \"" + t.text + "\"");
        foreach (var t in g.GetComponents<Toggle>()) s.Append(t.isOn ? " [on]" : " [off]");
        foreach (var b in g.GetComponents<Button>()) s.Append(b.interactable ? " [button]" : " [button, not interactable]");
        foreach (var t in g.GetComponents<Slider>()) s.Append(" [slider " + t.value + "/" + t.maxValue + "]");
        if (g.GetComponent<Rigidbody2D>() != null) s.Append(" at " + g.transform.localPosition);
        return s.ToString();
    }

    static void Print(GameObject g, int depth)
    {
        Console.WriteLine(new string(' ', depth * 2) + g.name + Describe(g));
        foreach (Transform c in g.transform)
            if (c.gameObject.activeSelf) Print(c.gameObject, depth + 1);
    }

    static HashSet<string> State() => new HashSet<string>(All().Select(g => (g, d: Describe(g))).Where(x => x.d != "").Select(x => PathOf(x.g) + x.d));
}
