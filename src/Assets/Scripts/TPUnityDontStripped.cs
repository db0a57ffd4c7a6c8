/*
 * Declares an empty internal class with no members or behavior.
 */
using UnityEngine;

internal class TPUnityDontStripped
{
}
