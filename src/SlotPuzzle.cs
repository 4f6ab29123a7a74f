/*
 * Subclass of Slot that adds nothing, so it inherits all of Slot's click and drop handling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SlotPuzzle : Slot
{
   
}
