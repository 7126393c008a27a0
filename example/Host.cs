/*
 * Runs the app's scripts as a text session. Start clears the player loop, sets
 * Application.dataPath, builds the scene and runs one frame. Run applies one command and then runs
 * three frames before it answers. A command can set GUI.pressed for the next frame's buttons, run
 * frames in real time, or find an active object by slash path and set its InputField text, set its
 * Dropdown index or call one of its methods.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// 宿主：代替 Unity 运行帧，并把输入的命令交给场景中的对象
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Created in Start if absent, then assigned to Application.dataPath before any script
        /// starts.
        /// </summary>
        private readonly string _dataPath;

        public Host(string dataPath)
        {
            _dataPath = dataPath;
        }

        /// <summary>
        /// 从空场景开始，搭建场景，运行第一帧，返回屏幕
        /// </summary>
        public string Start()
        {
            // Clearing first means a second Start keeps no objects, pending destroys or GUI state
            // from the previous scene.
            PlayerLoop.Clear();
            Directory.CreateDirectory(_dataPath);
            Application.dataPath = _dataPath;
            Scene.Build();
            // Scene.Build only creates objects; this frame calls Start on the active behaviours in
            // root order, so the first screen already shows their effects.
            PlayerLoop.RunFrame();
            return Screen();
        }

        /// <summary>
        /// 执行一行命令，之后运行 Unity 在用户下一次操作前会运行的几帧，返回要打印的内容
        /// </summary>
        public string Run(string line)
        {
            // The count of 3 leaves everything after the second word in the third, so "type
            // Canvas/Name hello world" gives the text "hello world".
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            string output;
            try
            {
                output = Execute(words);
            }
            catch (FormatException)
            {
                output = "not a number in: " + line + "\n";
            }
            // Every command, even an unknown or failed one, is followed by three frames, so
            // scripts react before the next command; show then returns the screen taken after
            // them.
            for (var frame = 0; frame < 3; frame++)
            {
                PlayerLoop.RunFrame();
            }
            return words[0] == "show" ? Screen() : output;
        }

        private string Execute(string[] words)
        {
            var argument = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "show":
                    return "";
                case "press":
                    // The words after press are rejoined, so "press Save As" matches a button
                    // labelled "Save As"; RunFrame clears it after the next OnGUI pass.
                    GUI.pressed = string.Join(" ", words.Skip(1));
                    return "";
                case "wait":
                    // Frames run about every 10 ms until that many real seconds pass; 0 or a
                    // negative number runs none here.
                    var seconds = double.Parse(argument);
                    var stopwatch = Stopwatch.StartNew();
                    while (stopwatch.Elapsed.TotalSeconds < seconds)
                    {
                        PlayerLoop.RunFrame();
                        Thread.Sleep(10);
                    }
                    return "";
                case "type":
                case "pick":
                case "click":
                    break;
                default:
                    return "no command " + words[0] + "\n";
            }

            var gameObject = FindPath(argument);
            if (gameObject == null)
            {
                return "no object " + argument + "\n";
            }
            var text = words.Length > 2 ? words[2] : "";
            var inputField = gameObject.GetComponent<InputField>();
            var dropdown = gameObject.GetComponent<Dropdown>();
            switch (words[0])
            {
                // The when guards send type on an object without an InputField, or pick without a
                // Dropdown, to the "cannot" reply.
                case "type" when inputField != null:
                    inputField.text = text;
                    return "";
                case "pick" when dropdown != null:
                    // The Dropdown setter clamps, so with three options "pick Canvas/X 9" selects
                    // 2.
                    dropdown.value = int.Parse(text);
                    return "";
                case "click":
                    return Click(gameObject, text);
            }
            return "cannot " + words[0] + " " + argument + "\n";
        }

        /// <summary>
        /// 如同按钮的 onClick 或输入框的 onEndEdit 调用脚本的公开方法
        /// </summary>
        private static string Click(GameObject gameObject, string methodName)
        {
            // Components are tried in the order they were added; the first with a public
            // parameterless instance method of that name is invoked, and the search stops there.
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);
                if (method == null)
                {
                    continue;
                }
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    // An exception inside the method becomes a reply instead of ending Run.
                    return "error: " + e.InnerException.Message + "\n";
                }
                return "";
            }
            return "no method " + methodName + " on " + gameObject.name + "\n";
        }

        /// <summary>
        /// 按名称从根向下查找激活的对象，名称后的 #N 取同名的第 N 个
        /// </summary>
        private static GameObject FindPath(string path)
        {
            // The first segment resolves only when GameObject.Find's first active match is itself
            // a root, and there is only that one candidate, so a #N above 1 there finds nothing.
            Transform current = null;
            foreach (var part in path.Split('/'))
            {
                var name = part.Split('#')[0];
                // Indexes are 1-based and count only active children: "List/Item#2" picks the
                // second active child named Item.
                var index = part.Contains('#') ? int.Parse(part.Split('#')[1]) : 1;
                var candidates = current == null
                    ? new[] { GameObject.Find(name) }.Where(g => g != null && g.transform.parent == null)
                    : current.Cast<Transform>().Select(t => t.gameObject);
                current = candidates.Where(g => g.name == name && g.activeInHierarchy)
                    .Skip(index - 1).FirstOrDefault()?.transform;
                if (current == null)
                {
                    return null;
                }
            }
            return current.gameObject;
        }

        /// <summary>
        /// Canvas 下激活的对象及其文字、选项，以及 OnGUI 画出的窗口
        /// </summary>
        public string Screen()
        {
            var builder = new StringBuilder();
            Print(GameObject.Find("Canvas"), 0, builder);
            // RunFrame clears GUI.drawn before OnGUI, so only the latest frame's labels and
            // buttons appear.
            foreach (var drawn in GUI.drawn)
            {
                builder.Append("[").Append(drawn).Append("]\n");
            }
            return builder.ToString();
        }

        private static void Print(GameObject gameObject, int depth, StringBuilder builder)
        {
            builder.Append(new string(' ', depth * 2)).Append(gameObject.name);
            var inputField = gameObject.GetComponent<InputField>();
            var text = gameObject.GetComponent<Text>();
            var dropdown = gameObject.GetComponent<Dropdown>();
            // An InputField's text is shown in preference to a Text on the same object.
            if (inputField != null || text != null)
            {
                builder.Append(": \"").Append(inputField != null ? inputField.text : text.text).Append('"');
            }
            if (dropdown != null)
            {
                // Shows the selected label in angle brackets; an index outside the options, as
                // with an empty list, prints <>.
                builder.Append(": <").Append(dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "").Append('>');
            }
            builder.Append('\n');
            foreach (Transform child in gameObject.transform)
            {
                // Inactive children are left out together with their whole subtree.
                if (child.gameObject.activeInHierarchy)
                {
                    Print(child.gameObject, depth + 1, builder);
                }
            }
        }
    }
}
