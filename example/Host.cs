// The host's part, which Unity plays on a device: it loads the main scene, runs frames, turns a player's typed
// commands into taps, drags and key presses, and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    /// <summary>
    /// Every frame the host runs advances time by this step, so one second of play is 30 calls to
    /// Engine.Step.
    /// </summary>
    public const float FrameTime = 1 / 30f;
    public const string Help = @"Commands, one a line:
  press TARGET.METHOD [ARG]  a button: TARGET is an object's name (SetActive too) or a component type (the topmost)
  tap NAME[#N] | tap X Y     tap a world object, or a world point
  drag NAME[#N] TARGET[#N] | drag NAME[#N] X Y   drag an object to another object or a world point
  back                       the back key
  wait SECONDS               let time pass
  zoom AMOUNT                the scroll wheel (positive zooms in)
  pan DX DY                  drag the view by DX, DY world units
  quit";

    public bool quit;

    public Host()
    {
        // Hooking Application.quitting means any Application.Quit call, the quit command's
        // included, sets quit, which Program's read loop checks before each line.
        Application.quitting += () => quit = true;
    }

    /// <summary>Loads the main scene and plays the splash.</summary>
    public string Start()
    {
        // Register must come first: it binds MainScene.Build to index 0, the index loaded on the
        // next line.
        MainScene.Register();
        SceneManager.LoadScene(0);
        // Three seconds, 90 frames, outlast the splash, whose coroutine waits 1 s and then 1.5 s
        // before calling ShowIntroStoryAtStart.
        Wait(3);
        return Display();
    }

    public void Wait(float seconds)
    {
        // Stopping half a frame early keeps float drift in t from adding a step: Wait(1) runs
        // exactly 30 steps, and any seconds at or below FrameTime / 2 runs none.
        for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime) Engine.Step(FrameTime);
    }

    /// <summary>Runs one command, then a second of frames, and returns the screen.</summary>
    public string Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Help;
        // Too few words, bad numbers and the ArgumentExceptions from Find and Press all land in
        // the catch; the command then still gets its second of frames and a screen.
        try
        {
            switch (words[0])
            {
                // Every word after the target is joined back into one argument; with no such words
                // the argument is null and Press looks for a method without parameters.
                case "press": Press(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null); break;
                case "tap": Tap(Point(words.Skip(1).ToArray())); break;
                case "drag": Drag(Find(words[1]), Point(words.Skip(2).ToArray())); break;
                case "back": Input.PressKey(KeyCode.Escape); break;
                // Wait returns straight after its own frames, without the extra second the other
                // commands get.
                case "wait": Wait(Number(words[1])); return Display();
                case "zoom": Input.Scroll(Number(words[1])); break;
                case "pan": Pan(Number(words[1]), Number(words[2])); break;
                case "quit": Application.Quit(); return "Bye.";
                default: return Help;
            }
        }
        catch (Exception e)
        {
            // Press calls methods through reflection, which wraps their exceptions in
            // TargetInvocationException; unwrapping logs the game's own exception.
            Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
        }
        Wait(1);
        return Display();
    }

    /// <summary>
    /// InvariantCulture makes the dot the decimal separator whatever the locale; text that is not a
    /// number throws FormatException, which Run catches.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Press(string target, string argument)
    {
        // Splitting at the last dot lets the name itself hold dots; "settingsMenu.SetActive true"
        // gives name settingsMenu, method SetActive and argument "true".
        int dot = target.LastIndexOf('.');
        string name = target.Substring(0, dot), method = target.Substring(dot + 1);
        var active = Transforms();
        // Inactive objects follow the active ones, so a hidden panel such as settingsMenu is still
        // reachable through its GameObject's SetActive.
        var named = active.Concat(Object.FindObjectsOfType<Transform>(true).Where(t => !t.gameObject.activeInHierarchy)).Where(t => t.name == name);
        // Candidates in order: each object with that name, as its GameObject then its components;
        // then, on active objects, components whose type name is the name, reversed so the last in
        // hierarchy order comes first.
        var candidates = named.SelectMany(t => new object[] { t.gameObject }.Concat(Components(t.gameObject)))
            .Concat(active.SelectMany(t => Components(t.gameObject)).Where(c => c.GetType().Name == name).Reverse());
        foreach (var candidate in candidates)
        {
            // GetMethods returns only public methods, and overloads are told apart by parameter
            // count alone, so the first with that name and zero or one parameter wins.
            var m = candidate.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (m == null) continue;
            var parameters = m.GetParameters();
            // Enum parameters take a member name, such as CarSiren for BgMusicEnum; other types go
            // through Convert.ChangeType, so "true" becomes a bool and "3" an int.
            m.Invoke(candidate, parameters.Length == 0 ? null : new[] { parameters[0].ParameterType.IsEnum ? Enum.Parse(parameters[0].ParameterType, argument) : Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) });
            return;
        }
        throw new ArgumentException("Nothing on screen has " + target);
    }

    static IEnumerable<Component> Components(GameObject go) => go.GetComponents<Component>().Where(c => c is not Transform);

    /// <summary>The active transforms in the order of the hierarchy.</summary>
    static List<Transform> Transforms()
    {
        var all = new List<Transform>();
        // Depth-first with the parent before its children; an inactive object ends its whole
        // branch.
        void Add(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            all.Add(t);
            for (int i = 0; i < t.childCount; i++) Add(t.GetChild(i));
        }
        foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Add(root);
        return all;
    }

    static Transform Find(string name)
    {
        var parts = name.Split('#');
        // #N counts active objects of that name in hierarchy order, the index Display prints:
        // Label#2 is the third active Label, and an index past the end gives null.
        var found = Transforms().Where(t => t.name == parts[0]).ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) : 0);
        return found ?? throw new ArgumentException("Nothing on screen is called " + name);
    }

    /// <summary>
    /// "1 2" gives the point (1, 2, 0); any other word count takes the first word as an object name
    /// and uses its world position.
    /// </summary>
    static Vector3 Point(string[] words) =>
        words.Length == 2 ? new Vector3(Number(words[0]), Number(words[1]), 0) : Find(words[0]).position;

    static Vector3 ToScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    void Tap(Vector3 world)
    {
        Input.SetPointer(ToScreen(world), true, true, false);
        Engine.Step(FrameTime);
        Input.SetPointer(ToScreen(world), false, false, true);
        Engine.Step(FrameTime);
    }

    /// <summary>Pointer down on the object, dragged to the point and released there, through the object's own handlers.</summary>
    void Drag(Transform source, Vector3 to)
    {
        // Only a present but disabled Collider refuses the drag; an object with no Collider, such
        // as a UI element, goes ahead.
        if (source.GetComponent<Collider>() is { enabled: false }) throw new ArgumentException(source.name + " does not take the pointer");
        bool onUI = source is RectTransform;
        var data = new PointerEventData(EventSystem.current) { position = ToScreen(source.position) };
        Input.SetPointer(data.position, true, true, false, onUI);
        source.GetComponent<IPointerDownHandler>()?.OnPointerDown(data);
        Engine.Step(FrameTime);
        // The pointer jumps to the target in one frame, so OnDrag runs once, with the end point.
        data.position = ToScreen(to);
        Input.SetPointer(data.position, false, true, false, onUI);
        source.GetComponent<IDragHandler>()?.OnDrag(data);
        Engine.Step(FrameTime);
        Input.SetPointer(data.position, false, false, true, onUI);
        source.GetComponent<IPointerUpHandler>()?.OnPointerUp(data);
        Engine.Step(FrameTime);
    }

    void Pan(float dx, float dy)
    {
        // From the screen centre to where the world point (dx, dy) away in the opposite direction
        // lands; Zoom moves the camera against the pointer, so the view shifts by (dx, dy) while
        // canZoom holds, within Zoom's clamp.
        var from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        var to = ToScreen(Camera.main.ScreenToWorldPoint(from) - new Vector3(dx, dy, 0));
        Input.SetPointer(from, true, true, false);
        Engine.Step(FrameTime);
        for (int i = 1; i <= 5; i++)
        {
            Input.SetPointer(Vector3.MoveTowards(from, to, Vector3.Distance(from, to) * i / 5), false, true, false);
            Engine.Step(FrameTime);
        }
        Input.SetPointer(to, false, false, true);
        Engine.Step(FrameTime);
    }

    /// <summary>What is on screen: the active objects that show a text or a sprite, under their panels; then the status.</summary>
    public static string Display()
    {
        var screen = new StringBuilder();
        var transforms = Transforms();
        var shows = transforms.ToDictionary(t => t, Shows);
        var printed = new HashSet<Transform>();
        foreach (var t in transforms.Where(t => shows[t] != null))
            for (var p = t; p != null && printed.Add(p); p = p.parent) { }
        var sameName = transforms.GroupBy(t => t.name).ToDictionary(g => g.Key, g => g.ToList());
        foreach (var t in transforms.Where(printed.Contains))
        {
            int depth = 0;
            for (var p = t.parent; p != null; p = p.parent) depth++;
            var same = sameName[t.name];
            // The #index appears only when several active objects share the name, counted over all
            // of them as Find does: three Labels print as Label#0, Label#1 and Label#2.
            screen.Append(' ', 2 * depth).Append(t.name).Append(same.Count > 1 ? "#" + same.IndexOf(t) : "").AppendLine(shows[t]);
        }
        var music = AudioManager.Instance.musicSource;
        var sound = AudioManager.Instance.effectsSource.lastOneShot;
        screen.Append($"[coins {MainMenuCotrol.totalCoins} | hints {MainMenuCotrol.numberOfHints} | music {(music.isPlaying ? music.clip.name : "none")}{(music.mute ? " (muted)" : "")} | last sound {sound?.name ?? "none"} | camera {Camera.main.transform.position} size {Camera.main.orthographicSize:0.##}]");
        return screen.ToString();
    }

    /// <summary>
    /// First match wins: a non-empty enabled Text, then an enabled Image with a sprite, then an
    /// enabled SpriteRenderer with a sprite; otherwise null.
    /// </summary>
    static string Shows(Transform t)
    {
        var text = t.GetComponent<Text>();
        if (text != null && text.enabled && text.text.Length > 0) return ": \"" + text.text.Replace("\n", " / ") + "\"";
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) return " [" + image.sprite.name + (image.fillAmount < 1 ? $" filled {image.fillAmount:0.##}" : "") + "]";
        var sprite = t.GetComponent<SpriteRenderer>();
        if (sprite == null || !sprite.enabled || sprite.sprite == null) return null;
        var s = sprite.sprite;
        // The rect is printed only when the sprite covers just part of its texture.
        var cut = s.rect.width != s.texture.width || s.rect.height != s.texture.height ? " rect " + s.rect : "";
        var glow = t.GetComponent<SpriteGlow.SpriteGlowEffect>() != null ? " glowing" : "";
        return $" [{s.name}{cut}] at {(Vector2)t.position} size {(Vector2)sprite.bounds.size}{glow}";
    }
}
