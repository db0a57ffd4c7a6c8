/*
 * Keeps the game camera at a target position and tilts it with the player's tilt angle. Awake
 * makes this the only PO.GameCamera and stores its start position. ResetPosition starts two
 * coroutines: one lerps a shared one-element array from 0 to gamePosY over 0.25 s, then nulls
 * DataObject as its done signal. The other copies that value into FixPos.y each frame.
 * CameraUpdate moves to FixPos and rotates only while the player is under control.
 */
using System.Collections;
using UnityEngine;

public class GameCameraControl : TPObject
{
	public const float titlePosY = 0F;
	public const float gamePosY = 2.8F;
	public const float angleRate = 1.2F;
	
	private Vector3 FixPos;
    private TPQueueSmooth xAngleSmooth = new TPQueueSmooth(8, 0.010F, 0.001F, 3.000F);

	public override void TPObjectAwake()
	{
		if (PO.GameCamera != null) PO.GameCamera.DieAll();
		PO.GameCamera = this;
		FixPos = GetPos();
	}
	
	
	IEnumerator Thread_ResetPosYValue(TPCode t)
	{
		// This first yield lets the caller assign DataObject after NewThread returns, before the
		// cast below reads it.
		yield return null;
		float[] f = (float[])t.DataObject;
		yield return t.FloatLerp(f, 0F, gamePosY, 0.250F);
		t.DataObject = null;
	}
	IEnumerator Thread_ResetPosY(TPCode t)
	{
		TPCode zt = null;
		float[] os = new float[1];
		os[0] = 0F;
		NewThread(Thread_ResetPosYValue, ref zt);
		zt.DataObject = os;
		// The loop ends when the child coroutine nulls DataObject; FixPos.y is then snapped to the
		// exact end value.
		while (zt.DataObject != null)
		{
			FixPos.y = os[0];
			yield return null;
		}
		FixPos.y = gamePosY;
	}
	
	public void SetFixPosX(float px)
	{
		FixPos.x = px;
	}
	
	public void ResetPosition()
	{
		xAngleSmooth.Clear();
		this.SprRotateTo(0);
        this.SetFixPosX(0);
        this.NewThread(this.Thread_ResetPosY);
        // CameraUpdate moves to FixPos each frame, which overrides this jump while FixPos.y is
        // still animating.
        this.MoveTo(new Vector3(0, gamePosY, this.GetPosZ()));
	}
    public void ResetToTitlePosition()
    {
        xAngleSmooth.Clear();
        this.SprRotateTo(0);
        this.SetFixPosX(0);
        FixPos.y = titlePosY;
    }
	
	public float GetRotateAngle()
	{
		float r = PO.Player.curTiltAngle;
		float fAngle;
		// The rate scales with the tilt and is clamped by Lerp, so the result grows quadratically.
		// Tilt 45 gives rate 0.6 and angle 27; tilt 90 gives 108; tilt -45 gives -27.
		if (r < 0)
		{
			fAngle = Mathf.Lerp(0, angleRate, r / -90);
		}
		else
		{
			fAngle = Mathf.Lerp(0, angleRate, r / 90);
		}
		r *= fAngle;
		xAngleSmooth.QueueSmoothFix(ref r, Time.deltaTime);
		return r;
	}
	
	public void CameraUpdate()
	{
		if (!PO.Player.active) return;
		this.MoveTo(FixPos);
		
		if(PO.Player.bControlPlayer)
		{
			this.SprRotateTo(this.GetRotateAngle());
		}
	}
}
