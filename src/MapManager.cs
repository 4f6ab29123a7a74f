/*
 * Declares an empty MonoBehaviour that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.AI;
using I2.Loc;
using PixelCrushers.DialogueSystem;
using PixelCrushers;

public class MapManager : MonoBehaviour
{

}
