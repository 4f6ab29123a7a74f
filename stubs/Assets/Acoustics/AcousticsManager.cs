// Stand-in for Project Acoustics' AcousticsManager (Microsoft.Acoustics): the component that loads
// baked acoustics (ACE) data and drives the audio engine from the listening camera. No sound is
// computed here; the ACE files, their loaded data and the camera are kept.
using System.Collections.Generic;
using UnityEngine;

namespace Microsoft.Acoustics
{
    public class AcousticsManager : MonoBehaviour
    {
        /// <summary>Loaded data of one ACE file, keyed by the file's name in dictOfAllAcousticsInteropMap.</summary>
        public class AcousticsInteropData
        {
            public AcousticsInterop acousticsInterop;
        }

        public static AcousticsManager Instance { get; private set; }

        [SerializeField]
        private TextAsset aceFile;

        /// <summary>Name of the ACE file last loaded.</summary>
        public string last_AceFile;

        public Dictionary<string, AcousticsInteropData> dictOfAllAcousticsInteropMap = new Dictionary<string, AcousticsInteropData>();

        private Camera mainCamera;

        /// <summary>The ACE file of the current area; while the manager is enabled it is loaded at once.</summary>
        public TextAsset AceFile
        {
            get => aceFile;
            set
            {
                aceFile = value;
                if (enabled)
                    LoadAceFile();
            }
        }

        private void Awake()
        {
            if (Instance == null)
                Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public AcousticsInterop SetInteropData(TextAsset aceData)
        {
            return new AcousticsInterop(aceData);
        }

        /// <summary>Frees the loaded data of the named ACE files; the entries stay, marked disposed.</summary>
        public void DisposeAllInterop(List<string> aceNames)
        {
            foreach (string aceName in aceNames)
            {
                if (dictOfAllAcousticsInteropMap.TryGetValue(aceName, out AcousticsInteropData data) && data.acousticsInterop != null)
                    data.acousticsInterop.Dispose();
            }
        }

        public void EnableAcousticsManager()
        {
            LoadAceFile();
        }

        /// <summary>The camera that listens; null while none does.</summary>
        public void UpdateMainCamera(Camera camera)
        {
            mainCamera = camera;
        }

        /// <summary>Uses the data already loaded for the file, loading it again if it was disposed.</summary>
        private void LoadAceFile()
        {
            if (aceFile == null)
                return;

            if (!dictOfAllAcousticsInteropMap.TryGetValue(aceFile.name, out AcousticsInteropData data))
            {
                data = new AcousticsInteropData();
                dictOfAllAcousticsInteropMap.Add(aceFile.name, data);
            }
            if (data.acousticsInterop == null || data.acousticsInterop.IsDisposed())
                data.acousticsInterop = SetInteropData(aceFile);

            last_AceFile = aceFile.name;
        }
    }

    /// <summary>The loaded data of one ACE file.</summary>
    public class AcousticsInterop : System.IDisposable
    {
        private string aceData;

        public AcousticsInterop(TextAsset aceFile)
        {
            aceData = aceFile != null ? aceFile.text : string.Empty;
        }

        public bool IsDisposed()
        {
            return aceData == null;
        }

        public void Dispose()
        {
            aceData = null;
        }
    }
}
