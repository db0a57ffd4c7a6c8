/*
 * A two-texture GUI button that polls touches itself every frame. Awake sizes the inset from
 * ButtonUp. Start rescales it for the screen and rebuilds Range, the hit rect in screen pixels.
 * Update calls GetTouchOn, which keeps following the finger that pressed the button or asks
 * TPBase.TouchControl for a new touch. It uses IsButtonDown as the test, which also swaps the up
 * and down textures. TouchCount counts new presses until it is read.
 */
using UnityEngine;
using System;

public class TPTextureButton : TPObjectSuper
{
    public delegate void ButtonActive(TPTextureButton button, bool bActive);

    public Texture2D ButtonUp;
    public Texture2D ButtonDown;

    public bool bUseGUISetting = false;
    public bool bCenter = false;

    Rect Range;
    bool bFinger;
    /// <summary>
    /// Holds a boxed Touch, so null can mean no finger, since Touch is a struct.
    /// </summary>
    System.Object TouchFinger;
    int TouchCount;

    public override void FaceToDir(bool b)
    { }

    public void Awake()
    {
        if (_bInitialized) { return; }
        _bInitialized = true;

        thisTransform = this.transform;

        Accessory = GetAccessory(this);
        Accessory.SpriteMode = TPSpriteMode.GUI_TEXTURE;
        guiTexture.texture = ButtonUp;
        if (guiTexture.texture != null)
        {
            if (!bUseGUISetting)
            {
                if (bCenter)
                {
                    guiTexture.pixelInset = new Rect(-ButtonUp.width * 0.5f, -ButtonUp.height * 0.5f, ButtonUp.width, ButtonUp.height);
                }
                else
                {
                    guiTexture.pixelInset = new Rect(0, 0, ButtonUp.width, ButtonUp.height);
                }
            }
            ResetButtonRange();
        }
        TPObjectAwake();
    }
    public void ResetButtonRange()
    {
        Vector3 pos = thisTransform.position;
        pos.x = TPScreenBase.virtualGUIXtoPixel(pos.x);
        pos.y = TPScreenBase.virtualGUIYtoPixel(pos.y);
        // Converts the GUI-unit transform position to pixels and adds the inset, giving a rect
        // comparable with touch positions.
        Range = new Rect(pos.x + guiTexture.pixelInset.x,
                         pos.y + guiTexture.pixelInset.y,
                         guiTexture.pixelInset.width,
                         guiTexture.pixelInset.height);
    }
    public void Show()
    {
        Active(true);
    }
    public void HideAndUp()
    {
        if (guiTexture.texture != ButtonUp)
            guiTexture.texture = ButtonUp;
        Active(false);
    }
    public void Up()
    {
        if (guiTexture.texture != ButtonUp)
            guiTexture.texture = ButtonUp;
    }
    public bool IsButtonDown(Vector2 check)
    {
        if (gameObject.activeSelf && Range.Contains(check))
        {
            if (guiTexture.texture != ButtonDown)
                guiTexture.texture = ButtonDown;
            return true;
        }
        if (guiTexture.texture != ButtonUp)
            guiTexture.texture = ButtonUp;
        return false;
    }
    public bool IsPointInButton(Vector2 checkPoint)
    {
        return Range.Contains(checkPoint);
    }
    void RefreshFinger()
    {
        if (TouchFinger == null)
        {
            this.bFinger = false;
        }
        else
        {
            Touch finger = (Touch)TouchFinger;
            // Looks the finger up again each frame. A lifted finger returns null, which releases
            // the button.
            System.Object T = TPBase.TouchControl.GetTouchByFingerId(finger.fingerId);
            if (T == null)
                this.bFinger = false;
            else
            {
                Touch touch = (Touch)T;
                this.bFinger = IsButtonDown(touch.position);
            }
            TouchFinger = T;
        }
        if (!this.bFinger) { Up(); }
    }

    public bool GetTouchOn()
    {
        if (bFinger)
        {
            RefreshFinger();
            return bFinger;
        }

        // IsButtonDown is passed as the hit test. A press counts once, on the frame it is first
        // found, and later frames only follow that finger.
        TouchFinger = TPBase.TouchControl.GetTouchOn(IsButtonDown);
        if (TouchFinger != null)
        {
            TouchCount++;
            bFinger = true;
        }
        return bFinger;
    }

    public int GetTouchCountAndClear()
    {
        int temp = TouchCount;
        TouchCount = 0;
        return temp;
    }
    public void ClearTouchCount()
    {
        TouchCount = 0;
    }
    public bool IsHold()
    {
        return bFinger;
    }
    void Start()
    {
        TPScreenBase.Initialize(true);
        // Must follow Initialize and come before ResetButtonRange, so the hit rect matches the
        // scaled inset.
        TPScreenBase.PixelInset(guiTexture);
        ResetButtonRange();
    }
    void Update()
    {
        GetTouchOn();
    }
}
