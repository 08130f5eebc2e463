// Stand-in for Sirenix Odin Inspector's attributes: editor-only drawing hints; nothing reads them here.
using System;

namespace Sirenix.OdinInspector
{
    public class AssetsOnlyAttribute : Attribute
    {
    }

    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string name)
        {
        }
    }

    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName)
        {
        }
    }

    public class GUIColorAttribute : Attribute
    {
        public GUIColorAttribute(float r, float g, float b)
        {
        }

        public GUIColorAttribute(string getColor)
        {
        }
    }

    public class HideLabelAttribute : Attribute
    {
    }

    public class InlineEditorAttribute : Attribute
    {
    }

    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool ShowIndexLabels;
        public string ListElementLabelName;
    }

    public class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float minValue, float maxValue, bool showFields = false)
        {
        }
    }

    public class MinValueAttribute : Attribute
    {
        public MinValueAttribute(double minValue)
        {
        }
    }

    public class ProgressBarAttribute : Attribute
    {
        public ProgressBarAttribute(double min, double max, float r, float g, float b)
        {
        }
    }

    public class ToggleLeftAttribute : Attribute
    {
    }
}
