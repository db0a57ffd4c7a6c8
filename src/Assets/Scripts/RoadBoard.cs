/*
 * Pools road boards in two vaults, one for line boards and one for plain boards. The bLine flag
 * set on reuse sends each board back to its own vault.
 */
using UnityEngine;

public class RoadBoard : TPObject {
	public bool bLine;
	public const float deadFromHolderYDist = -6f;

	static TPObjectVault Vault = new TPObjectVault();
	static TPObjectVault VaultLine = new TPObjectVault();


	protected static TPObjectSuper newRoad(object bLine)
	{
		if ((bool)bLine)
			return TPUnity.New(PO.Title.RoadLineBoardPrefab);
		return TPUnity.New(PO.Title.RoadBoardPrefab);
	}

	public static RoadBoard GetNewBoards(bool bLine)
	{
		RoadBoard p;
		if(bLine)
			p = (RoadBoard)VaultLine.Reuse(newRoad, bLine);
		else
			p = (RoadBoard)Vault.Reuse(newRoad, bLine);
		p.bLine = bLine;
		return p;
	}

	public override void Recycle()
	{
		if(bLine)
			VaultLine.Recycle(this);
		else
			Vault.Recycle(this);
	}

	void Update()
	{
		// Recycled once it is more than 6 units below the camera holder.
		if(GetRealPosY() - PO.GameCameraHolder.GetRealPosY() < deadFromHolderYDist)
		{
			Recycle();
		}
	}
}
