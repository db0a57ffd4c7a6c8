using UnityEngine;

internal class TPUnity_DON
{
}
