using UnityEngine;

/// <summary>
/// Character switch of the main window's panels. Scripts name only the class (UIMainWindow imports
/// it with using static); the character the panels show is chosen through PlayerManager.
/// </summary>
public class UIPanelCharacterSwitch : MonoBehaviour
{
}
