/*
 * Maps a fixed 960x640 design layout (640x960 in portrait) onto the real screen, keeping the
 * design aspect ratio by leaving bars on one axis. Initialize runs once, from the static
 * initializer of bInitialized. It derives CameraAdjustRatio, which axis gets the bars, the
 * VirtualScreen pixel rect and the X/Y scale ratios, and every helper below reads those shared
 * statics. The virtual*, Rect, InRect and PixelInset helpers scale design pixels to screen pixels.
 * pixelToGUI* and the relative* helpers turn pixels into normalized GUI units. The camera, GUIText
 * and skin methods apply the same ratio to cameras, text positions and font sizes.
 */
using UnityEngine;

public static class TPScreenBase
{
    public const int Wide_Width = 960;
    public const int Wide_Height = 640;
    public const float fWide_Width = 960f;
    public const float fWide_Height = 640f;
    public const int Tall_Width = 640;
    public const int Tall_Height = 960;
    public const float fTall_Width = 640f;
    public const float fTall_Height = 960f;

    public static float BaseFontSize = 16f;
    /// <summary>
    /// Holds the unscaled 16 until Initialize recomputes it from XAdjustRatio.
    /// </summary>
    public static int adjustFontSize = (int)BaseFontSize;
    public static bool bFixedAspect = true;
    /// <summary>
    /// Starts as the whole screen and is narrowed to the centered area only when Initialize gets
    /// _bSpare true.
    /// </summary>
    public static Rect VirtualScreen = new Rect(0, 0, Screen.width, Screen.height);
    public static Rect VirtualScreenGUI = new Rect(0, 0, 1, 1);
    public static bool bSpareCleared = false;
    public static Rect SpareRect0;
    public static Rect SpareRect1;
    public static float CameraAdjustRatio = 1.0f;
    public static float CameraAdjustRatioSpare = 0.0f;
    public static bool bCameraAdjustFullWidth = false;
    public static float XAdjustRatio = 1f;
    public static float YAdjustRatio = 1f;
    /// <summary>
    /// Static fields are initialized in textual order, so all fields above already hold their start
    /// values when this call runs. It performs the layout with fixed aspect and no spare margins.
    /// </summary>
    public static bool bInitialized = Initialize(true, false);
    
    public static bool Initialize(bool _bFixedAspect)
    {
        return Initialize(_bFixedAspect, false);
    }

