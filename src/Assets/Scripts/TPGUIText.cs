/*
 * Sets up a GUIText as a TPObjectSuper and scales its font size by the screen's X ratio.
 */
using System;
using UnityEngine;

public class TPGUIText : TPObjectSuper
{
	public GUIText thisGUIText;
	public virtual void Awake()
	{
		if (this._bInitialized)
		{
			return;
		}
		this._bInitialized = true;
		this.thisTransform = base.transform;
		this.thisGUIText = base.guiText;
		this.Accessory = TPObjectSuper.GetAccessory(this);
		this.Accessory.SpriteMode = TPSpriteMode.GUI_TEXT;
		this.TPObjectAwake();
	}
	public void AdjustFontSize(float font_size)
	{
		// The scaled size is truncated, so 15 × 1.5 = 22.5 becomes 22.
		base.guiText.fontSize = (int)Math.Truncate((double)(font_size * TPScreenBase.XAdjustRatio));
	}
}
