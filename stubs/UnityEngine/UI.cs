// Plain stand-in of Unity's UI (Selectable, Button, Slider, Text, Image) and SceneManager, so that the
// game's scripts run here: the components hold what is set on them, one Selectable at a time is
// selected, and a scene load waits for the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public static Selectable selected { get; private set; }

        public void Select()
        {
            selected = this;
        }
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        [SerializeField] private float current;

        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                current = wholeNumbers ? (float)Math.Round(clamped) : clamped;
            }
        }
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scenes in the build, by name; the host fills it with their builders.
        /// </summary>
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName))
            {
                Engine.pendingScene = sceneName;
            }
            else
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
        }
    }
}
