/*
 * Tracks a waiting state through the inherited active flag: Launch sets it true when unset, and
 * ToInactive clears it.
 */
using UnityEngine;
using static TPBase;
using PIXELOUTRUN;

[AddComponentMenu("TPScript/Class/IAPWaiting")]
public class IAPWaiting : TPObject
{
	//////////////////////////////////////////////////////////////
	// implement
	void ToInactive()
	{
		active = false;
	}

	//////////////////////////////////////////////////////////////
	// override
	void OnEnable()
	{
	}

	void OnDisable()
	{

	}

    ///////////////////////////////////////////////////////////////
    // interface
	public void Launch()
	{
		// A repeated Launch while already active changes nothing.
		if(active)
		{

		}
		else
		{
			active = true;
		}
	}
}
