// 替身（stand-in）：这不是 Unity 的 UI 库，只是它的一个小替身：控件只保存游戏脚本读写的值，不画任何东西。
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public bool resizeTextForBestFit;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        internal override Component CloneFor(GameObject owner)
        {
            var b = (Button)base.CloneFor(owner);
            b.onClick = onClick.Copy();
            return b;
        }
    }

    public class Slider : Behaviour
    {
        float _value;
        /// <summary>
        /// Unlike Unity's Slider, the lower bound is fixed at 0 because there is no minValue, and
        /// setting value raises no onValueChanged event.
        /// </summary>
        public float maxValue = 1;
        /// <summary>和 Unity 一样夹在 0 和 maxValue 之间</summary>
        public float value { get { return _value; } set { _value = value < 0 ? 0 : value > maxValue ? maxValue : value; } }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Dropdown : Behaviour
    {
        public int value;
    }
}

namespace UnityEngine.EventSystems
{
    // 游戏只写了 using UnityEngine.EventSystems;（没有调用成员）：这个空类让命名空间存在
    public class EventSystem : Behaviour { }
}
