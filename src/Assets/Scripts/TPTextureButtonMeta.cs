/*
 * A GUI button over TPTextureMeta that reports presses through delegates. Range is rebuilt from
 * the aligned inset, or from the whole VirtualScreen in full-screen mode. The caller feeds
 * IsButtonDown a point and touch state each frame, and that state drives bPressed and the
 * TapVisualEffectCall and TapFunctionCall callbacks. Coroutines started with NewCoThread are kept
 * in codes, so disabling or UpEndAll stops them together.
 */
using System.Collections;
using UnityEngine;

public class TPTextureButtonMeta : TPTextureMeta
{
    public delegate void ButtonAction(TPTextureButtonMeta button, bool bAction);

    public Texture2D Button;
    public bool bFullScreen = false;
    public bool bRepeat = false;
    public ButtonAction ActiveCall;
    public ButtonAction TapVisualEffectCall;
    public ButtonAction TapFunctionCall;
    public int id;
    ArrayList codes;
    Rect Range;
    bool bPressed;

    public override void FaceToDir(bool b)
    { }

    public override void Awake()
    {
        base.Awake();
        ResetButtonRange();
    }

    void OnEnable()
    {
        if (!_bInitialized) { Awake(); }
        if (ActiveCall == null) { return; }
        ActiveCall(this, true);
    }

    void OnDisable()
    {
        // Clears the press without firing tap callbacks, so disabling never counts as a click.
        bPressed = false;
        if (ActiveCall != null) { ActiveCall(this, false); }
        EndCoThreadAll();
    }

    public void ResetButtonRange()
    {
        if (bFullScreen) { Range = TPScreenBase.VirtualScreen; return; }

        if (guiTexture.texture == null)
            return;

        // Recomputes the inset from alignment and design size first, so the rect reflects the
        // current screen scale.
        Refresh();

        Vector3 pos = thisTransform.position;
        pos.x = TPScreenBase.virtualGUIXtoPixel(pos.x);
        pos.y = TPScreenBase.virtualGUIYtoPixel(pos.y);
        Range = new Rect(pos.x + guiTexture.pixelInset.x,
                         pos.y + guiTexture.pixelInset.y,
                         guiTexture.pixelInset.width,
                         guiTexture.pixelInset.height);

        // A mirrored inset has negative size. It is moved to a positive-size rect covering the
        // same area, for example x 100 width -50 becoming x 50 width 50, so Contains can match
        // points.
        if (Range.width < 0)
        { Range.x = Range.x + Range.width; Range.width = -Range.width; }
        if (Range.height < 0)
        { Range.y = Range.y + Range.height; Range.height = -Range.height; }
    }
    public void SetButtonTexture(Texture2D newText)
    {
        guiTexture.texture = Button = newText;
        ResetButtonRange();
    }
    public void SetToFullScreenButton()
    {
        bFullScreen = true;
        Range = TPScreenBase.VirtualScreen;
    }
    public void Show()
    {
        Active(true);
    }
    public void HideAndUp()
    {
        if (bPressed)
        {
            bPressed = false;
            // Sends false to both callbacks before hiding, so a button hidden while held ends its
            // press without a click.
            if (TapVisualEffectCall != null) { TapVisualEffectCall(this, false); }
            if (TapFunctionCall != null) { TapFunctionCall(this, false); }
        }
        Active(false);
    }
    public void ResetVisualUp()
    {
        if (!_bInitialized) { Awake(); }
        if (!active) { return; }
        bPressed = false;
        if (TapVisualEffectCall != null) { TapVisualEffectCall(this, false); }
    }
    public void UpEndAll()
    {
        if (!bPressed) { return; }
        EndCoThreadAll();
        Up();
    }
    public void Up()
    {
        if (bPressed)
        {
            bPressed = false;
            if (TapVisualEffectCall != null) { TapVisualEffectCall(this, false); }
            if (TapFunctionCall != null) { TapFunctionCall(this, false); }
        }
    }
    public bool IsButtonDown(Vector2 check, bool bTouched)
    {
        // In repeat mode TapFunctionCall(true) fires on every touched frame while held, and the
        // sound and visual fire only on the first. In normal mode a press only shows the visual.
        if (bTouched && gameObject.activeSelf && Range.Contains(check))
        {
            if (bRepeat)
            {
                if (bPressed) 
				{ 
					if (TapFunctionCall != null) { TapFunctionCall(this, true); }
				}
                else
                {
                    bPressed = true;
                    TPBase.PlayButtonSound();
                    
					if (TapVisualEffectCall != null) { TapVisualEffectCall(this, true); }
                    if (TapFunctionCall != null) { TapFunctionCall(this, true); }
                }
            }
            else
            {
                if (!bPressed)
                {
                    bPressed = true;
                    if (TapVisualEffectCall != null) { TapVisualEffectCall(this, true); }
                }
            }
            return true;
        }
        
		if (bPressed)
        {
            bPressed = false;
            if (TapVisualEffectCall != null) { TapVisualEffectCall(this, false); }
			
			// Release handling: in repeat mode it just reports false. In normal mode the click
			// fires only if the last point is still inside an active button, so dragging off
			// cancels it.
			if (bRepeat)
            {
                if (TapFunctionCall != null) { TapFunctionCall(this, false); }
            }
            else if (gameObject.activeSelf && Range.Contains(check))
            {
                TPBase.PlayButtonSound();
                if (TapFunctionCall != null) { TapFunctionCall(this, true); }
            }
        }
        
        return false;
    }
    public bool IsPointInButton(Vector2 check)
    {
        return Range.Contains(check);
    }

    /// <summary> Adds a coroutine thread (e.g. fade-in, fade-out) that can be ended together with the others.</summary>
    /// <param name="coThread"> Coroutine thread method. It must take the variable (TPCode code).</param>
    public Coroutine NewCoThread(TPThread coThread)
    {
        // Returns null without starting anything while the object is inactive in the hierarchy,
        // since Unity cannot start coroutines there.
        if (!this.gameObject.activeInHierarchy) { return null; }
        TPCode code = null;
        Coroutine co = NewThread(coThread, out code);
        // A thread that ends itself through EndThreadCall is also removed from codes.
        code.EndThreadCall = EndThread;
        if (codes == null) { codes = new ArrayList(); }
        codes.Add(code);
        return co;
    }

    /// <summary> Ends a coroutine thread. </summary>
    /// <param name="t"> The thread to end.</param>
    public void EndThread(TPCode t)
    {
        t.bExecute = false;
        if (codes == null) { return; }
        codes.Remove(t);
    }

    /// <summary> Ends all coroutine threads added by NewCoThread(). </summary>
    public void EndCoThreadAll()
    {
        if (codes == null) { return; }
        TPCode data;
        for (int a = 0; a < codes.Count; a++)
        {
            data = (TPCode)codes[a];
            data.bExecute = false;
        }
        codes.Clear();
    }
}
