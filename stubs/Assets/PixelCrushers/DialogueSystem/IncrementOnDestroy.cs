// Stand-in for the Dialogue System's IncrementOnDestroy component: when its object is destroyed (or disabled)
// it adds "increment" to a Lua variable, kept between min and max, shows an alert and refreshes the quest tracker.
// Objects destroyed because their level is unloaded or the game quits do not count.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class IncrementOnDestroy : MonoBehaviour
    {
        public enum IncrementOn { Destroy, Disable }

        public IncrementOn incrementOn = IncrementOn.Destroy;
        [VariablePopup] public string variable = string.Empty;
        public int increment = 1;
        public int min = 0;
        public int max = 100;
        [Tooltip("Alert shown after incrementing; empty shows none.")]
        public string alertMessage = string.Empty;
        public float alertDuration = 0f;

        private bool listening;

        public virtual void OnEnable()
        {
            listening = true;
            Application.quitting -= OnApplicationQuitting;
            Application.quitting += OnApplicationQuitting;
        }

        public virtual void OnDisable()
        {
            Application.quitting -= OnApplicationQuitting;
            if (incrementOn == IncrementOn.Disable) TryIncrement();
        }

        public virtual void OnDestroy()
        {
            if (incrementOn == IncrementOn.Destroy) TryIncrement();
        }

        /// <summary>Call before the object's level unloads, so its destruction is not counted.</summary>
        public void OnLevelWillBeUnloaded()
        {
            listening = false;
        }

        private void OnApplicationQuitting()
        {
            listening = false;
        }

        protected bool CanIncrement()
        {
            return listening;
        }

        protected void TryIncrement()
        {
            if (CanIncrement()) IncrementNow();
        }

        public void IncrementNow()
        {
            if (!string.IsNullOrEmpty(variable))
            {
                DialogueLua.SetVariable(variable, Mathf.Clamp(DialogueLua.GetVariable(variable).asInt + increment, min, max));
            }
            if (!string.IsNullOrEmpty(alertMessage)) DialogueManager.ShowAlert(alertMessage, alertDuration);
            DialogueManager.RefreshQuestDisplays(null);
        }
    }
}
