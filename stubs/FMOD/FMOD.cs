// Plain stand-in of FMOD Studio's Unity integration, so that the game's scripts run here: no sound is
// played; one-shots, event instances started and stopped, and a global parameter when its value
// changes each print a line.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public struct EventInstance
    {
        internal string path;

        public void start()
        {
            if (path != null)
            {
                Engine.Log("FMOD start " + path);
            }
        }

        public void stop(STOP_MODE mode)
        {
            if (path != null)
            {
                Engine.Log("FMOD stop " + path);
            }
        }

        public void release()
        {
        }
    }

    public class System
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void setParameterByName(string name, float value)
        {
            if (!parameters.TryGetValue(name, out float old) || !old.Equals(value))
            {
                parameters[name] = value;
                Engine.Log("FMOD parameter " + name + " = " + value.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = new FMOD.Studio.System();

        public static void PlayOneShot(string path)
        {
            Engine.Log("FMOD one-shot " + path);
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance { path = path };
        }
    }
}
