/*
 * TestScene is the base for the framework tests: xUnit makes one instance per test and disposes it
 * afterwards, and both points call Clear, so each test starts with a reset host, no touch or tilt
 * control, no focused menu, no sprite manager and a 960x640 screen. Its static helpers build
 * components through Make, which adds them to an inactive object so fields can be set before the
 * component wakes, and use it for bars, buttons, menus and test objects; others set the screen
 * size and the current touches. FwSprites is a small sprite manager with thirteen hand-made UV
 * cells that records each number cell it hands out, so Text can read a number display back as a
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TestScene : IDisposable
{
    public TestScene()
    {
        Clear();
    }

    public void Dispose()
    {
        Clear();
    }

    /// <summary>
    /// Statics are cleared so one test's controls, menus or sprite manager do not carry over into
    /// the next; the screen returns to 960x640, the size design pixels are scaled from.
    /// </summary>
    static void Clear()
    {
        Host.Reset();
        TPBase.TouchControl = null;
        TPBase.TiltControl = null;
        TPBase.bInvertTilt = false;
        TPBase.AngleCalibrate = 0f;
        TPBase2.SpriteManager2 = null;
        TPMenuBase.FocusMenu = null;
        TPSpriteMenuBase.FocusMenu = null;
        FitScreen(960, 640, false);
    }

    /// <summary>
    /// Sets the screen and the virtual screen to the full w by h, then reinitialises TPScreenBase
    /// with spare passed through; bInitialized is cleared first so the new size is taken up. The
    /// screen scaling test shows spare makes the camera keep the design aspect.
    /// </summary>
    public static void FitScreen(int w, int h, bool spare)
    {
        Screen.width = w;
        Screen.height = h;
        TPScreenBase.bInitialized = false;
        TPScreenBase.VirtualScreen = new Rect(0f, 0f, w, h);
        TPScreenBase.Initialize(true, spare);
    }

    // the component is added while its object is inactive, so setup runs before Awake
    public static T Make<T>(string name, Action<T> setup, params Type[] before) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        // Components named in before are added by type name, ahead of T, so T finds them when it
        // wakes.
        foreach (Type t in before)
            go.AddComponent(t.Name);
        T c = go.AddComponent<T>();
        if (setup != null)
            setup(c);
        go.SetActive(true);
        return c;
    }

    public static Texture2D Tex()
    {
        // A small 4 by 4 texture without mipmaps, enough for GUI components that need one.
        return new Texture2D(4, 4, TextureFormat.RGB24, false);
    }

    public static TPObject Obj()
    {
        // A MeshRenderer with a Diffuse material gives the colour tween a material colour to
        // change; one frame then runs so the object's start-up is done before use.
        TPObject o = Make<TPObject>("obj", null, typeof(MeshRenderer));
        o.renderer.material = new Material(Shader.Find("Diffuse"));
        Host.RunFrames(1);
        return o;
    }

    public static T Bar<T>() where T : TPTextureBar
    {
        return Make<T>("bar", b =>
        {
            b.guiTexture.texture = Tex();
            // Full and current size are both 100 by 200 design pixels, anchored left and bottom,
            // so the inset starts at (0, 0).
            b.FullOfPixelsIn960x640 = b.PixelsIn960x640 = new Vector2(100f, 200f);
            b.Align = TPAlign.X_LEFT | TPAlign.Y_BOTTOM;
        }, typeof(GUITexture));
    }

    public static TPTextureButtonMeta Button(float x, string name, List<string> log)
    {
        TPTextureButtonMeta button = Make<TPTextureButtonMeta>(name, b =>
        {
            b.guiTexture.texture = Tex();
            b.PixelsIn960x640 = new Vector2(100f, 100f);
            // The position is in viewport units, x across and y 0.5, the middle height.
            b.transform.position = new Vector3(x, 0.5f, 0f);
        }, typeof(GUITexture));
        // The log gets the button name plus v or ^ for the visual effect and T or x for the tap,
        // giving sequences such as Av A^ AT.
        button.TapVisualEffectCall = (b, on) => log.Add(name + (on ? "v" : "^"));
        button.TapFunctionCall = (b, on) => log.Add(name + (on ? "T" : "x"));
        return button;
    }

    public static TPMenuBase Menu(bool oneOnly, params TPTextureButtonMeta[] buttons)
    {
        // A touch control is created only when none is set yet.
        if (TPBase.TouchControl == null)
            Make<TPTouchControl>("touch", null);
        return Make<TPMenuBase>("menu", m =>
        {
            // Buttons and the one-active flag are set before the menu wakes.
            m.Buttons = buttons;
            m.bOneButtonActiveOnly = oneOnly;
        });
    }

    public static Camera MainCamera()
    {
        GameObject go = new GameObject("Main Camera");
        // The MainCamera tag lets Camera.main find it; it sits at z -10 in front of the origin.
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        return go.AddComponent<Camera>();
    }

    public static void Touch(params Vector2[] points)
    {
        // One touch per point, with finger ids by index and each a single tap; passing no points
        // leaves no touches, which reads as a release.
        Touch[] touches = new Touch[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            touches[i].position = points[i];
            touches[i].fingerId = i;
            touches[i].tapCount = 1;
        }
        Input.touches = touches;
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        // Passes when the two vectors are within 1e-3 of each other, and the message shows both on
        // failure.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected (" + expected.x + ", " + expected.y + ", " + expected.z + ") got (" + actual.x + ", " + actual.y + ", " + actual.z + ")");
    }

    public static void Near(Color expected, Color actual)
    {
        // RGB is compared as a vector with the same tolerance, and alpha to three decimals.
        Near(new Vector3(expected.r, expected.g, expected.b), new Vector3(actual.r, actual.g, actual.b));
        Assert.Equal(expected.a, actual.a, 3);
    }
}

// sprites 0-9: digits (square), 10: comma (half width), 11: wide (2:1), 12: dollar; anim set "car" plays 0-3
public class FwSprites : TPSpriteManager2
{
    /// <summary>
    /// Only cells made through the number overrides are tracked, so cells a test makes directly
    /// with NewCell never appear in Text.
    /// </summary>
    readonly List<TPSpriteCell2> made = new List<TPSpriteCell2>();

    protected override void BuildInitSpriteData()
    {
        // Digit i uses the 0.1 square at u = 0.1 × i on the bottom row, so digit 7 starts at 0.7;
        // the comma sits at v 0.2, and the wide and dollar cells at v 0.5.
        Rect[] uvs = new Rect[13];
        for (int i = 0; i < 10; i++)
            uvs[i] = new Rect(i * 0.1f, 0f, 0.1f, 0.1f);
        uvs[10] = new Rect(0f, 0.2f, 0.05f, 0.1f);
        uvs[11] = new Rect(0f, 0.5f, 0.5f, 0.25f);
        uvs[12] = new Rect(0.5f, 0.5f, 0.1f, 0.1f);
        InitSpriteData(new int[13], uvs);
    }

    protected override void BuildInitAnimSet()
    {
        InitAnimSet(new TPSpriteAnimSetInit2[] { new TPSpriteAnimSetInit2("car", new TPSpriteAnimDataInit2[] { new TPSpriteAnimDataInit2("run", 0.1f, new int[] { 0, 1, 2, 3 }) }) });
    }

    /// <summary>
    /// A digit's sprite index equals the digit itself, so GetNumberCell(5) shows sprite 5.
    /// </summary>
    public override TPSpriteCell2 GetNumberCell(int number) { return Track(NewCell(number)); }
    public override TPSpriteCell2 GetNumberCommaCell() { return Track(NewCell(10)); }
    public override TPSpriteCell2 GetNumberMoneyCell() { return Track(NewCell(12)); }
    public override float GetNumberSpaceWidth() { return 0.5f; }

    TPSpriteCell2 Track(TPSpriteCell2 c)
    {
        made.Add(c);
        return c;
    }

    public int Frame(TPSpriteCell2 c)
    {
        // Recovers the sprite index from the sprite data the cell was built from; with digits
        // mapped one to one, that is the digit shown.
        return spriteData.IndexOf(c.fromData);
    }

    public List<TPSpriteCell2> Shown()
    {
        // Keeps the tracked cells that are ready and orders them left to right by x, the order a
        // number is read in.
        List<TPSpriteCell2> live = made.FindAll(c => c.bReady);
        live.Sort((a, b) => a.Pos.x.CompareTo(b.Pos.x));
        return live;
    }

    public string Text()
    {
        string s = "";
        foreach (TPSpriteCell2 c in Shown())
            s += "0123456789,?$"[Frame(c)];
        return s;
    }

    public Mesh Mesh { get { return GetComponent<MeshFilter>().mesh; } }

    public static FwSprites Build()
    {
        // The sprite material is set before the manager wakes.
        return TestScene.Make<FwSprites>("Sprites", m => m.materials = new Material[] { new Material(Shader.Find("Sprites")) });
    }
}
