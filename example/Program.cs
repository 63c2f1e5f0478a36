// The start: the host's part and no more. It lays out each scene's objects as the scripts look
// them up, runs the frames on the engine stand-in and takes typed commands.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Reads one command per console line and prints the resulting screen after each one. It stops
    /// when input ends and ReadLine returns null.
    /// </summary>
    static void Main()
    {
        Start();
        Console.WriteLine(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    // A new engine with the menu loaded.
    public static void Start()
    {
        // Reset empties the object list, coroutines, held axes and saved prefs. The build callback
        // must be set before any load, because Frame calls it without a null check.
        Engine.Reset();
        Engine.buildScene = Build;
        SceneManager.LoadSceneAsync("MainMenu");
        // The first frame has no scripts yet and builds the menu at its end, waking its scripts
        // with Awake and Start. The second frame runs their first Update, so the menu's texts are
        // filled before Show reads them.
        Engine.Frame();
        Engine.Frame();
    }

    // One command, then what a player would see.
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // An empty or all-space line leaves words empty, so words[0] throws inside the try and
            // comes back as an error line instead of ending the loop.
            switch (words[0])
            {
                case "click":
                    // Searches active objects in list order, then each object's components, for
                    // the first script that itself declares a public instance method of that name.
                    // DeclaredOnly keeps inherited members such as StartCoroutine from matching.
                    var script = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                        .FirstOrDefault(c => c is MonoBehaviour && c.GetType().GetMethod(words[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null)
                        ?? throw new MissingMethodException("no active script has a method " + words[1]);
                    // The method is called with no arguments. Anything it throws arrives wrapped
                    // by reflection, which the catch below unwraps.
                    script.GetType().GetMethod(words[1]).Invoke(script, null);
                    break;
                case "key":
                    // Only the stub KeyCode's names, Space and Escape, parse. The key counts as
                    // down only in the next frame, since Frame clears the set at its end.
                    Input.down.Add(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "axis":
                    // An axis stays held until it is set again or Reset. No frame runs here, so
                    // its effect shows only after a later click, key or run.
                    Input.axes[words[1]] = float.Parse(words[2]);
                    return Show();
                case "run":
                    // Each second becomes 50 frames, rounded: run 0.9 gives 45 frames and run 1.5
                    // gives 75. Zero or a negative number runs none.
                    for (int i = (int)Math.Round(float.Parse(words[1]) * 50); i > 0; i--)
                    {
                        Engine.Frame();
                    }
                    return Show();
                default:
                    return "error: unknown command " + words[0];
            }
        }
        catch (Exception e)
        {
            return "error: " + (e.InnerException ?? e).Message;
        }
        // The press, then a frame for the scripts to show it.
        Engine.Frame();
        // A scene load asked for in the first frame is built and woken at that frame's end, so
        // this second frame is the new scene's first Update.
        Engine.Frame();
        return Show();
    }

    /// <summary>
    /// Lists active objects in creation order. An object with text shows that text, with Text
    /// checked before TextMeshProUGUI; a body shows its position to two decimals; an object with
    /// nothing but its Transform shows as a panel; anything else is left out. Sounds played since
    /// the last call come after, then are cleared so each is listed once.
    /// </summary>
    static string Show()
    {
        var s = new StringBuilder("scene " + SceneManager.GetActiveScene().name);
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<Text>()?.text ?? o.GetComponent<TextMeshProUGUI>()?.text;
            var p = o.transform.position;
            if (text != null)
            {
                s.Append($"\n  {o.name}: {text}");
            }
            else if (o.GetComponent<Rigidbody2D>() != null)
            {
                s.Append($"\n  {o.name} at ({p.x:0.00}, {p.y:0.00})");
            }
            else if (o.components.Count == 1)
            {
                s.Append("\n  panel " + o.name);
            }
        }
        // The instance tests false when unset or destroyed, through the stub Object's bool
        // conversion.
        if (AudioManager.instance)
        {
            foreach (var (clip, volume) in AudioManager.instance.audioSource.played)
            {
                s.Append($"\n  sound {clip.name} at volume {volume}");
            }
            AudioManager.instance.audioSource.played.Clear();
        }
        return s.ToString();
    }

    /// <summary>
    /// The GameObject constructor adds itself to Engine.objects, so the order of Make calls is the
    /// order Find searches and Show lists. An inactive parent hides its children through
    /// activeInHierarchy.
    /// </summary>
    static GameObject Make(string name, bool active = true, GameObject parent = null)
    {
        var o = new GameObject(name);
        o.SetActive(active);
        if (parent != null)
        {
            o.transform.SetParent(parent.transform);
        }
        return o;
    }

    /// <summary>
    /// Overlap takes half of each size on either side of the position, so width and height here are
    /// full extents.
    /// </summary>
    static GameObject Box(string name, float x, float y, float width, float height, bool isTrigger = false)
    {
        var o = Make(name);
        o.transform.position = new Vector3(x, y);
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return o;
    }

    static GameObject Body(string name, float x, float height)
    {
        var o = Box(name, x, 0, 0.5f, height);
        o.AddComponent<Rigidbody2D>();
        return o;
    }

    /// <summary>
    /// Called by Engine.Frame after every root object not kept across loads is destroyed. Apart
    /// from the menu, no scene lays out paddles or an AudioManager, so the game scenes have these
    /// only if they were kept from the menu.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "MainMenu")
        {
            foreach (var (name, x) in new[] { ("Player", -8f), ("Player2", 8f) })
            {
                var paddle = Body(name, x, 2.5f);
                // child 0 the paddle's art (a blank placeholder), child 1 its arrow tag
                Make(name + "Art", false, paddle);
                Make(name + "Arrows", false, paddle);
                // The left paddle at x -8 gets number 1 and the right one gets 2.
                paddle.AddComponent<Player>().playerNumber = x < 0 ? "1" : "2";
            }
            var audio = Make("AudioManager");
            audio.AddComponent<AudioSource>();
            // blank placeholders, in the order of AudioManager's comment
            audio.AddComponent<AudioManager>().audioClips = new[] { "gameOver", "pong1", "pong2", "pong3", "score1", "score2", "explode" }
                .Select(n => new AudioClip { name = n }).ToArray();
            var menu = Make("Menu").AddComponent<MainMenu>();
            menu.howToPlayUI = Make("HowToPlayUI", false);
            menu.howToPlayUL = Make("HowToPlayUL", false);
            menu.mainMenuUI = Make("MainMenuUI");
            menu.mainMenuUL = Make("MainMenuUL");
            menu.cpuUI = Make("CPUUI", false);
            menu.cpuUL = Make("CPUUL", false);
            menu.soundText = Make("SoundText").AddComponent<TextMeshProUGUI>();
            return;
        }
        var gm = Make("GameManager").AddComponent<GameManager>();
        // Every scene but 2P, so 1P and Wall, counts as single player.
        gm.isSinglePlayer = scene != "2P";
        gm.score1Text = Make("Score1").AddComponent<Text>();
        // Wall has no second score, so score2Text stays null there.
        if (scene != "Wall")
        {
            gm.score2Text = Make("Score2").AddComponent<Text>();
        }
        gm.win1 = Make("Win1", false);
        gm.win2 = Make("Win2", false);
        gm.gameOverUI = Make("GameOverUI", false);
        gm.pauseUI = Make("PauseUI", false);
        gm.wallGameOver = Make("WallGameOver", false);
        // The three wall panels hang under WallGameOver, so WallScore, though active itself, shows
        // only once WallGameOver is activated.
        gm.wallNewScore = Make("WallNewScore", false, gm.wallGameOver);
        gm.wallOldScore = Make("WallOldScore", false, gm.wallGameOver);
        gm.wallScore = Make("WallScore", true, gm.wallGameOver).AddComponent<TextMeshProUGUI>();
        // the prefab: out of the scene until GameManager instantiates it
        gm.ball = Body("Ball", 0, 0.5f);
        gm.ball.AddComponent<Ball>();
        // Out of the list, the prefab is never found, moved, woken or destroyed by a scene change.
        // Only its clones, named Ball(Clone), take part.
        Engine.objects.Remove(gm.ball);
        if (scene == "1P")
        {
            Body("CPU", 8, 2.5f).AddComponent<CPU>().difficultyText = Make("DifficultyText").AddComponent<TextMeshProUGUI>();
        }
        // With the ball 0.5 high, it meets a border once its centre passes y = 4.75 or -4.75,
        // since |dy| times 2 must be under 1 + 0.5.
        Box("TopBorder", 0, 5.5f, 20, 1);
        Box("BottomBorder", 0, -5.5f, 20, 1);
        // the goals behind the paddles; in "Wall" a wall stands on player 2's side instead
        Box("Goal1", -10.5f, 0, 2, 12, true);
        if (scene == "Wall")
        {
            // The wall spans x 8 to 9, so the ball meets it at centre x 7.75, in place of 2P's
            // Goal2.
            Box("Wall", 8.5f, 0, 1, 10);
        }
        else
        {
            Box("Goal2", 10.5f, 0, 2, 12, true);
        }
    }
}
