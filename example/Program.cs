using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Unity's part: loads the first scene, runs frames at a fixed step, takes commands on stdin
    /// (wait, click, down, drag, up, key escape, pause, quit, screen) and prints the screen.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")))
                Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetFullPath("playerprefs.txt"));
            Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                Console.Write(Command(line));
            }
            Engine.ApplicationQuit();
            return 0;
        }

        /// <summary>
        /// A fresh player: the engine reset, the scenes registered, Main loaded and one frame run.
        /// </summary>
        public static void Start()
        {
            Engine.Reset();
            Scenes.Register();
            Engine.LoadScene("Main");
            Engine.Frame(Scenes.DT);
        }

        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - Scenes.DT / 2; t += Scenes.DT)
                Engine.Frame(Scenes.DT);
        }

        /// <summary>
        /// Runs one command line and returns what it prints.
        /// </summary>
        public static string Command(string line)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return "";
            float Arg(int i) => float.Parse(parts[i], CultureInfo.InvariantCulture);
            switch (parts[0])
            {
                case "wait":
                    Wait(Arg(1));
                    return "";
                case "click":
                    var target = FindClickable(string.Join(" ", parts.Skip(1)));
                    if (target == null)
                        return "no button " + parts[1] + "\n";
                    Engine.Pointer(target, "click", (Vector2)target.transform.position);
                    break;
                case "down":
                case "drag":
                case "up":
                    Engine.Pointer(Scenes.touchPad, parts[0], new Vector2(Arg(1), Arg(2)));
                    break;
                case "key":
                    Engine.PressKey(KeyCode.Escape);
                    break;
                case "pause":
                    Engine.ApplicationPause(true);
                    Engine.ApplicationPause(false);
                    break;
                case "screen":
                    return Screen();
                default:
                    return "unknown command: " + line + "\n";
            }
            Engine.Frame(Scenes.DT);
            return "";
        }

        /// <summary>
        /// An active button by its object's name, or by the text it shows.
        /// </summary>
        static GameObject FindClickable(string name)
        {
            var buttons = Resources.FindObjectsOfTypeAll<Button>()
                .Where(b => b.gameObject.scene.name != null && b.gameObject.activeInHierarchy).ToList();
            return (buttons.FirstOrDefault(b => b.name == name)
                ?? buttons.FirstOrDefault(b => b.GetComponentsInChildren<Text>().Any(t => t.text == name)))?.gameObject;
        }

        /// <summary>
        /// Stands in for the renderer: each active object with its position and what it shows.
        /// </summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in Resources.FindObjectsOfTypeAll<Transform>().Where(t => t.parent == null && t.gameObject.scene.name != null))
                Print(root, 0, sb);
            return sb.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            // Hidden objects of the stand-ins ("[DOTween]") are not drawn.
            if (!t.gameObject.activeInHierarchy || t.name.StartsWith("["))
                return;
            var p = t.position;
            sb.Append(' ', depth * 2).Append(t.name).Append(FormattableString.Invariant($" ({p.x:0.##}, {p.y:0.##})"));
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled)
                sb.Append(" text=\"").Append(text.text).Append('"');
            var img = t.GetComponent<Image>();
            if (img != null && img.enabled && img.sprite != null)
                sb.Append(" sprite=").Append(img.sprite.name);
            if (img != null && img.fillAmount < 1)
                sb.Append(FormattableString.Invariant($" fill={img.fillAmount:0.##}"));
            var group = t.GetComponent<CanvasGroup>();
            if (group != null)
                sb.Append(FormattableString.Invariant($" alpha={group.alpha:0.##}"));
            var armature = t.GetComponent<UnityArmatureComponent>();
            if (armature != null)
                sb.Append(" animation=").Append(armature.animation.lastAnimationName);
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
                Print(t.GetChild(i), depth + 1, sb);
        }
    }
}
