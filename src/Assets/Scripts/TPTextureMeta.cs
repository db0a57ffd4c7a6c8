/*
 * Gives a GUITexture an inset sized from its PixelsIn960x640 design size, scaled for the screen
 * and placed by Align around the transform position. Refresh does the sizing and skips textures
 * left to the Unity settings (bUseGUISetting).
 */
using UnityEngine;

public class TPTextureMeta : TPObjectSuper
{
    public bool bUseGUISetting = false;
    public TPAlign Align = TPAlign.CENTER_MIDDLE;
    public Vector2 PixelsIn960x640;

    public override void FaceToDir(bool b)
    { }

    public virtual void Awake()
    {
        if (_bInitialized) { return; }
        _bInitialized = true;

        thisTransform = this.transform;

        Accessory = GetAccessory(this);
        Accessory.SpriteMode = TPSpriteMode.GUI_TEXTURE;
        Accessory._UpdateVariableColorFrom(guiTexture.color);
        Refresh();
        SyncAll();
        TPObjectAwake();
    }
	
    public void Refresh()
    {
        if (guiTexture.texture != null && !bUseGUISetting)
        {
            float width = TPScreenBase.virtualWidth(PixelsIn960x640.x);
            float height = TPScreenBase.virtualHeight(PixelsIn960x640.y);
            float posX;
            float posY;
            switch (Align & TPAlign.X_MASK)
            {
                // With a negative, mirrored width the origin moves by the width, so the area still
                // starts at the anchor. For example, 200x100 at scale 1.067 becomes 213.3x106.7,
                // which CENTER_MIDDLE places at (-106.7, -53.3).
                case TPAlign.X_LEFT: if (width >= 0) posX = 0; else posX = -width; break;
                case TPAlign.X_RIGHT: posX = -width; break;
                default: posX = -width * 0.5f; break;
            }
            switch (Align & TPAlign.Y_MASK)
            {
                case TPAlign.Y_TOP: posY = -height; break;
                case TPAlign.Y_BOTTOM: if (height >= 0) posY = 0;	else posY = -height; break;
                default: posY = -height * 0.5f; break;
            }

            guiTexture.pixelInset = new Rect(posX, posY, width, height);
        }
    }
}
