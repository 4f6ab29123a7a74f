/*
 * Stores a multi-line text note on a GameObject, which the Note property reads and writes.
 */
using TMPro;
using UnityEngine;

public class Notes : MonoBehaviour
{
    [SerializeField, TextArea(1, 50)] string m_note;
    public TextMeshPro textMeshPro;
    public string Note
    {
        get { return m_note; }
        set { m_note = value; }
    }
}
