// The example host doing Unity's part: it registers the scenes built in code (placeholder art), creates the
// persistent objects, loads the first scene and runs the frames on the player's input, one command a line:
//   wait N                      N frames
//   hold N NAME[=VALUE] ...     buttons (or axes at VALUE, default 1) held for N frames, then released
//   press NAME                  a button held for one frame
//   key KEYCODE                 a key pressed for one frame (e.g. key BackQuote shows the debug toolbar)
//   click LABEL                 clicks the debug toolbar's button whose label starts so, for one frame
//   slide VALUE                 drags the debug toolbar's slider to VALUE, for one frame
//   show                        what is on screen
// Blank lines and lines starting with # are skipped. It ends at the input's end or when the game quits.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;

static class Program
{
    internal static void Main()
    {
        // Tests and tries keep their saves elsewhere
        string dataPath = Environment.GetEnvironmentVariable("BEATEMUP_DATA");
        if (!string.IsNullOrEmpty(dataPath))
        {
            Application.persistentDataPath = dataPath;
        }

        Assets.LoadPrefabs();
        Scenes.Register();
        Scenes.CreatePersistent();
        SceneManager.LoadScene("Intro");
        Host.Step();

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "wait":
                    Run(int.Parse(words[1]));
                    break;
                case "hold":
                    for (int i = 2; i < words.Length; i++)
                    {
                        string[] nameValue = words[i].Split('=');
                        Input.Hold(nameValue[0], nameValue.Length > 1 ? float.Parse(nameValue[1], CultureInfo.InvariantCulture) : 1);
                    }
                    Run(int.Parse(words[1]));
                    for (int i = 2; i < words.Length; i++)
                    {
                        Input.Release(words[i].Split('=')[0]);
                    }
                    break;
                case "press":
                    Input.Hold(words[1]);
                    Run(1);
                    Input.Release(words[1]);
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                    Run(1);
                    break;
                case "click":
                    GUI.Click(line.Substring(words[0].Length).Trim());
                    Run(1);
                    break;
                case "slide":
                    GUI.Slide(float.Parse(words[1], CultureInfo.InvariantCulture));
                    Run(1);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Host.QuitRequested; i++)
        {
            Host.Step();
        }
    }

    // The scene's name, the open menu, then each object that plays a part, and the player's progress
    static void Show()
    {
        Console.WriteLine("[" + Time.frameCount + "] scene " + SceneManager.GetActiveScene().name);

        UIMenu menu = UIMenu.Top;
        if (menu != null)
        {
            Console.WriteLine("  menu " + menu.name + Focused(menu));
        }

        foreach (GameObject go in Host.ActiveObjects())
        {
            string about = About(go);
            if (about != null)
            {
                Vector3 p = go.transform.position;
                Console.WriteLine("  " + go.name + " (" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture) + ")" + about);
            }
        }

        SaveData save = SaveDataManager.ActiveSave;
        int level = PlayerActor.Instance != null ? PlayerActor.Instance.Level : save.level;
        Console.WriteLine("  player level " + level + ", free skill points " + save.freeSkillPoints + ", completed levels [" + string.Join(", ", save.completedLevels) + "]");
    }

    // What the object shows, or null for an object that plays no part on screen (UI plumbing, markers)
    static string About(GameObject go)
    {
        StringBuilder about = new StringBuilder();
        SkeletonAnimation skeleton = go.GetComponent<SkeletonAnimation>() == null ? go.GetComponentInChildren<SkeletonAnimation>() : null;
        Actor actor = go.GetComponent<Actor>();
        LevelMapNode node = go.GetComponent<LevelMapNode>();
        SaveDataVisualizer slot = go.GetComponent<SaveDataVisualizer>();
        Cinematic cinematic = go.GetComponent<Cinematic>();
        Credits credits = go.GetComponent<Credits>();
        IntroLoader intro = go.GetComponent<IntroLoader>();
        LevelMapIndicator indicator = go.GetComponent<LevelMapIndicator>();

        if (skeleton != null && skeleton.state.GetCurrent(0) != null)
        {
            about.Append(" " + skeleton.state.GetCurrent(0).Animation.Name);
        }
        if (actor != null && actor.type != Actor.ActorType.None)
        {
            about.Append(" health " + actor.Health + "/" + actor.MaxHealth + (actor.IsDead ? " dead" : ""));
        }
        else if (actor != null)
        {
            about.Append(" destructible");
        }
        else if (go.GetComponent<EnemyCorpse>() != null)
        {
            about.Append(" corpse");
        }
        else if (node != null)
        {
            about.Append((node.Unlocked ? " unlocked" : " locked") + (node.Completed ? " completed" : "") + (node.highlightVisuals.activeSelf ? " focused" : ""));
        }
        else if (slot != null)
        {
            about.Append(" \"" + slot.label.text.Replace("\n", " ") + "\"" + (slot.highlight.activeSelf ? " focused" : ""));
        }
        else if (cinematic != null || credits != null)
        {
            about.Append((cinematic != null ? cinematic.skipKey : credits.skipKey).activeSelf ? " skip key shown" : "");
        }
        else if (intro != null)
        {
            about.Append(" logo alpha " + intro.logoImage.color.a.ToString("0.00", CultureInfo.InvariantCulture));
        }
        else if (indicator != null)
        {
            about.Append(" " + indicator.indicatorBubble.GetComponent<SpriteRenderer>().sprite);
        }
        else if (go.GetComponent<Pickup>() == null && go.GetComponent<SpikeTrap>() == null && go.GetComponent<Trap>() == null
            && go.GetComponent<Stairs>() == null && go.GetComponent<Projectile>() == null && go.GetComponent<Shockwave>() == null
            && go.GetComponent<DustTrail>() == null && go.GetComponent<BatDeathSplat>() == null
            && go.GetComponent<TitanBossOrb>() == null && go.GetComponent<TitanBossOrbInitiator>() == null)
        {
            return null;
        }
        return about.ToString();
    }

    // The open menu's focused control, slider values and texts
    static string Focused(UIMenu menu)
    {
        StringBuilder about = new StringBuilder();
        foreach (UIButton button in menu.GetComponentsInChildren<UIButton>())
        {
            UISlider slider = button as UISlider;
            StatsButton stat = button as StatsButton;
            if (button.highlight != null && button.highlight.activeSelf)
            {
                about.Append(" [" + button.name + "]");
            }
            if (slider != null)
            {
                about.Append(" " + slider.name + "=" + slider.Value.ToString("0.0", CultureInfo.InvariantCulture));
            }
            if (stat != null)
            {
                about.Append(" " + stat.name + "=" + (stat.maxText.activeSelf ? "max" : stat.levelText.text));
            }
        }
        StatsMenu stats = menu as StatsMenu;
        if (stats != null)
        {
            about.Append(" \"" + stats.playerStats.text.Replace("\n", " ") + "\"");
        }
        UIConfirmPopup popup = menu as UIConfirmPopup;
        if (popup != null)
        {
            about.Append(" \"" + popup.messageText.text.Replace("\n", " ") + "\"" + (popup.yesHighlight.activeSelf ? " [yes]" : " [no]"));
        }
        return about.ToString();
    }
}
