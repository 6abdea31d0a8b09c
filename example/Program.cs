// The start: registers the scenes, loads the main menu, then runs the commands read from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program {

    static void Main() {
        // Invariant culture makes float.Parse and ToString("0.0") use a dot whatever the machine's
        // locale, so scripted input and printed output do not vary.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.PrefsFile = "PlayerPrefs.txt";
        Common.register();
        Host.LoadScene("mainmenu");
        Host.Step(1);
        string line;
        while ((line = Console.ReadLine()) != null) {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try {
                // Runs of spaces count as one, so "frames   10" splits into "frames" and "10". A
                // missing argument throws, and the catch below reports it and goes on with the
                // next line.
                run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            } catch (Exception e) {
                // Methods called by reflection in click wrap their exceptions, so the inner one is
                // reported. Standard output gets a one-line message and standard error gets the
                // full trace.
                if (e is TargetInvocationException) e = e.InnerException;
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            }
        }
    }

    static void run(string[] a) {
        switch (a[0]) {
            case "scene": Host.LoadScene(a[1]); break;
            case "frames": Host.Step(int.Parse(a[1])); break;
            case "key": Host.PressKey(Enum.Parse<KeyCode>(a[1], true)); break;
            case "axis": Host.SetAxis(a[1], float.Parse(a[2])); break;
            case "tilt": Host.Tilt(float.Parse(a[1])); break;
            // Words after the method name are joined back with single spaces into one argument.
            case "click": click(a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null); break;
            case "ad": RiseSdk.rewardAd = Enum.Parse<RiseSdk.RewardAd>(a[1], true); break;
            case "show": show(); break;
            default: Console.WriteLine("error: unknown command " + a[0]); break;
        }
    }

    // What a UI button does: calls Type.method, static or on the active component of that type.
    static void click(string what, string arg) {
        int dot = what.LastIndexOf('.');
        // Everything before the last dot is the full type name in Assembly-CSharp; with no dot the
        // type is null and the command ends with "no method".
        Type type = dot < 0 ? null : Assembly.Load("Assembly-CSharp").GetType(what.Substring(0, dot));
        int n = arg == null ? 0 : 1;
        // n is 0 or 1. The first public method of that name is taken whose required parameter
        // count is at most n and whose total parameter count is at least n; with an argument,
        // M(int a, int b = 2) matches and b gets 2.
        MethodInfo m = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == what.Substring(dot + 1) && x.GetParameters().Count(p => !p.IsOptional) <= n && n <= x.GetParameters().Length);
        if (m == null) { Console.WriteLine("error: no method " + what); return; }
        // Instance methods run on the object FindObjectOfType returns.
        object target = m.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type);
        if (!m.IsStatic && target == null) { Console.WriteLine("error: no active " + type.Name); return; }
        object[] args = m.GetParameters().Select((p, i) => i < n ? convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
        m.Invoke(target, args);
    }

    static object convert(string s, Type t) {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // Event-data parameters get a pointer event whose delta x is the number given, so an
        // argument of 30 becomes a delta of (30, 0).
        if (typeof(BaseEventData).IsAssignableFrom(t)) return new PointerEventData(null) { delta = new Vector2(float.Parse(s), 0) };
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    // What the screen shows: the active panels, the active labels' text, the fill and colour of the active bars, the road in a race, the player's coins and tickets.
    static void show() {
        var live = Host.Objects().Where(g => g.activeInHierarchy).ToList();
        Console.WriteLine("panels: " + string.Join(", ", live.Where(g => g.name.EndsWith("Panel")).Select(g => g.name)));
        foreach (GameObject g in live) {
            foreach (Text t in g.GetComponents<Text>())
                if (!string.IsNullOrEmpty(t.text)) Console.WriteLine(t.name + ": " + t.text.Replace("\n", " | "));
            foreach (Image i in g.GetComponents<Image>())
                if (i.type == Image.Type.Filled) Console.WriteLine(i.name + ": fill " + i.fillAmount.ToString("0.00") + " " + i.color);
        }
        // The road, as the camera would show it: the car's x and the traffic up to 100 m ahead.
        if (CarController.instance != null) {
            Vector3 car = CarController.instance.transform.position;
            string road = "road: car x " + car.x.ToString("0.0") + " | traffic";
            foreach (Transform ai in TrafficController.instance.transform) {
                float ahead = ai.position.z - car.z;
                // Only cars from 5 m behind to 100 m ahead are listed: with the car at z 200, a
                // traffic car at z 250 prints "in 50 m".
                if (ahead > -5f && ahead < 100f) road += " x " + ai.position.x.ToString("0.0") + " in " + ahead.ToString("0") + " m,";
            }
            Console.WriteLine(road);
        }
        if (DataController.instance != null) Console.WriteLine("coins " + DataController.instance.coins + "  tickets " + DataController.instance.tickets);
    }
}
