/*
 * Keeps a screen-space hit rectangle that follows the plane on screen: SetButtonRange stores the
 * rect's x and y as an offset plus its size, and every LateUpdate projects the transform through
 * Camera.main and adds that offset.
 */
using UnityEngine;

public class TPPlaneButton : TPPlane
{
	private Rect Range;
	private Vector2 startOffset;
	
	public void RefreshButtonRange()
	{
		if (Camera.main == null)
		{
			return;
		}
		
		// Example: screen position (100,200) with offset (-20,-10) puts the rect corner at
		// (80,190); with no main camera the last position stays.
		Vector3 vPos = Camera.main.WorldToScreenPoint(thisTransform.position);
		Range.x = vPos.x + startOffset.x;
		Range.y = vPos.y + startOffset.y;
	}
	
	public void Show()
	{
		Active(true);
	}
	
	public void HideAndUp()
	{
		Active(false);
	}
	
	public bool IsButtonDown(Vector2 check)
	{
		if (gameObject.activeSelf && Range.Contains(check))
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsPointInButton(Vector2 check)
	{
		return Range.Contains(check);
	}
	
	public void SetButtonRange(Rect newRange)
	{
		// the rect position is kept as an offset from the button's screen position
		startOffset.x = newRange.x;
		startOffset.y = newRange.y;
		Range.width = newRange.width;
		Range.height = newRange.height;
		
		this.RefreshButtonRange();
	}
	
	public Rect GetButtonRange()
	{
		return Range;
	}
	
	void LateUpdate()
	{
		this.RefreshButtonRange();
		TPObjectLateUpdate();
	}
}
