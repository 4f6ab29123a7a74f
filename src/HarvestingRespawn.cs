/*
 * Empty MonoBehaviour that adds no behaviour to the object it is attached to.
 */
using UnityEngine;

public class HarvestingRespawn : MonoBehaviour
{
}
