/*
 * Declares the class I2Utils, which has no members or behavior.
 */
using I2.Loc;
using UnityEngine;

public class I2Utils
{
}
