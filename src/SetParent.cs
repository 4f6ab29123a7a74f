/*
 * Reparents this object under a configured or supplied transform, either automatically in Awake or
 * Start or on demand through SetParentFromEvent.
 */
using UnityEngine;

/// <summary>
/// Use it to set the parent of the current object
/// </summary>
public class SetParent : MonoBehaviour
{
  [SerializeField, Space(8), Header("You can call SetParentFromEvent Method through events")] private bool setParentOnAwake = false; 
  [SerializeField] private bool setParentOnStart = false;
  [SerializeField] private Transform transformParent = null;
  [SerializeField] private string transformParentName = null;

    private void Awake()
    {
        if (setParentOnAwake)
        {
            SetMyTransformToParent();        
        
        }
    }
    
    private void Start()
    {
        if (setParentOnStart) {
            SetMyTransformToParent();        
        }
    }

    /// <summary>
    /// The parameter hides the component's own transform. When a name is set, the object returned
    /// by Utils.FindParentWithName, searched from the passed object, becomes the parent. Otherwise
    /// the passed transform itself becomes the parent.
    /// </summary>
    public void SetParentFromEvent(Transform transform)
    {
        if (!string.IsNullOrEmpty(transformParentName))
        {
            transformParent = Utils.FindParentWithName(transform.gameObject, transformParentName).transform;            
        }
        
        else
        {
            transformParent = transform;        
        }
        
        SetMyTransformToParent();
    }

    private void SetMyTransformToParent()
    {
        // With no parent assigned nothing happens, and SetParent keeps the object's world
        // position.
        if (transformParent)
        {
            transform.SetParent(transformParent);
        }
    }
}