    public static bool Initialize(bool _bFixedAspect, bool _bSpare)
    {
        // Once the static initializer has run this is always true, so arguments passed to any
        // later call do not change the layout.
        if (bInitialized) { return true; }
        bInitialized = true;
        Application.targetFrameRate = 50;

        bFixedAspect = _bFixedAspect; // default true
        if (bFixedAspect)
        {
            if (Screen.width > Screen.height)
            {// Landscape
		// Compares the screen aspect with the design aspect. For example, 1136x640 gives
		// 640*1136/960/640 ≈ 1.183, which is wider than the design, so the value is inverted to ≈
		// 0.845 and the bars go left and right. 1024x768 gives ≈ 0.889, so the full width is used
		// with bars above and below.
		CameraAdjustRatio = (float)Wide_Height * (float)Screen.width / (float)Wide_Width / (float)Screen.height;
                // After this step the ratio is at most 1 and is the fraction of the constrained
                // axis the design area uses.
                if (CameraAdjustRatio > 1f)
                {
                    CameraAdjustRatio = 1f / CameraAdjustRatio;
                    bCameraAdjustFullWidth = false;
                }
                else
                {
                    bCameraAdjustFullWidth = true;
                }
            }
            else
            {// Portrait
                // Portrait uses the 640x960 design. For example, 640x1136 gives 960*640/640/1136 ≈
                // 0.845, so it uses the full width with bars above and below.
                CameraAdjustRatio = (float)Tall_Height * (float)Screen.width / (float)Tall_Width / (float)Screen.height;
                if (CameraAdjustRatio > 1f)
                {
                    CameraAdjustRatio = 1f / CameraAdjustRatio;
                    bCameraAdjustFullWidth = false;
                }
                else
                {
                    bCameraAdjustFullWidth = true;
                }
            }
        }
        else
        {
            CameraAdjustRatio = 1f;
            bCameraAdjustFullWidth = true;
        }

        // The unused fraction is shared equally by the two bars, hence the 0.5 factors below.
        CameraAdjustRatioSpare = 1.0f - CameraAdjustRatio;

        if (bCameraAdjustFullWidth)
        {
            if (_bSpare)
            {
                // Centers the design area vertically. At 1024x768 with ratio 0.889 this gives y ≈
                // 42.7 and height ≈ 682.7.
                VirtualScreen = new Rect(0f, CameraAdjustRatioSpare * 0.5f * (float)Screen.height, Screen.width, CameraAdjustRatio * (float)Screen.height);
            }
            // These are the bars above and below. When _bSpare was false, VirtualScreen still
            // covers the whole screen, so both come out with zero height.
            SpareRect0 = new Rect(0, 0, Screen.width, VirtualScreen.y);
            SpareRect1 = new Rect(0, VirtualScreen.y + VirtualScreen.height, Screen.width, Screen.height - VirtualScreen.y - VirtualScreen.height);
            if (Screen.width > Screen.height)
            {// Landscape
                // Width uses the whole screen, and height only the used fraction. At 1024x768, X =
                // 1024/960 ≈ 1.067 and Y = 0.889*768/640 ≈ 1.067, so design pixels scale the same
                // on both axes.
                XAdjustRatio = (float)Screen.width / (float)Wide_Width;
                YAdjustRatio = CameraAdjustRatio * Screen.height / (float)Wide_Height;
            }
            else
            {// Portrait
                XAdjustRatio = (float)Screen.width / (float)Tall_Width;
                YAdjustRatio = CameraAdjustRatio * Screen.height / (float)Tall_Height;
            }
        }
        else
        {
            if (_bSpare)
            {
                // Pillarbox case: the same centering as above, applied to x and width, with the
                // bars left and right.
                VirtualScreen = new Rect(CameraAdjustRatioSpare * 0.5f * (float)Screen.width, 0f, CameraAdjustRatio * (float)Screen.width, Screen.height);
            }
            SpareRect0 = new Rect(0, 0, VirtualScreen.x, Screen.height);
            SpareRect1 = new Rect(VirtualScreen.x + VirtualScreen.width, 0, Screen.width - VirtualScreen.x - VirtualScreen.width, Screen.height);
            if (Screen.width > Screen.height)
            {// Landscape
                XAdjustRatio = CameraAdjustRatio * Screen.width / (float)Wide_Width;
                YAdjustRatio = (float)Screen.height / (float)Wide_Height;
            }
            else
            {// Portrait
                XAdjustRatio = CameraAdjustRatio * Screen.width / (float)Tall_Width;
                YAdjustRatio = (float)Screen.height / (float)Tall_Height;
            }
        }
        // Truncates toward zero. For example, 16 * 1.067 ≈ 17.07 becomes 17.
        adjustFontSize = (int)(BaseFontSize * XAdjustRatio);
        // Expresses VirtualScreen as fractions of the screen. A full-screen VirtualScreen gives
        // (0,0,1,1).
        VirtualScreenGUI = new Rect(VirtualScreen.x / Screen.width, VirtualScreen.y / Screen.height, VirtualScreen.width / Screen.width, VirtualScreen.height / Screen.height);
        return true;
    }

    /// <summary>
    /// Treats x as a fraction of the texture's pixel width and adds it to the texture's GUI
    /// position. A null texture returns the input unchanged.
    /// </summary>
    public static float relativeXToGUIX(GUITexture text, float x) { if (text == null) return x; x = text.transform.position.x + pixelToGUIWidth(text.pixelInset.width) * x; return x; }
    public static float relativeYToGUIY(GUITexture text, float y) { if (text == null) return y; y = text.transform.position.y + pixelToGUIHeight(text.pixelInset.height) * y; return y; }
    /// <summary>
    /// Does the same on both axes, writing into pos. A null texture leaves pos as it was.
    /// </summary>
    public static void relativePosToGUI(GUITexture text, ref Vector3 pos) { if (text == null) return; pos.x = pixelToGUIWidth(text.pixelInset.width) * pos.x; pos.y = pixelToGUIHeight(text.pixelInset.height) * pos.y; pos = pos + text.transform.position; }
    /// <summary>
    /// Same scaling as relativePosToGUI, but without adding a transform position, so the result
    /// stays relative.
    /// </summary>
    public static void relativePosToRelativeGUI(ref Rect texturePixelInsect, ref Vector3 pos) { pos.x = pixelToGUIWidth(texturePixelInsect.width) * pos.x; pos.y = pixelToGUIHeight(texturePixelInsect.height) * pos.y; }
    /// <summary>
    /// Converts every field of the pixel rect into GUI units in place.
    /// </summary>
    public static void pixelRectToGUIPos(ref Rect texturePixelInsect) { texturePixelInsect.x = pixelToGUIWidth(texturePixelInsect.x); texturePixelInsect.y = pixelToGUIHeight(texturePixelInsect.y); texturePixelInsect.width = pixelToGUIWidth(texturePixelInsect.width); texturePixelInsect.height = pixelToGUIHeight(texturePixelInsect.height); }

