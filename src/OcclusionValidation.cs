/*
 * Component with no fields or methods; it does nothing when attached.
 */
using UnityEngine;

public class OcclusionValidation : MonoBehaviour
{
}
