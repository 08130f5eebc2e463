// Stand-in for Sirenix Odin Inspector's attributes: editor-only drawing hints that keep their arguments and do nothing.
using System;

namespace Sirenix.OdinInspector
{
    // A field that takes only project assets (prefabs), not scene objects.
    public class AssetsOnlyAttribute : Attribute
    {
    }

    // A method shown as a button in the inspector.
    public class ButtonAttribute : Attribute
    {
        public readonly string Name;

        public ButtonAttribute(string name)
        {
            Name = name;
        }
    }

    // Members grouped under a foldout of this name.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public readonly string GroupName;

        public FoldoutGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }
    }

    // The tint of a member in the inspector: a fixed colour, or the name of a member that returns one.
    public class GUIColorAttribute : Attribute
    {
        public readonly UnityEngine.Color Color;
        public readonly string GetColor;

        public GUIColorAttribute(float r, float g, float b)
        {
            Color = new UnityEngine.Color(r, g, b);
        }

        public GUIColorAttribute(string getColor)
        {
            GetColor = getColor;
        }
    }

    public class HideLabelAttribute : Attribute
    {
    }

    // A referenced asset drawn inside the inspector of the field.
    public class InlineEditorAttribute : Attribute
    {
    }

    public class LabelTextAttribute : Attribute
    {
        public readonly string Text;

        public LabelTextAttribute(string text)
        {
            Text = text;
        }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool ShowIndexLabels;
        public string ListElementLabelName;
    }

    // A Vector2 or Vector2Int field drawn as a range slider between min and max.
    public class MinMaxSliderAttribute : Attribute
    {
        public readonly float MinValue;
        public readonly float MaxValue;
        public readonly bool ShowFields;

        public MinMaxSliderAttribute(float minValue, float maxValue, bool showFields = false)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            ShowFields = showFields;
        }
    }

    // The least value the inspector lets a number field take.
    public class MinValueAttribute : Attribute
    {
        public readonly double MinValue;

        public MinValueAttribute(double minValue)
        {
            MinValue = minValue;
        }
    }

    // A number field drawn as a bar from min to max in the colour (r, g, b).
    public class ProgressBarAttribute : Attribute
    {
        public readonly double Min;
        public readonly double Max;
        public readonly UnityEngine.Color Color;

        public ProgressBarAttribute(double min, double max, float r, float g, float b)
        {
            Min = min;
            Max = max;
            Color = new UnityEngine.Color(r, g, b);
        }
    }

    // A bool drawn with its toggle on the left of the label.
    public class ToggleLeftAttribute : Attribute
    {
    }
}
