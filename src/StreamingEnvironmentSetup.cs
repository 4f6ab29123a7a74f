/*
 * Empty component with no fields or methods; it can only be found by its type.
 */
using UnityEngine;

public class StreamingEnvironmentSetup : MonoBehaviour
{
}
