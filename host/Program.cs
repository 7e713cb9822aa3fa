// The host: plays the engine's part. Registers the build list, loads the scene given as argument
// (default 0) and reads commands from standard input; see README.md.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Drives the scenes from text commands. Start loads a scene and Execute handles one command
    /// line, and both are public for outside callers.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Set only by the Application.quitting handler. The input loop checks it before reading
        /// each line.
        /// </summary>
        static bool quit;

        public static int Main(string[] args)
        {
            // GAME_DATA_PATH, when set, replaces the default folder under local application data.
            // The directory is created before any scene runs.
            Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fps-shooter");
            Directory.CreateDirectory(Application.persistentDataPath);
            // The handler is subscribed before Start, so a quit during the first frame already
            // stops the loop.
            Application.quitting += () => quit = true;
            // args[0] must be an integer scene index. This parse sits outside Execute's try, so
            // bad input ends the program with an exception.
            Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                // Blank lines and lines starting with # are skipped before they reach Execute.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Execute(line, Console.Out);
            }
            // Engine.Pause runs only when input ran out, not after a quit.
            if (!quit) Engine.Pause();
            return 0;
        }

        /// <summary>Declares the layers and the build list, loads a scene and runs its first frame.</summary>
        public static void Start(int scene)
        {
            // The layers are declared before any scene builder runs, because the builders call
            // NameToLayer. Indices 0 and 1 both build the selection scene.
            Engine.DeclareLayer(8, "Target");
            Engine.DeclareLayer(9, "Enviroment");
            Engine.DeclareLayer(10, "Player");
            Engine.RegisterScene(0, SelectionScene.Build);
            Engine.RegisterScene(1, SelectionScene.Build);
            Engine.RegisterScene(2, GameplayScene.Build);
            Engine.LoadScene(scene);
            Engine.Frame();
        }

        public static void Execute(string line, TextWriter output)
        {
            // The line splits into at most two parts. "touch 100 200" gives "touch" and "100 200",
            // and the rest is parsed per command.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : null;
            try
            {
                switch (words[0])
                {
                    // A missing argument makes the parse throw, and the catch below prints the
                    // error.
                    case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                    // A load runs one frame, just as Start does.
                    case "load": Engine.LoadScene(int.Parse(arg)); Engine.Frame(); break;
                    case "touch":
                        string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Engine.Touch(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                        break;
                    case "release": Engine.Release(); break;
                    case "show": Show(output); break;
                    case "click": Click(arg, output); break;
                    default: CallMethod(words[0], arg, output); break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps exceptions thrown by the invoked method, so the inner one is
                // printed to show the script's own error.
                if (e is TargetInvocationException t) e = t.InnerException;
                output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>Class.Method [argument]: as a button bound in the inspector calls it.</summary>
        static void CallMethod(string target, string arg, TextWriter output)
        {
            // "GameUIManager.Pause" gives the type name GameUIManager and the method name Pause. A
            // target without a dot is reported as an unknown command.
            int dot = target.IndexOf('.');
            if (dot < 0) { output.WriteLine("unknown command: " + target); return; }
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            // Takes the first enabled component on an active object, in Engine.Objects order,
            // whose short type name matches.
            MonoBehaviour component = Engine.Objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<MonoBehaviour>())
                .FirstOrDefault(c => c.GetType().Name == typeName && c.enabled);
            if (component == null) { output.WriteLine("no active " + typeName); return; }
            // A method matches on name and on parameter count: 0 when no argument was given, 1
            // when one was. The first match is used.
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
            if (method == null) { output.WriteLine(typeName + " has no public " + methodName); return; }
            object[] args = arg == null ? null
                : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            method.Invoke(component, args);
        }

        static void Click(string name, TextWriter output)
        {
            // Takes the first active object with that name that has a Button. A button that is not
            // interactable is reported instead of clicked.
            Button button = Engine.Objects.Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null) output.WriteLine("no active button " + name);
            else if (!button.interactable) output.WriteLine(name + " is not interactable");
            else button.onClick.Invoke();
        }

        /// <summary>The stand-in renderer: a line for each active UI object that shows something.</summary>
        public static void Show(TextWriter output)
        {
            foreach (GameObject go in Engine.Objects)
            {
                // Starts only from root objects. Show then walks down through the children.
                if (go.transform.parent == null) Show(go, 0, output);
            }
        }

        static void Show(GameObject go, int depth, TextWriter output)
        {
            if (!go.activeInHierarchy) return;
            string line = Describe(go);
            // A child of an object that printed nothing keeps the same indent. If an empty Canvas
            // holds Crosshair, Crosshair prints at depth 0.
            if (line.Length > 0) output.WriteLine(new string(' ', depth * 2) + go.name + ":" + line);
            for (int i = 0; i < go.transform.childCount; i++)
                Show(go.transform.GetChild(i).gameObject, line.Length > 0 ? depth + 1 : depth, output);
        }

        static string Describe(GameObject go)
        {
            // Any object with WeaponRotation reports its y angle, even if it is not UI.
            if (go.GetComponent<WeaponRotation>() != null) return " angle=" + go.transform.eulerAngles.y.ToString("0.#", CultureInfo.InvariantCulture);
            if (!(go.transform is RectTransform)) return "";
            string s = "";
            TMP_Text text = go.GetComponent<TMP_Text>();
            // The colour is added only when it differs from white.
            if (text != null && text.enabled) s += " \"" + text.text + "\"" + (text.color != Color.white ? " " + text.color : "");
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                if (image.sprite != null) s += " [" + image.sprite.name + "]";
                // Only a fill below 1 is printed. A fill of 0.5 shows as fill=0.50.
                if (image.fillAmount < 1) s += " fill=" + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
                if (image.color != Color.white) s += " " + image.color;
            }
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null) s += " alpha=" + group.alpha.ToString("0.##", CultureInfo.InvariantCulture);
            Button button = go.GetComponent<Button>();
            if (button != null) s += button.interactable ? " (button)" : " (button, not interactable)";
            return s;
        }
    }
}
