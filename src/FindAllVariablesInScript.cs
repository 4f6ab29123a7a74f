/*
 * An empty component: it has no fields, methods or behaviour.
 */
using UnityEngine;

public class FindAllVariablesInScript : MonoBehaviour
{
}
