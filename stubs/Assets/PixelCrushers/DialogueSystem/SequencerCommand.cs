// Stand-in for the Dialogue System's sequencer commands (PixelCrushers.DialogueSystem.SequencerCommand): a sequence
// such as "GiveItem(Apple, 2)" adds the component SequencerCommandGiveItem with those parameters, which it can read
// from Awake on; the command removes itself with Stop().
using System;
using System.Linq;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class SequencerCommand : MonoBehaviour
    {
        [ThreadStatic] private static string[] pendingParameters;

        // Taken when the component is constructed, so the parameters are there before Awake runs.
        private readonly string[] parameters = pendingParameters ?? new string[0];

        public string GetParameter(int i)
        {
            return i >= 0 && i < parameters.Length ? parameters[i] : null;
        }

        public int GetParameterAsInt(int i)
        {
            return int.TryParse(GetParameter(i), out int value) ? value : 0;
        }

        protected void Stop()
        {
            Destroy(this);
        }

        /// <summary>Adds one command component a "Name(param, param)" of the sequence, separated by ';'.</summary>
        internal static void Play(string sequence, GameObject host)
        {
            if (string.IsNullOrWhiteSpace(sequence)) return;
            foreach (var part in sequence.Split(';'))
            {
                string command = part.Trim();
                if (command.Length == 0) continue;
                int open = command.IndexOf('(');
                string name = (open < 0 ? command : command.Substring(0, open)).Trim();
                string args = open < 0 ? string.Empty : command.Substring(open + 1).TrimEnd().TrimEnd(')');
                var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == "SequencerCommand" + name && typeof(SequencerCommand).IsAssignableFrom(t));
                if (type == null)
                {
                    Debug.LogWarning("Dialogue System: unknown sequencer command '" + name + "'");
                    continue;
                }
                if (host == null) host = new GameObject("Sequencer");
                pendingParameters = args.Length == 0 ? new string[0] : args.Split(',').Select(a => a.Trim().Trim('"')).ToArray();
                try
                {
                    host.AddComponent(type);
                }
                finally
                {
                    pendingParameters = null;
                }
            }
        }
    }
}
