// Plays input lines against the scene: the finger, the buttons, the dialogs, and what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps the engine for one game. Each call to Do plays one input line, advancing frames as that
/// line needs, and writes results to the output.
/// </summary>
public class Session
{
    readonly TextWriter output;

    public Session(TextWriter output, string dataPath = null, int seed = 1)
    {
        this.output = output;
        // The engine is reset before anything else. The data path and seed are then set before
        // LoadScene, so anything read or randomized while the scene is built already uses them.
        Engine.Reset();
        Debug.Writer = output;
        if (dataPath != null) Application.persistentDataPath = Path.GetFullPath(dataPath);
        UnityEngine.Random.InitState(seed);
        Engine.LoadScene(Scene.Build);
        Engine.Frame();
    }

    /// <summary>Plays one line; false once the game has quit.</summary>
    public bool Do(string line)
    {
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with "#" are skipped.
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        // Numbers are parsed with the invariant culture, so "0.5" reads the same in every locale.
        // A missing word throws.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait": Engine.Run(F(1)); break;
            case "tap": Touch(new[] { new Vector2(F(1), F(2)) }); break;
            // Numbers are taken in pairs, and an unpaired last number is dropped. For example, 5
            // numbers give (5-1)/2 = 2 points.
            case "swipe": Touch(Enumerable.Range(0, (w.Length - 1) / 2).Select(i => new Vector2(F(1 + 2 * i), F(2 + 2 * i))).ToArray()); break;
            case "click": Click(w[1], w[2], w.Length > 3 ? w[3] : null); break;
            case "set": Set(w[1], w[2]); break;
            // A frame runs whether or not a matching button was pressed.
            case "alert": if (!Alert.Press(string.Join(" ", w.Skip(1)))) output.WriteLine("no open dialog has that button"); Engine.Frame(); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1], true)); Engine.Frame(); break;
            case "tilt": Input.acceleration = new Vector3(F(1), F(2), F(3)); Engine.Frame(); break;
            case "screen": output.Write(Screen()); break;
            // Returning false tells Program to stop reading lines.
            case "quit": Engine.Quit(); output.WriteLine("quit"); return false;
            default: output.WriteLine("lines: wait S | tap X Y | swipe X1 Y1 X2 Y2 [X Y ...] | click PATH METHOD [ARG] | set PATH VALUE | alert LABEL | key K | tilt X Y Z | screen | quit"); break;
        }
        return true;
    }

    static Vector3 ToScreen(Vector2 world) => Camera.main.WorldToScreenPoint(world);

    // A finger down at the first point, dragged through the others a few frames a unit, then lifted.
    static void Touch(Vector2[] points)
    {
        Input.SetMouse(ToScreen(points[0]), true);
        Engine.Frame();
        for (int i = 1; i < points.Length; i++)
        {
            // The finger moves in steps of at most 0.25 world units, with at least one step. For
            // example, (0,0) to (1,0) takes 4 frames at x = 0.25, 0.5, 0.75 and 1. A one-point tap
            // is just a down frame and an up frame.
            int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(points[i - 1], points[i]) / 0.25f));
            for (int s = 1; s <= steps; s++)
            {
                Input.SetMouse(ToScreen(Vector2.Lerp(points[i - 1], points[i], (float)s / steps)), true);
                Engine.Frame();
            }
        }
        // The finger is lifted where it last was.
        Input.SetMouse(Input.mousePosition, false);
        Engine.Frame();
    }

    /// <summary>The object at a path of names or child indices, as "Shop/Panels/0/0/2".</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        // The first part must name a root object.
        var t = Engine.Roots.FirstOrDefault(r => r.name == parts[0])?.transform;
        foreach (var part in parts.Skip(1))
        {
            if (t == null) return null;
            // A numeric part is always read as a child index, and an index out of range gives
            // null. A child whose name is all digits therefore cannot be reached by name.
            t = int.TryParse(part, out int i) ? (i < t.childCount ? t.GetChild(i) : null) : t.Find(part);
        }
        return t?.gameObject;
    }

    GameObject Shown(string path)
    {
        var go = Find(path);
        // The lookup prints why it failed and returns null in both failure cases.
        if (go == null) output.WriteLine("nothing at " + path);
        else if (!Visible(go.transform)) output.WriteLine(path + " is not on screen");
        else return go;
        return null;
    }

    void Click(string path, string method, string arg)
    {
        // A frame runs even when nothing was found.
        if (Shown(path) is GameObject go) Engine.SendMessage(go, method, arg);
        Engine.Frame();
    }

    void Set(string path, string value)
    {
        if (Shown(path) is GameObject go)
        {
            // Controls are tried in order: slider, then toggle, then dropdown. A toggle turns on
            // for "1", "on" or "true" in any case, and any other value turns it off.
            if (go.GetComponent<Slider>() is Slider s) s.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<Toggle>() is Toggle t) t.isOn = value == "1" || value.ToLowerInvariant() == "true" || value == "on";
            else if (go.GetComponent<Dropdown>() is Dropdown d) d.value = int.Parse(value);
            else output.WriteLine(path + " is not a slider, toggle or dropdown");
        }
        Engine.Frame();
    }

    static bool Visible(Transform t) =>
        t.gameObject.activeInHierarchy && (t.GetComponent<CanvasGroup>()?.alpha ?? 1) > 0 && (t.parent == null || Visible(t.parent));

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>What the screen shows: panels and texts, lives, the eye, the gauges, GUI labels, dialogs, and what can be touched.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        var game = GameplayController.instance;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "-- time {0:F1}s, {1}, lives {2}, coins {3}",
            Time.time, game.gameState, EyeIris.instance.lives, game.playerStatus.numberOfCoins));
        // Only visible objects feed the panel, text and message lists.
        var live = Engine.Objects.Where(o => Visible(o.transform)).ToList();
        sb.AppendLine("panels: " + string.Join(", ", live.Where(o => o.GetComponent<CanvasGroup>() != null).Select(o => PathOf(o.transform))));
        foreach (var text in live.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != "" && t.color.a > 0))
            sb.AppendLine("  " + PathOf(text.transform) + ": " + text.text.Replace("\n", " "));
        // Animators directly under the combo panel count as messages, except those on combo texts.
        foreach (var message in live.Select(o => o.GetComponent<Animator>()).Where(a => a != null && a.GetComponent<ComboText>() == null && a.transform.parent == PointsController.instance.PointsComboPanel.transform))
            sb.AppendLine("  message: " + Messages[Math.Min(message.GetInteger("MessageType"), Messages.Length - 1)] + (message.GetComponentInChildren<Text>()?.text is string s && s != "" ? " " + s : ""));
        var hearts = GameUI.instance.lifePanel.Cast<Transform>().Where(h => h.gameObject.activeInHierarchy).Select(h => h.GetComponent<Image>().sprite.name);
        sb.AppendLine("hearts: " + string.Join(" ", hearts));
        var looks = EyeVisuals.instance;
        // The look direction is the iris's forward vector projected onto x and y, then normalized.
        var towards = ((Vector2)(UnityEngine.Object.FindObjectOfType<EyeLookAt>().transform.rotation * Vector3.forward)).normalized;
        var tilt = UnityEngine.Object.FindObjectOfType<AccJoystick>().accVisualizer.position;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "eye: towards ({0:F2}, {1:F2}), tilt ({2:F2}, {3:F2}), lid {4}, veins {5}, wearing {6} / {7} / {8}",
            towards.x, towards.y, tilt.x, tilt.y,
            ((SkinnedMeshRenderer)looks.skinRenderer).GetBlendShapeWeight(0) > 50 ? "closed" : "open",
            EyeVeins.instance.GetComponent<Animator>().LastTrigger == "veins_show" ? "shown" : "hidden",
            looks.irisRenderer.material.name, looks.skinRenderer.material.name, WeaponVisuals.instance.weaponMainImage.sprite.name));
        var ui = GameUI.instance;
        // The gauges are printed only while the game screen is visible.
        if (Visible(ui.transform)) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gauges: cream {0:F0}%, kill drop {1}", ui.WallCurrent.fillAmount * 100,
            ui.killDropsAnimator.GetBool("Ready") ? "ready" : (ui.killDropsLoadingImage.fillAmount * 100).ToString("F0", CultureInfo.InvariantCulture) + "%"));
        foreach (var label in Engine.DrawGUI()) sb.AppendLine("label: " + label);
        foreach (var title in Alert.OpenTitles) sb.AppendLine("dialog: " + title);
        // Only enabled circle colliders on enemies or the menu spider are listed, and "(Clone)" is
        // stripped from their names.
        foreach (var col in Engine.Objects.Select(o => o.GetComponent<CircleCollider2D>()).Where(c => c != null && c.enabled && (c.GetComponent<Enemy>() != null || c.GetComponent<MenuSpider>() != null)))
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "touchable: {0} at ({1:F2}, {2:F2})", col.name.Replace("(Clone)", ""), col.transform.position.x, col.transform.position.y));
        return sb.ToString();
    }

    /// <summary>
    /// Indexed by each message's MessageType.
    /// </summary>
    static readonly string[] Messages = { "shockwave points", "new best combo!", "new best wave!", "new best score!", "killer time!" };
}
