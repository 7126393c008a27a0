// 此文件是 Unity 引擎的替身（stand-in）：只提供本项目脚本与宿主调用到的成员，不是 Unity 本身。
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }

    /// <summary>
    /// 下拉框：value 如同 Unity 被限制在选项范围内
    /// </summary>
    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();

        private int _value;

        public int value
        {
            get { return _value; }
            // There is no onValueChanged here, so setting value notifies nothing, unlike Unity's
            // Dropdown.
            set
            {
                if (options.Count > 0)
                {
                    _value = System.Math.Clamp(value, 0, options.Count - 1);
                }
            }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// 布局属于渲染器，此处不做任何事
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
