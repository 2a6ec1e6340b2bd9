// Stand-in for UnityEngine.AudioSource and UnityEngine.Audio.AudioMixer: no sound is made; the
// source keeps its clip, loop and playing state, the mixer the values of its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>A mixer asset with these exposed parameters, at 0 dB.</summary>
        public AudioMixer(params string[] exposedParameters)
        {
            foreach (var p in exposedParameters) values[p] = 0;
        }

        /// <summary>False, and nothing changes, for a name the mixer does not expose.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!values.ContainsKey(name)) return false;
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