    /// <summary>
    /// Moves every other GUITexture and every GUIText under root toward or away from text's
    /// position. The factor is the ratio of text's actual inset size to its design size in
    /// PixelsIn960x640. For example, an inset 480 wide with a virtual width of 960 is 0.5 GUI
    /// units, and a design width of 240 is 240/960 = 0.25. That gives w = 2, so a child 0.1 right
    /// of the anchor moves to 0.2.
    /// </summary>
    public static void relativeChildrenToGUIPos(GameObject root, GUITexture text, ref Vector2 PixelsIn960x640)
    {
        if (root == null || text == null) return;
        try
        {
            Vector2 rootPos = text.transform.position;
            Vector3 v;
            float w, h;

			if (Screen.width > Screen.height)
            {
                w = pixelToGUIWidth(System.Math.Abs(text.pixelInset.width)) / (PixelsIn960x640.x / fWide_Width);
                h = pixelToGUIHeight(System.Math.Abs(text.pixelInset.height)) / (PixelsIn960x640.y / fWide_Height);
            }
            else
            {
                // In portrait the design axes are swapped, so width is divided by the y design
                // share and height by the x one.
                w = pixelToGUIWidth(System.Math.Abs(text.pixelInset.width)) / (PixelsIn960x640.y / fWide_Height);
                h = pixelToGUIHeight(System.Math.Abs(text.pixelInset.height)) / (PixelsIn960x640.x / fWide_Width);
            }

            GUITexture[] guiTexture = root.GetComponentsInChildren<GUITexture>();
            if (guiTexture != null)
            {
                for (int i = 0; i < guiTexture.Length; ++i)
                {
                    // The anchor texture is the fixed point of the scaling and is not moved.
                    if (guiTexture[i] == text) continue;
                    v = guiTexture[i].transform.position;
                    v.x = (v.x - rootPos.x) * w + rootPos.x;
                    v.y = (v.y - rootPos.y) * h + rootPos.y;
                    guiTexture[i].transform.position = v;
                }
                guiTexture = null;
            }

            GUIText[] guiText = root.GetComponentsInChildren<GUIText>();
            if (guiText != null)
            {
                for (int i = 0; i < guiText.Length; ++i)
                {
                    v = guiText[i].transform.position;
                    v.x = (v.x - rootPos.x) * w + rootPos.x;
                    v.y = (v.y - rootPos.y) * h + rootPos.y;
                    guiText[i].transform.position = v;
                }
                guiText = null;
            }
        }
        catch
        {
            // An exception ends both loops, and children already moved keep their new positions.
            Debug.Log("### DIVIDE0 - relativeChildrenToGUIPos()");
        }
    }

    /// <summary> 가상 GUI 좌표계 -> ScreenPoint </summary>
    public static float virtualGUIXtoPixel(float x)
    {
        // Maps a 0..1 GUI fraction into pixels inside VirtualScreen. For example, 0.5 with
        // VirtualScreen (0, 42.7, 1024, 682.7) gives y ≈ 384.
        return (x * VirtualScreen.width + VirtualScreen.x);
    }
    /// <summary> 가상 GUI 좌표계 -> ScreenPoint </summary>
    public static float virtualGUIYtoPixel(float y)
    {
        return (y * VirtualScreen.height + VirtualScreen.y);
    }
    /// <summary> 0 ~ 1 값 -> 가상화면 x </summary>
    public static float virtualGUIX(float x)
    {
        return (x * XAdjustRatio + VirtualScreenGUI.x);
    }
    /// <summary> 0 ~1 값 -> 가상화면 y </summary>
    public static float virtualGUIY(float y)
    {
        return (y * YAdjustRatio + VirtualScreenGUI.y);
    }
    /// <summary> 해상도에 따라 변화값 적용 </summary>
    public static float virtualX(float x)
    {
        // Scales a design pixel coordinate and adds the bar offset, so the result is an absolute
        // screen position. virtualWidth and virtualHeight scale only, for sizes and offsets.
        return (x * XAdjustRatio + VirtualScreen.x);
    }
    /// <summary> 해상도에 따라 변화값 적용 </summary>
    public static float virtualY(float y)
    {
        return (y * YAdjustRatio + VirtualScreen.y);
    }
    /// <summary> 해상도에 따라 너비 변화값 적용 </summary>
    public static float virtualWidth(float w)
    {
        return (w * XAdjustRatio);
    }
    /// <summary> 해상도에 따라 높이 변화값 적용 </summary>
    public static float virtualHeight(float h)
    {
        return (h * YAdjustRatio);
    }
    public static float pixelToGUIWidth(float w)
    {
        // Divides by the virtual screen size only, with no offset, so it converts sizes and
        // offsets rather than positions.
        return (w / VirtualScreen.width);
    }
    public static float pixelToGUIHeight(float h)
    {
        return (h / VirtualScreen.height);
    }

