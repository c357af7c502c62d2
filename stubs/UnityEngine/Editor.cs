// Stand-in for Unity's inspector attributes, immediate-mode GUI and Gizmos. GUI draws nothing: Button returns true
// on the frame the host clicks its label (or the label's text before a ':'), HorizontalSlider the value the host
// drags it to on that frame; Gizmos only take their calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, unlike Unity, which keeps it in the header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here, unlike Unity's RangeAttribute, which keeps them.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public static class GUI
    {
        static List<string> clicks = new List<string>();
        static float? slide;

        // Host only: clicks the button drawn in the next frame whose label is the text, or the text then ':'
        public static void Click(string labelStart)
        {
            clicks.Add(labelStart);
        }

        // Host only: drags the slider drawn in the next frame to the value
        public static void Slide(float value)
        {
            slide = value;
        }

        internal static void EndFrame()
        {
            clicks.Clear();
            slide = null;
        }

        public static bool Button(Rect position, string text)
        {
            int index = clicks.FindIndex(c => text.Equals(c, StringComparison.OrdinalIgnoreCase) || text.StartsWith(c + ":", StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                return false;
            }
            clicks.RemoveAt(index);
            return true;
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text)
        {
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return Mathf.Clamp(slide ?? value, leftValue, rightValue);
        }

        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
