/*
 * A base for screen items laid out in 960x640 design pixels, with empty virtual hooks for touch,
 * enable, disable, clearing and sub-items. OnEnable runs Awake first if it hasn't run yet, so the
 * size scaled through TPScreenBase is ready before OnEnableCall.
 */
using UnityEngine;

public class TPGUIItem : TPObjectSuper
{
	public Vector2 PixelsIn960x640;
	public Vector2 PixelsReal;
	public override void FaceToDir(bool b)
	{
	}
	public virtual void TouchTest(Vector2 touchPos, int tapCount, bool bTouch)
	{
	}
	public virtual void OnEnableCall()
	{
	}
	public virtual void OnDisableCall()
	{
	}
	public virtual void Clear()
	{
	}
	public virtual object GetSubItem(int subIndex)
	{
		return null;
	}
	private void OnEnable()
	{
		if (!this._bInitialized)
		{
			this.Awake();
		}
		this.OnEnableCall();
	}
	private void OnDisable()
	{
		this.OnDisableCall();
	}
	private void Awake()
	{
		if (this._bInitialized)
		{
			return;
		}
		this._bInitialized = true;
		this.thisTransform = base.transform;
		this.Accessory = TPObjectSuper.GetAccessory(this);
		this.Accessory.SpriteMode = TPSpriteMode.GUI_TEXTURE;
		this.Refresh();
		this.TPObjectAwake();
	}
	private void Refresh()
	{
		// Recomputed only in Awake, so later changes to PixelsIn960x640 aren't applied.
		this.PixelsReal = new Vector2(TPScreenBase.virtualWidth(this.PixelsIn960x640.x), TPScreenBase.virtualHeight(this.PixelsIn960x640.y));
	}
	public bool GotTouch(object t, Vector2 pos, bool bTouch)
	{
		return false;
	}
}
