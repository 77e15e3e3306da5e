// The start: does the Unity player's part and no more. It registers the scenes, loads MainMenu,
// runs the frames at a fixed 60 a second of game time and feeds typed input, one command a line:
//   press KEY | hold KEY SECONDS | click NAME [X Y] | drag NAME X1 Y1 X2 Y2 | set NAME VALUE
//   wait SECONDS | overlay on|off | show | quit
// Save data, settings and leaderboards go under the data folder: the first argument, else Data beside the program.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelnoLio.RagdollTemplate.Scripts.Tools;

public static class Program {
    public static int Main(string[] args) {
        Start(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"));
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null) Execute(line);
        Application.Quit();
        return 0;
    }

    public static void Start(string dataPath) {
        Engine.Reset();
        SteamStandIn.Reset();
        Application.dataPath = dataPath;
        Scenes.Register();
        Engine.Start("MainMenu");
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    static bool IsNumber(string s) { float f; return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

    public static void Execute(string line) {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try {
            switch (w[0]) {
                case "press": Press(Key(w[1])); break;
                case "hold":
                    Input.SetKey(Key(w[1]), true);
                    Engine.Run(Number(w[2]));
                    Input.SetKey(Key(w[1]), false);
                    break;
                case "click":
                    bool at = w.Length > 3 && IsNumber(w[w.Length - 1]) && IsNumber(w[w.Length - 2]);
                    Click(Find(w, at ? 2 : 0), at ? new Vector2(Number(w[w.Length - 2]), Number(w[w.Length - 1])) : (Vector2?)null);
                    break;
                case "drag":
                    int n = w.Length;
                    Drag(Find(w, 4), new Vector2(Number(w[n - 4]), Number(w[n - 3])), new Vector2(Number(w[n - 2]), Number(w[n - 1])));
                    break;
                case "set": SetValue(Find(w, 1), w[w.Length - 1]); break;
                case "wait": Engine.Run(Number(w[1])); break;
                case "overlay": SteamStandIn.SetOverlay(w[1] == "on"); Engine.Frame(); break;
                case "show": Console.Write(Show()); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("Unknown command: " + w[0]); break;
            }
        } catch (IndexOutOfRangeException) {
            Console.WriteLine("Missing value for: " + line);
        } catch (FormatException) {
            Console.WriteLine("Not a number in: " + line);
        } catch (ArgumentException e) {
            Console.WriteLine(e.Message);
        }
    }

    static KeyCode Key(string name) {
        KeyCode k;
        if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
        if (!name.All(char.IsDigit) && Enum.TryParse(name, true, out k)) return k;
        throw new ArgumentException("Unknown key: " + name);
    }

    static void Press(KeyCode key) {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
        Engine.Frame();
    }

    // A name may hold spaces: it is the words between the command and its trailing values.
    static GameObject Find(string[] words, int trailing) {
        if (words.Length < 2 + trailing) throw new IndexOutOfRangeException();
        string name = string.Join(" ", words.Skip(1).Take(words.Length - 1 - trailing));
        GameObject go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("No such object on screen: " + name);
        return go;
    }

    // A UI element's pixel (x, y), counted from its lower left corner, in screen pixels.
    static Vector2 Screen(GameObject go, Vector2 local) {
        Vector2 size = ((RectTransform)go.transform).sizeDelta;
        return new Vector2(go.transform.position.x - size.x / 2 + local.x, go.transform.position.y - size.y / 2 + local.y);
    }

    static PointerEventData Pointer(Vector2 position) {
        return new PointerEventData(EventSystem.current) { position = position, button = PointerEventData.InputButton.Left };
    }

    static void Click(GameObject go, Vector2? at) {
        Button button = go.GetComponent<Button>();
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        if (button != null && !button.interactable) Console.WriteLine(go.name + " is not interactable");
        else if (handlers.Length > 0) {
            Vector2 size = go.transform is RectTransform r ? r.sizeDelta : Vector2.zero;
            PointerEventData e = Pointer(Screen(go, at ?? size / 2));
            foreach (IPointerClickHandler h in handlers) h.OnPointerClick(e);
        } else if (go.GetComponentInChildren<Collider>() != null && Camera.main != null) {
            // A mouse click on a scene object, through the camera.
            Collider c = go.GetComponentInChildren<Collider>();
            Vector3 p = Camera.main.WorldToScreenPoint(c.transform.TransformPoint(c.center));
            Input.SetMouse(p, true);
            Engine.Frame();
            Input.SetMouse(p, false);
        } else {
            Console.WriteLine(go.name + " takes no clicks");
            return;
        }
        // A scene the click loads is there at the end of this frame and has its Start in the next.
        Engine.Frame();
        Engine.Frame();
    }

    static void Drag(GameObject go, Vector2 from, Vector2 to) {
        IDragHandler[] handlers = go.GetComponents<IDragHandler>();
        if (handlers.Length == 0) { Console.WriteLine(go.name + " takes no drags"); return; }
        int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to) / 4));
        for (int i = 0; i <= steps; i++) {
            PointerEventData e = Pointer(Screen(go, Vector2.Lerp(from, to, (float)i / steps)));
            foreach (IDragHandler h in handlers) h.OnDrag(e);
        }
        Engine.Frame();
    }

    static void SetValue(GameObject go, string value) {
        if (go.GetComponent<Slider>() != null) go.GetComponent<Slider>().value = Number(value);
        else if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().isOn = value == "on" || value == "true" || value == "1";
        else if (go.GetComponent<Dropdown>() != null) go.GetComponent<Dropdown>().value = (int)Number(value);
        else { Console.WriteLine(go.name + " takes no value"); return; }
        Engine.Frame();
    }

    // What the screen would show: the loaded scenes, each active UI element and the Player.
    public static string Show() {
        var o = new StringWriter();
        o.WriteLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name
            + (SceneManager.GetSceneAt(i).name == SceneManager.GetActiveScene().name ? " (active)" : ""))));
        foreach (Behaviour ui in UnityEngine.Object.FindObjectsOfType<Behaviour>()) {
            if (!ui.isActiveAndEnabled) continue;
            Canvas canvas = ui.GetComponentInParent<Canvas>();
            if (canvas != null && !canvas.enabled) continue;
            string what = null;
            if (ui is Text t && ui.GetComponentInParent<Button>() == null) what = "\"" + t.text + "\"";
            else if (ui is Button b) {
                Text label = b.GetComponentInChildren<Text>();
                what = "[button \"" + label?.text + "\"" + (label != null && label.color != Color.white ? ", " + label.color : "") + (b.interactable ? "]" : ", not interactable]");
            }
            else if (ui is Slider s) what = "[slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture) + "]";
            else if (ui is Toggle g) what = "[toggle " + (g.isOn ? "on]" : "off]");
            else if (ui is Dropdown d) what = "[dropdown " + d.value + (d.options.Count > d.value ? ": " + d.options[d.value].text : "") + "]";
            else if (ui is Image im) what = "[image fill " + im.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + "]";
            else if (ui is RawImage raw && raw.texture != null) what = "[image " + raw.texture.width + "x" + raw.texture.height + "]";
            else if (ui is RawImage plain && plain.color != Color.white) what = "[colour " + plain.color + "]";
            if (what != null) o.WriteLine("  " + ui.name + ": " + what);
        }
        foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>())
            if (r.sharedMaterial?.mainTexture != null) o.WriteLine("  " + r.name + ": [painted " + r.sharedMaterial.mainTexture.width + "x" + r.sharedMaterial.mainTexture.height + "]");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null) o.WriteLine("player: " + player.transform.position);
        BzFreeLookCam rig = UnityEngine.Object.FindObjectOfType<BzFreeLookCam>();
        if (rig?.Pivot != null && Camera.main != null)
            o.WriteLine("camera: " + Vector3.Distance(Camera.main.transform.position, rig.Pivot.position).ToString("0.00", CultureInfo.InvariantCulture) + " m from the pivot");
        return o.ToString();
    }
}
