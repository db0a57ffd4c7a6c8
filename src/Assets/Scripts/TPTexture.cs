/*
 * Sets up a GUITexture once: it copies the texture's color into the accessory and, unless
 * bUseGUISetting is set or no texture is assigned, sizes pixelInset to the texture. Example: a
 * 200x100 texture with bCenter gets Rect(-100,-50,200,100); without it, Rect(0,0,200,100).
 */
using UnityEngine;

public class TPTexture : TPObjectSuper
{
	public bool bUseGUISetting = false;
	public bool bCenter;
		
	public override void FaceToDir(bool b)
	{
	
	}

	public void Awake()
	{
		if (_bInitialized)
		{
			return;
		}
		_bInitialized = true;
		thisTransform = transform;
		
		Accessory = GetAccessory(this);
		Accessory.SpriteMode = TPSpriteMode.GUI_TEXTURE;
		
		Accessory._UpdateVariableColorFrom(guiTexture.color);

		if (guiTexture.texture != null && !bUseGUISetting)
		{
			// calc pixelInset to center if texture size isn't 960x640
			// pixelInset.x is shifting texture x, y
			Texture2D bg = (Texture2D)guiTexture.texture;
			
			if (bCenter)
			{
				guiTexture.pixelInset = new Rect(-bg.width * 0.5f, 
												-bg.height * 0.5f, 
												(float)bg.width, 
												(float)bg.height);				
			}
			else
			{
				guiTexture.pixelInset = new Rect(0, 
												0, 
												(float)bg.width, 
												(float)bg.height);			
			}
		}
		
		TPObjectAwake();
	}
}