    public static Rect Rect(float left, float top, float width, float height)
    {
        return new Rect(virtualX(left), virtualY(top), virtualWidth(width), virtualHeight(height));
    }
    public static Rect InRect(float left, float top, float width, float height)
    {
        // Unlike Rect, this adds no VirtualScreen offset, so left and top stay relative to
        // whatever anchor the rect is used with.
        return new Rect(virtualWidth(left), virtualHeight(top), virtualWidth(width), virtualHeight(height));
    }

    public static Rect Rect(Rect r)
    {
        return new Rect(virtualX(r.x), virtualY(r.y), virtualWidth(r.width), virtualHeight(r.height));
    }

    public static Vector2 PixelOffset(Vector2 v)
    {
        return new Vector2(virtualWidth(v.x), virtualHeight(v.y));
    }

    public static void PixelOffset(GUIText g)
    {
        if (g == null) { return; };
        // Scales the existing offset in place, so each further call compounds the scale.
        g.pixelOffset = PixelOffset(g.pixelOffset);
    }

    public static Rect PixelInset(float x, float y, float width, float height)
    {
        return new Rect(virtualWidth(x), virtualHeight(y), virtualWidth(width), virtualHeight(height));
    }

    public static Rect PixelInset(Rect r)
    {
        return new Rect(virtualWidth(r.x), virtualHeight(r.y), virtualWidth(r.width), virtualHeight(r.height));
    }

    public static void PixelInset(GUITexture g)
    {
        if (g == null) { return; };
        // Scales the current inset in place, so it must run only once per texture.
        g.pixelInset = PixelInset(g.pixelInset);
    }

    #region Orthographic Camera sizing/Spare view background color
    public static void CameraAdjust(Camera c)
    {
        if (!bInitialized) Initialize(true, true);
            
        if (bCameraAdjustFullWidth)
        {
            // Sets a normalized viewport matching VirtualScreen. At 1024x768 this is (0, 0.056, 1,
            // 0.889).
            c.rect = new Rect(0, CameraAdjustRatioSpare * 0.5f, 1, CameraAdjustRatio);
        }
        else
        {
            c.rect = new Rect(CameraAdjustRatioSpare * 0.5f, 0, CameraAdjustRatio, 1);
        }
    }
    public static void CameraAdjustOrthoSizeNoSpare(Camera c, float originalSize)
    {
        if (!bInitialized) Initialize(true, false);
            
        // Guards the division. A smaller ratio enlarges the size, for example 5 / 0.889 ≈ 5.625.
        if (CameraAdjustRatio > 0f)
        {
            c.orthographicSize = originalSize / CameraAdjustRatio;
        }
    }
    #endregion

    #region GUI Align Txt Align about Camera Ratio
    public static void GUITextAdjustPosition(GUIText text)
    {
        #region 180/240 phone
        if (!bInitialized) Initialize(true);
        Vector3 pos = text.transform.position;
        // Scales the position toward the screen center (0.5, 0.5). For example, x = 0.9 with ratio
        // 0.845 becomes 0.5 + 0.4*0.845 ≈ 0.838.
        Vector2 v = new Vector2(pos.x - 0.5f, pos.y - 0.5f);
        v.x *= CameraAdjustRatio;
        v.y *= CameraAdjustRatio;
        pos.x = v.x + 0.5f;
        pos.y = v.y + 0.5f;
        text.transform.position = pos;
        #endregion
    }
    #endregion

    #region GUI Skin changed by Screen Aspect Ratio
    public static void GUISkin(GUISkin skin)
    {
        Font gFont = skin.font;
        // Gives each enumerated style the skin's own font and the screen-scaled size. customStyles
        // is null-checked separately below.
        foreach (GUIStyle style in skin)
        {
            style.font = gFont;
            style.fontSize = adjustFontSize;
        }
        if (skin.customStyles != null)
        {
            foreach (GUIStyle style in skin.customStyles)
            {
                style.font = gFont;
                style.fontSize = adjustFontSize;
            }
        }
    }
    public static GUIStyle GUIStyle(string style, Font font)
    {
        // The name becomes a GUIStyle through GUIStyle's implicit string conversion and is then
        // copied, so the shared style is not changed.
        GUIStyle new_style = new GUIStyle(style) { font = font, fontSize = adjustFontSize };
        return new_style;
    }
    #endregion GUI Skin changed by Screen Aspect Ratio
}
