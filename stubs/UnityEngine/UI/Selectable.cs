// Stand-in for Unity UI's UnityEngine.UI.Selectable: the base of the controls, with the
// interactable flag (and the CanvasGroups that lock it), the sprite and colour settings (kept, nothing drawn) and selection through
// the current EventSystem (Select(), or a left press on it while it is interactable).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        [SerializeField] Sprite m_HighlightedSprite;
        [SerializeField] Sprite m_SelectedSprite;
        [SerializeField] Sprite m_DisabledSprite;

        public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
        public Sprite selectedSprite { get { return m_SelectedSprite; } set { m_SelectedSprite = value; } }
        public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
    }

    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] Color m_NormalColor;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

        // A control takes input only while it is interactable and no enabled CanvasGroup above it (or on it) has
        // interactable off.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }

        public virtual void Select()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem == null || eventSystem.alreadySelecting) return;
            eventSystem.SetSelectedGameObject(gameObject);
        }

        // Entering or leaving the selected state changes only how the control is drawn.
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }
}
