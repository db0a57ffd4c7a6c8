/*
 * Marks the grid line where a run begins. Registered as PO.Grids, it compares its height with the
 * player's each frame. Once the player passes it, it starts the player's tilt and the rage check,
 * and it deactivates once the player is 6.5 units beyond it. Reset rearms it.
 */
using UnityEngine;
using PIXELOUTRUN;

[AddComponentMenu("TPScript/Class/GridsLine")]
public class GridsLine : TPObject
{
	const float playerStartTiltFromPlayerYDist = 0.0f;
	const float canInactiveFromPlayerYDist = -6.5f;

	public bool bCanInactive = false;

	//////////////////////////////////////////////////////////////////
	// override
	public override void TPObjectAwake()
	{
		PO.Grids = this;
	}

	//////////////////////////////////////////////////////////////////
	// Interface
    public void Reset()
    {
        bCanInactive = false;
        active = true;
    }

    ///////////////////////////////////////////////////////////////////
    // override
    void Update ()
    {
		float dist = GetRealPosY() - PO.Player.GetRealPosY();

        if(bCanInactive)
        {
			if(dist < canInactiveFromPlayerYDist)
	        {
	            active = false;
	        }
        }
        else
        {
			if(dist < playerStartTiltFromPlayerYDist)
	        {
				bCanInactive = true;
		        PO.Player.StartTilt();
		        PO.Title.CheckRage();
			}
        }
	}
}
