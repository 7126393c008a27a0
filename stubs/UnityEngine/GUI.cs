// 此文件是 Unity 引擎的替身（stand-in）：只提供本项目脚本与宿主调用到的成员，不是 Unity 本身。
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public float fixedHeight;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle window = new GUIStyle();
    }

    /// <summary>
    /// 即时模式界面：记录本帧画出的标签与按钮，按钮只在宿主按下该标签的那一帧返回 true
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();

        /// <summary>
        /// 上一帧画出的内容，供宿主打印
        /// </summary>
        public static List<string> drawn = new List<string>();

        /// <summary>
        /// 下一帧被按下的按钮标签
        /// </summary>
        public static string pressed;

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        /// <summary>
        /// Records the text instead of drawing it.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            drawn.Add("label: " + text);
        }

        public static bool Button(Rect position, string text)
        {
            drawn.Add("button: " + text);
            return pressed == text;
        }

        /// <summary>
        /// Empty here; in Unity it makes the window draggable.
        /// </summary>
        public static void DragWindow(Rect position)
        {
        }
    }
}
