/*
 * Exercises the shared TP framework pieces one at a time: coroutine tweens, the object vault, the
 * batched sprite mesh, counting number displays, GUI bars and buttons, billboards, particles,
 * screen scaling and small data helpers. FrameworkTests inherits TestScene, so each test gets a
 * freshly reset host and framework statics before it runs and again after it. Timed checks are
 * counted in frames passed to Host.RunFrames, so the numbers of frames between two asserts set
 * which stage of a tween or count is being checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Minimal pooled object that stores the data the vault hands to ReuseReset and counts
/// BeforeRecycle calls, so the vault test can see the reuse hook fire with the new data.
/// </summary>
public class FwPooled : TPObject
{
    public object resetData;
    public int recycled;

    public override void ReuseReset(object data) { resetData = data; }
    public override void BeforeRecycle() { recycled++; }
}

public class FrameworkTests : TestScene
{
    [Fact]
    public void ThreadTweensMoveScaleColourAndTurn()
    {
        TPObject o = Obj();
        bool done = false;
        // Each yield waits for its tween to finish before the next begins, so the four changes run
        // in sequence and done is set only after the last one.
        IEnumerator Run(TPCode t)
        {
            yield return t.MoveTo(new Vector3(4f, 2f, 0f), 0.4f);
            yield return t.Scale(new Vector3(2f, 2f, 1f), 0.2f);
            yield return t.SetColor(new Color(1f, 0f, 0f, 1f), 0.2f);
            yield return t.SprRotateTo(90f, 0.2f);
            done = true;
        }
        o.NewThread(Run);
        // Ten frames fall inside the 0.4 s move from the origin, so x is checked to be partway
        // towards 4 rather than at either end.
        Host.RunFrames(10);
        Assert.InRange(o.transform.position.x, 1.5f, 3f);
        // Fifty more frames leave time for all four tweens to finish.
        Host.RunFrames(50);
        Assert.True(done);
        Assert.Equal(new Vector3(4f, 2f, 0f), o.transform.position);
        Assert.Equal(new Vector3(2f, 2f, 1f), o.transform.localScale);
        Near(new Color(1f, 0f, 0f, 1f), o.renderer.material.color);
        // Rotating the sprite 90 degrees about z turns its up vector from (0, 1, 0) to (-1, 0, 0),
        // a counter-clockwise turn.
        Near(new Vector3(-1f, 0f, 0f), o.transform.up);
    }

    [Fact]
    public void VaultGivesBackRecycledObject()
    {
        TPObjectVault vault = new TPObjectVault();
        int made = 0;
        // The factory counts its calls so the test can prove the second Reuse handed back the
        // pooled instance instead of building a new one.
        TPObjectSuper New(object data)
        {
            made++;
            return new GameObject("pooled").AddComponent<FwPooled>();
        }
        FwPooled a = (FwPooled)vault.Reuse(New, 1);
        // Recycling deactivates the object and marks it bRecycled while the vault keeps it for the
        // next Reuse.
        vault.Recycle(a);
        Assert.False(a.gameObject.activeSelf);
        Assert.True(a.bRecycled);
        // Reuse with new data 2 must return the same object, reactivated, with bRecycled cleared
        // and 2 passed to ReuseReset.
        FwPooled b = (FwPooled)vault.Reuse(New, 2);
        Assert.Same(a, b);
        Assert.Equal(1, made);
        Assert.True(b.gameObject.activeSelf);
        Assert.False(b.bRecycled);
        Assert.Equal(2, b.resetData);
    }

    [Fact]
    public void SpriteCellsShareOneMeshAndFollowTheirClient()
    {
        FwSprites m = FwSprites.Build();
        Transform client = new GameObject("client").transform;
        // Cell 0 is a square digit bound to client; cell 11 is the wide sprite with no client,
        // placed only by its own Pos.
        TPSpriteCell2 square = m.NewCell(0, client);
        TPSpriteCell2 wide = m.NewCell(11);
        wide.Pos = new Vector3(-1f, 0f, 0f);
        // Frames run both before and after the client moves, so the check shows the cell follows
        // the move rather than keeping its first position.
        Host.RunFrames(2);
        client.position = new Vector3(2f, 3f, 0f);
        Host.RunFrames(1);
        Vector3[] v = m.Mesh.vertices;
        // With the client at (2, 3), the square cell's first and fourth vertices sit 0.5 either
        // side of it, a 1 by 1 quad centred on the client.
        Near(new Vector3(1.5f, 2.5f, 0f), v[square.VerticesIdx]);
        Near(new Vector3(2.5f, 3.5f, 0f), v[square.VerticesIdx + 3]);
        // The wide cell centred on (-1, 0) spans 1 unit across and 0.5 up, the same 2:1 shape as
        // its 0.5 by 0.25 UV rect.
        Near(new Vector3(-1.5f, -0.25f, 0f), v[wide.VerticesIdx]);
        Near(new Vector3(-0.5f, 0.25f, 0f), v[wide.VerticesIdx + 3]);
        // Both cells share one submesh and the manager's first material rather than getting a mesh
        // or material each.
        Assert.Equal(1, m.Mesh.subMeshCount);
        Assert.Same(m.materials[0], m.GetComponent<MeshRenderer>().sharedMaterial);
        int t = wide.VerticesIdx;
        // Each cell owns six triangle indices: two triangles over its four vertices that share the
        // edge between t + 1 and t + 2.
        Assert.Equal(new int[] { t, t + 1, t + 2, t + 2, t + 1, t + 3 }, new System.ArraySegment<int>(m.Mesh.triangles, wide.TrianglesIdx, 6).ToArray());
    }

    [Fact]
    public void NumbersCountUpOnSpriteDigitsAndOnGUIText()
    {
        // The manager built here supplies the digit cells that TPDelayTextureNumber2 shows, which
        // is why m.Text can read that display back.
        FwSprites m = FwSprites.Build();
        TPDelayTextureNumber2 digits = new GameObject("digits").AddComponent<TPDelayTextureNumber2>();
        // GUIText is added before the number component wakes so it can find its text.
        TPDelayGUITextNumber text = Make<TPDelayGUITextNumber>("text", null, typeof(GUIText));
        digits.InitNumber(0);
        text.InitNumber(0);
        Assert.Equal("0", m.Text());
        digits.ChangeToNumber(57);
        // The step delay is set before ChangeToNumber starts the count.
        text.changeDelay = 0.02f;
        text.ChangeToNumber(57);
        Host.RunFrames(4);
        // After four frames both displays must be strictly between 0 and 57, showing a count
        // rather than a jump to the target.
        Assert.InRange(int.Parse(m.Text()), 1, 56);
        Assert.InRange(int.Parse(text.thisGUIText.text), 1, 56);
        Host.RunFrames(80);
        Assert.Equal("57", m.Text());
        Assert.Equal("57", text.thisGUIText.text);
        // bChanging is cleared once the target has been reached.
        Assert.False(text.bChanging);
    }

    [Fact]
    public void BarIsSizedFromDesignPixelsAndFilledFromValue()
    {
        // 1920x1280 is twice the 960x640 design size, so the 100 by 200 design bar becomes a 200
        // by 400 pixel inset.
        FitScreen(1920, 1280, false);
        TPTextureBar bar = Bar<TPTextureBar>();
        Assert.Equal(new Rect(0f, 0f, 200f, 400f), bar.guiTexture.pixelInset);
        // 25 of 100 gives a fill of 0.25, which shrinks the inset width from 200 to 50 while the
        // height stays 400.
        Assert.Equal(0.25f, bar.RefreshBarX(25L, 100L));
        Assert.Equal(new Rect(0f, 0f, 50f, 400f), bar.guiTexture.pixelInset);
    }

    [Fact]
    public void MenuButtonTapFiresOnRelease()
    {
        List<string> log = new List<string>();
        Menu(true, Button(0.5f, "A", log));
        // Clear leaves a 960x640 screen, so the button at viewport x 0.5, y 0.5 sits around (480,
        // 320), and this touch lands 10 pixels from that point.
        Touch(new Vector2(470f, 330f));
        Host.RunFrames(2);
        // Pressing only starts the visual effect; the tap function has not run yet.
        Assert.Equal("Av", string.Join(" ", log));
        // Touch with no points clears all touches, which the menu takes as a release: the effect
        // is turned off, then the tap fires.
        Touch();
        Host.RunFrames(2);
        Assert.Equal("Av A^ AT", string.Join(" ", log));
    }

    [Fact]
    public void BillboardSpriteFacesTheCamera()
    {
        Camera cam = MainCamera();
        cam.transform.rotation = Quaternion.Euler(30f, 40f, 0f);
        TPSprite sprite = new GameObject("sprite").AddComponent<TPSprite>();
        // One frame lets the billboard turn towards the camera.
        Host.RunFrames(1);
        // The sprite's forward points back along the camera's view direction and its up matches
        // the camera's, so it faces the camera square on.
        Near(-(cam.transform.rotation * Vector3.forward), sprite.transform.rotation * Vector3.forward);
        Near(cam.transform.up, sprite.transform.up);
        sprite.SetColor(new Color(0f, 1f, 0f, 1f));
        // SetColor writes the colour into the mesh's vertex colours, sampled here on the fourth
        // vertex.
        Near(new Color(0f, 1f, 0f, 1f), sprite.GetComponent<MeshFilter>().mesh.colors[3]);
    }

    [Fact]
    public void ParticleObjectDiesWhenItsParticlesEnd()
    {
        TPParticle p = Make<TPParticle>("spark", null, typeof(ParticleSystem));
        // A short non-looping burst, so the system finishes within the frames run below.
        p.thisParticle.loop = false;
        p.thisParticle.duration = 0.2f;
        p.thisParticle.startLifetime = 0.2f;
        // After 15 frames the burst still has particles; 10 more let them expire so the object
        // destroys itself.
        Host.RunFrames(15);
        Assert.True(p != null);
        Assert.True(p.thisParticle.particleCount > 0);
        Host.RunFrames(10);
        // Unity's overloaded == makes a destroyed component compare equal to null, which is how
        // its destruction shows here.
        Assert.True(p == null);
    }

    [Fact]
    public void DesignPixelsScaleToTheScreenAndCameraFitsIt()
    {
        FitScreen(1920, 1280, false);
        // At twice the design size every design value doubles: (10, 20, 100, 50) becomes (20, 40,
        // 200, 100).
        Assert.Equal(new Rect(20f, 40f, 200f, 100f), TPScreenBase.Rect(10f, 20f, 100f, 50f));
        // With spare set on 1136x640, the camera keeps a 960x640 area: 640 high, 960 wide and
        // centred, with (1136 - 960) / 2 = 88 pixels of margin on the left.
        FitScreen(1136, 640, true);
        Camera cam = MainCamera();
        TPScreenBase.CameraAdjust(cam);
        Assert.Equal(88f, cam.pixelRect.x, 2);
        Assert.Equal(960f, cam.pixelRect.width, 2);
        Assert.Equal(640f, cam.pixelRect.height, 2);
    }

    [Fact]
    public void DataHelpers()
    {
        TPLinkList list = new TPLinkList();
        // The comparer orders by NodeId ascending, so AddNodeSort puts 5, 1, 3 into the order 1,
        // 3, 5.
        list.Comparer = (a, b) => (int)a.NodeId - (int)b.NodeId;
        foreach (int id in new int[] { 5, 1, 3 })
            list.AddNodeSort(new TPNode(id));
        Assert.Equal(new object[] { 1, 3, 5 }, new object[] { list.NodeFirst.NodeId, list.NodeFirst.NodeNext.NodeId, list.NodeLast.NodeId });
        // TPBitFlag64 converts from and to a plain integer, and its indexer takes a bit mask, here
        // the single bit 1 << 40.
        TPBitFlag64 flags = 0;
        flags[1UL << 40] = true;
        Assert.True(flags[1UL << 40]);
        Assert.Equal(1UL << 40, (ulong)flags);
        TPQueueSmooth smooth = new TPQueueSmooth(4, 0.02f, 0.01f, 1f);
        float v = 10f;
        smooth.QueueSmoothFix(ref v, 0.02f);
        Assert.Equal(5f, v);
        // Positive angles turn counter-clockwise: up (0, 1) turned 90 degrees becomes (-1, 0), and
        // (-1, 0, 0) becomes (0, -1, 0).
        Near(new Vector3(-1f, 0f, 0f), Vector2.up.Rotate(90f));
        Near(new Vector3(0f, -1f, 0f), new Vector3(-1f, 0f, 0f).Rotate2D(90f));
    }

    [Fact]
    public void StoreIconPulsesAndWaitingPanelLaunches()
    {
        IAPStoreIcon icon = Make<IAPStoreIcon>("icon", null, typeof(SpriteRenderer));
        // Two points of the pulse are sampled: dark and faint after 32 frames, then light and more
        // opaque 10 frames later.
        Host.RunFrames(32);
        Near(new Color(0f, 0f, 0f, 0.4f), icon.thisSpriteRender.color);
        Host.RunFrames(10);
        Near(new Color(0.9f, 0.9f, 0.9f, 0.8f), icon.thisSpriteRender.color);
        GameObject panel = new GameObject("waiting");
        // The panel starts inactive so the test shows that Launch itself activates it.
        panel.SetActive(false);
        IAPWaiting waiting = panel.AddComponent<IAPWaiting>();
        waiting.Launch();
        Assert.True(panel.activeSelf);
        Assert.NotNull(waiting.Accessory);
    }
}
