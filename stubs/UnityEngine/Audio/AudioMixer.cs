// Stand-in for UnityEngine.Audio: a mixer keeps its exposed parameters and its snapshots by name;
// nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();

        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }

        // False, with 0, for a parameter that was never set.
        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }

        // The mixer's snapshots are not authored here: each name asked for stands for one, made once.
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (var s in m_Snapshots) if (s.name == name) return s;
            var made = new AudioMixerSnapshot { name = name };
            m_Snapshots.Add(made);
            return made;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}
