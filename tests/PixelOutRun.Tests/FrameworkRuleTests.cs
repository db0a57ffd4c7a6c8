/*
 * Exercises a game framework's coroutine threads, movement, color and rotation tweens, object
 * pools, batched sprite cells, number and bar displays, touch buttons and menus, tilt input,
 * screen fitting, particles, a linked list, bit flags and input smoothing. Tests build objects
 * directly or through helpers inherited from TestScene, advance simulated time with
 * Host.RunFrames, and then assert positions, mesh arrays, logs or counts. The frame counts between
 * calls decide which state gets checked. Threads start with NewThread on a local coroutine that
 * receives a TPCode handle, and several results are read from static members such as
 * TPMenuBase.FocusMenu, TPBase.AngleCalibrate and TPScreenBase ratios.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkRuleTests : TestScene
{
    [Fact]
    public void ChainedStepsCarryTheirLeftoverTime()
    {
        TPObject o = Obj();
        // Written by the coroutine on the frame its last wait finishes, so it records when the
        // whole chain ended rather than whether it ended.
        int end = 0;
        IEnumerator Run(TPCode t)
        {
            // Ten waits of 0.05 make 0.5 of simulated time. The narrow 24 to 27 window only holds
            // if time left over at the end of one wait counts toward the next, instead of each
            // wait starting fresh on a later frame.
            for (int i = 0; i < 10; i++)
                yield return t.Idle(0.05f);
            end = Time.frameCount;
        }
        o.NewThread(Run);
        Host.RunFrames(40);
        Assert.InRange(end, 24, 27);
    }

    [Theory]
    [InlineData("MoveTo", 0)]
    [InlineData("MoveToAcc", -1)]
    [InlineData("MoveToDec", 1)]
    [InlineData("Move", 0)]
    [InlineData("MoveAcc", -1)]
    [InlineData("MoveDec", 1)]
    [InlineData("Go", 0)]
    [InlineData("GoAcc", -1)]
    [InlineData("GoDec", 1)]
    [InlineData("MoveToGravity", 0)]
    [InlineData("MoveToFlat", 0)]
    [InlineData("MoveGravity", 0)]
    public void MovesEndExactlyOnTargetWithTheirEasing(string kind, int ease)
    {
        TPObject o = Obj();
        // Starts at x 1 so the target at x 5 and the offset of 4 describe the same end point, and
        // the midpoint is x 3.
        o.MoveTo(new Vector3(1f, 0f, 0f));
        Vector3 to = new Vector3(5f, 0f, 0f), by = new Vector3(4f, 0f, 0f);
        IEnumerator Run(TPCode t)
        {
            // Gives Go, GoAcc and GoDec their heading, since they take only a distance.
            t.Dir(Vector3.right);
            switch (kind)
            {
                case "MoveTo": yield return t.MoveTo(to, 1f); break;
                case "MoveToAcc": yield return t.MoveToAcc(to, 1f); break;
                case "MoveToDec": yield return t.MoveToDec(to, 1f); break;
                case "Move": yield return t.Move(by, 1f); break;
                case "MoveAcc": yield return t.MoveAcc(by, 1f); break;
                case "MoveDec": yield return t.MoveDec(by, 1f); break;
                case "Go": yield return t.Go(4f, 1f); break;
                case "GoAcc": yield return t.GoAcc(4f, 1f); break;
                case "GoDec": yield return t.GoDec(4f, 1f); break;
                case "MoveToFlat": yield return t.MoveToGravity(to, Vector3.zero, 1f); break;
                case "MoveGravity": yield return t.MoveGravity(by, Vector3.zero, 1f); break;
                // The "MoveToGravity" case reaches this default branch, which is the only one with
                // a non-zero gravity (2 upward), so only it should rise mid-flight.
                default: yield return t.MoveToGravity(to, new Vector3(0f, 2f, 0f), 1f); break;
            }
        }
        o.NewThread(Run);
        // About half of the one-second move. A linear move sits near x 3 (1 + 4 × 0.5), an
        // accelerating one lags below 2.7, and a decelerating one runs ahead past 3.3. The
        // expected easing sign encodes this.
        Host.RunFrames(24);
        Vector3 half = o.transform.position;
        Assert.Equal(ease, half.x < 2.7f ? -1 : half.x > 3.3f ? 1 : 0);
        // With "MoveToFlat" and "MoveGravity" passing zero gravity, only the default branch's
        // upward gravity lifts y above 1.5 halfway through.
        Assert.Equal(kind == "MoveToGravity", half.y > 1.5f);
        // Runs well past the end of the move. Both the transform and GetPos must land on the
        // target, so the object's own stored position has to agree with what is rendered.
        Host.RunFrames(30);
        Near(to, o.transform.position);
        Near(to, o.GetPos());
    }

    [Fact]
    public void EndThreadStopsOneAndEndThreadAllStopsTheRest()
    {
        TPObject o = Obj();
        float[] a = new float[1], b = new float[1];
        TPCode ended = null;
        // Both lerps write into a one-element array, so the test can read each value while the
        // thread is running.
        IEnumerator LerpA(TPCode t) { yield return t.FloatLerp(a, 0f, 10f, 1f); }
        IEnumerator LerpB(TPCode t) { yield return t.FloatLerp(b, 0f, 10f, 1f); }
        TPCode ta = o.NewThread(LerpA);
        // The callback stores the thread it receives, so Assert.Same below checks that EndThread
        // reports the thread that actually ended.
        ta.EndThreadCall = t => ended = t;
        o.NewThread(LerpB);
        Host.RunFrames(10);
        ta.EndThread();
        Assert.Same(ta, ended);
        float stopped = a[0];
        Host.RunFrames(10);
        // Ten frames into a one-second lerp from 0 to 10 the value has moved only part way. The
        // range 1 to 4 allows for frame timing.
        Assert.InRange(stopped, 1f, 4f);
        Assert.Equal(stopped, a[0]);
        float moving = b[0];
        // The second thread keeps running after the first ends, so EndThread affects only the
        // thread it is called on.
        Assert.True(moving > stopped);
        // Stops every remaining thread on the object, which freezes b at its current value.
        o.EndThreadAll();
        Host.RunFrames(10);
        Assert.Equal(moving, b[0]);
    }

    [Fact]
    public void AlphaAndNoAlphaTweensKeepTheOtherChannels()
    {
        TPObject o = Obj();
        o.SetColor(new Color(1f, 0.5f, 0f, 1f));
        Color mid = Color.clear;
        IEnumerator Run(TPCode t)
        {
            // A short fade that should change only alpha, from 1 to 0.2, leaving red 1, green 0.5
            // and blue 0 as they were.
            yield return t.SetAlpha(0.2f, 0.1f);
            mid = o.renderer.material.color;
            // Tweens to blue without touching alpha, so the 0.2 set above must survive into the
            // final color.
            yield return t.SetColorNoAlpha(new Color(0f, 0f, 1f, 1f), 0.1f);
        }
        o.NewThread(Run);
        Host.RunFrames(20);
        Near(new Color(1f, 0.5f, 0f, 0.2f), mid);
        Near(new Color(0f, 0f, 1f, 0.2f), o.renderer.material.color);
    }

    [Fact]
    public void ZEulerAimTurnsAtItsRateAndStopsOnTheTarget()
    {
        TPObject o = Obj();
        // The target is straight up from the object, which means a z angle of 90. The 90 is the
        // turn rate in degrees, so the object is about halfway (near 45) after 25 frames and holds
        // at 90 once it arrives.
        IEnumerator Run(TPCode t) { yield return t.ZEulerAim(new Vector3(0f, 5f, 0f), 90f, 2f); }
        o.NewThread(Run);
        Host.RunFrames(25);
        Assert.InRange(o.transform.eulerAngles.z, 40f, 50f);
        Host.RunFrames(50);
        Assert.Equal(90f, o.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void VaultRecycleDetachesAndReusesTheLastRecycledFirst()
    {
        TPObjectVault vault = new TPObjectVault();
        GameObject parent = new GameObject("parent");
        FwPooled a = new GameObject("a").AddComponent<FwPooled>(), b = new GameObject("b").AddComponent<FwPooled>();
        // Only a gets a parent, so the assertion below shows that Recycle detaches a pooled object
        // from its parent.
        a.transform.parent = parent.transform;
        // recycled on the pooled component counts recycle notifications; a is recycled once.
        vault.Recycle(a);
        vault.Recycle(b);
        Assert.Equal(1, a.recycled);
        Assert.Null(a.transform.parent);
        Assert.Equal(2, vault.Count);
        // Reuse hands back the most recently recycled object first (b, then a). The factory
        // returning null is never needed while the pool has items.
        Assert.Same(b, vault.Reuse(d => null, "x"));
        Assert.Same(a, vault.Reuse(d => null, "y"));
        // The data passed to Reuse reaches the reused object's reset, so a holds "y" and not "x".
        Assert.Equal("y", a.resetData);
        // Once the pool is empty, Reuse falls back to the factory, and this one returns null.
        Assert.Null(vault.Reuse(d => null, "z"));
    }

    [Fact]
    public void VaultPoolsComponentsAndGameObjectsAndClearAllDestroysThem()
    {
        TPObjectVault parts = new TPObjectVault(), things = new TPObjectVault();
        int resets = 0, cleared = 0;
        // The factory creates the component because the pool is empty. The reset callback does not
        // run for a newly created one: resets stays 0 here and only becomes 2 after the later
        // reuse with data 2. Had reset run on creation, the total would be 3.
        Component part = parts.ReuseComponent(d => new GameObject("part").AddComponent<SpriteRenderer>(), (c, d) => resets += (int)d, 1);
        parts.RecycleComponent(part);
        // Recycling a component deactivates its GameObject, and reusing it below activates it
        // again.
        Assert.False(part.gameObject.activeSelf);
        Assert.Same(part, parts.ReuseComponent(d => null, (c, d) => resets += (int)d, 2));
        Assert.Equal(2, resets);
        Assert.True(part.gameObject.activeSelf);
        object data = 3;
        // The GameObject pool passes its data by ref, so a reset callback can write back to the
        // caller. The reuse below changes data from 3 to 4.
        GameObject thing = things.ReuseGameObject((ref object d) => new GameObject("thing"), null, ref data);
        things.RecycleGameObject(thing);
        Assert.Same(thing, things.ReuseGameObject((ref object d) => null, (GameObject g, ref object d) => d = 4, ref data));
        Assert.Equal(4, data);
        // Only thing is back in a pool when the vault data is cleared. part is still out in use,
        // which is why it survives the clear.
        things.RecycleGameObject(thing);
        System.Action onClear = () => cleared++;
        TPObjectVault.ClearAllEvent += onClear;
        TPObjectVault.ClearVaultData();
        // The handler is removed right after the clear, so later clears in other tests cannot bump
        // this counter.
        TPObjectVault.ClearAllEvent -= onClear;
        // Unity destroys objects at the end of the frame, so a frame must pass before the pooled
        // GameObject compares equal to null.
        Host.RunFrames(1);
        Assert.Equal(1, cleared);
        Assert.Equal(0, things.Count);
        Assert.True(thing == null && part != null);
    }

    [Theory]
    [InlineData(TPSpriteAnimMode2.NORMAL | TPSpriteAnimMode2.LOOP, 1f, "012301230", "11")]
    [InlineData(TPSpriteAnimMode2.NORMAL | TPSpriteAnimMode2.LOOP, 2f, "01230123012301230123", "11111")]
    [InlineData(TPSpriteAnimMode2.PINGPONG | TPSpriteAnimMode2.LOOP, 1f, "0123210123", "1")]
    [InlineData(TPSpriteAnimMode2.REVERSE | TPSpriteAnimMode2.LOOP, 1f, "32103210", "11")]
    [InlineData(TPSpriteAnimMode2.NORMAL, 1f, "0123", "1")]
    [InlineData(TPSpriteAnimMode2.REVERSE, 1f, "3210", "1")]
    [InlineData(TPSpriteAnimMode2.PINGPONG, 1f, "0123210", "1")]
    public void AnimationModesStepFramesAndReportLoops(TPSpriteAnimMode2 mode, float speed, string frames, string loops)
    {
        FwSprites m = FwSprites.Build();
        TPSpriteCell2 c = m.NewCellAnimSet("car");
        string seen = "", calls = "";
        // Each finished pass calls the callback with a value, and those values are appended to
        // calls. One-shot modes expect a single "1" at the end.
        c.animCallback = n => calls += n;
        Assert.True(c.PlayAnim("run", mode, speed));
        for (int i = 0; i < 60; i++)
        {
            Host.RunFrames(1);
            string f = m.Frame(c).ToString();
            // Records a frame only when it differs from the last one recorded. seen is then the
            // order of distinct frames shown, such as 0123210 for a single ping-pong.
            if (!seen.EndsWith(f))
                seen += f;
        }
        // Doubling the speed shows more frames within the same 60 steps: 20 for speed 2 against 9
        // for speed 1 in looping NORMAL mode.
        Assert.StartsWith(frames, seen);
        Assert.StartsWith(loops, calls);
        // Without LOOP, the recorded frames and calls must be exactly the expected ones, so
        // nothing plays or reports after the single pass.
        if ((mode & TPSpriteAnimMode2.LOOP) == TPSpriteAnimMode2.NONE)
            Assert.Equal(frames + loops, seen + calls);
    }

    [Fact]
    public void FlipsMirrorTheUVsAndToggle()
    {
        FwSprites m = FwSprites.Build();
        TPSpriteCell2 c = m.NewCell(1);
        string Uv()
        {
            // The mesh is rebuilt on the frame update, so a frame must run before the UVs are
            // read.
            Host.RunFrames(1);
            // Reads the UVs of the quad's first and fourth corners, scaled by ten and rounded.
            // Cell 1 starts at u 0.1 to 0.2 and v 0 to 0.1, which reads "1,0 2,1".
            Vector2 a = m.Mesh.uv[c.UVsIdx] * 10f, b = m.Mesh.uv[c.UVsIdx + 3] * 10f;
            return Mathf.RoundToInt(a.x) + "," + Mathf.RoundToInt(a.y) + " " + Mathf.RoundToInt(b.x) + "," + Mathf.RoundToInt(b.y);
        }
        Assert.Equal("1,0 2,1", Uv());
        c.FlipH();
        Assert.Equal("2,0 1,1", Uv());
        c.FlipV();
        Assert.Equal("2,1 1,0", Uv());
        // Flips toggle against the current state. After H and V are both set, FlipHV clears both
        // and restores the first reading.
        c.FlipHV();
        Assert.Equal("1,0 2,1", Uv());
        // SetFlip replaces the flip state rather than toggling it, so only V is mirrored and the
        // horizontal flip is gone.
        c.SetFlip(TPSpriteCellFlip2.V_FLIP);
        Assert.Equal("1,1 2,0", Uv());
    }

    [Theory]
    [InlineData(TPAlign.CENTER, -0.5f, -0.25f)]
    [InlineData(TPAlign.X_LEFT | TPAlign.Y_BOTTOM, 0f, 0f)]
    [InlineData(TPAlign.X_RIGHT | TPAlign.Y_TOP, -1f, -0.5f)]
    [InlineData(TPAlign.X_LEFT | TPAlign.Y_TOP, 0f, -0.5f)]
    public void AlignmentPlacesTheQuadAroundItsOrigin(TPAlign align, float x, float y)
    {
        FwSprites m = FwSprites.Build();
        TPSpriteCell2 c = m.NewCell(11);
        // Sets a different alignment first, so the next assignment is a real change even when
        // align equals the starting value.
        c.Align = TPAlign.X_RIGHT;
        c.Align = align;
        Host.RunFrames(2);
        // Cell 11's quad is 1 wide and 0.5 high. Centering puts its first corner at minus half of
        // each (-0.5, -0.25), and right-top alignment moves it a full width and height down-left
        // (-1, -0.5).
        Near(new Vector3(x, y, 0f), m.Mesh.vertices[c.VerticesIdx]);
        Near(new Vector3(x + 1f, y + 0.5f, 0f), m.Mesh.vertices[c.VerticesIdx + 3]);
    }

    [Fact]
    public void ChildCellFollowsItsParentAndHiddenCellIsCleared()
    {
        FwSprites m = FwSprites.Build();
        TPSpriteCell2 parent = m.NewCell(0), child = m.NewCell(0);
        parent.Pos = new Vector3(2f, 0f, 0f);
        child.Pos = new Vector3(3f, 1f, 0f);
        Host.RunFrames(2);
        // Setting the parent turns the child's Pos into an offset from the parent: (3,1) minus
        // (2,0) gives (1,1).
        child.parent = parent;
        Near(new Vector3(1f, 1f, 0f), child.Pos);
        parent.Pos = new Vector3(5f, 0f, 0f);
        Host.RunFrames(1);
        // The real position adds the parent's new x of 5 to the offset, giving (6,1). This is read
        // after a frame has updated the parent.
        Near(new Vector3(6f, 1f, 0f), child.GetRealPos());
        m.SetSpriteVisible(child, false);
        Host.RunFrames(1);
        // A hidden cell keeps its slot, but its vertices are zeroed and its color cleared, so it
        // draws nothing.
        Assert.Equal(Vector3.zero, m.Mesh.vertices[child.VerticesIdx]);
        Near(Color.clear, m.Mesh.colors[child.ColorsIdx]);
        m.SetSpriteVisible(child, true);
        Host.RunFrames(1);
        // Showing the cell again redraws it at its real position. Cell 0's unit quad puts the
        // first corner half a unit down-left of (6,1), at (5.5,0.5).
        Near(new Vector3(5.5f, 0.5f, 0f), m.Mesh.vertices[child.VerticesIdx]);
        Near(child.color, m.Mesh.colors[child.ColorsIdx]);
    }

    [Fact]
    public void RemovedCellsAreCollectedAndTheMeshShrinks()
    {
        FwSprites m = FwSprites.Build();
        List<TPSpriteCell2> cells = new List<TPSpriteCell2>();
        for (int i = 0; i < 40; i++)
            cells.Add(m.NewCell(i % 10));
        Host.RunFrames(1);
        // Forty quads need 160 vertices, but the mesh holds 256. After removal, the 32 cells left
        // fill exactly 128, so the mesh size moves in those steps.
        Assert.Equal(256, m.Mesh.vertices.Length);
        for (int i = 32; i < 40; i++)
            cells[i].Remove();
        // Remove marks the cell not ready at once. The mesh only shrinks after GarbageCollection
        // and the next frame.
        Assert.False(cells[39].bReady);
        m.GarbageCollection();
        Host.RunFrames(1);
        Assert.Equal(128, m.Mesh.vertices.Length);
        // Cell 31 survives the compaction with its geometry intact. It uses sprite 1 at the
        // origin, so its fourth corner is at (0.5,0.5).
        Near(new Vector3(0.5f, 0.5f, 0f), m.Mesh.vertices[cells[31].VerticesIdx + 3]);
    }

    [Fact]
    public void ResourcePopsFreeIndexesAndGuardsPushAndMark()
    {
        TPResource2 r = new TPResource2();
        // Pop hands out the lowest free index, starting at 0, and the pool starts with room for
        // 32.
        Assert.Equal(new int[] { 0, 1, 2 }, new int[] { r.Pop(), r.Pop(), r.Pop() });
        Assert.Equal(32, r.GetSize());
        Assert.Equal(3, r.GetCount());
        Assert.True(r.Push(1));
        // Pushing an index that is already free, or one beyond the current size, is refused and
        // leaves the count unchanged.
        Assert.False(r.Push(1));
        Assert.False(r.Push(40));
        Assert.Equal(2, r.GetCount());
        // The freed index 1 is again the lowest free one, so the next Pop returns it.
        Assert.Equal(1, r.Pop());
        Assert.True(r.Mark(4));
        Assert.False(r.Mark(4));
        // Mark reserves index 4, so the following Pops skip it and give 3 and then 5. Marking an
        // index that is already taken returns false.
        Assert.Equal(new int[] { 3, 5 }, new int[] { r.Pop(), r.Pop() });
        Assert.True(r.Mark(70));
        // Marking 70 grows the pool in steps of 32 until the index fits: 70 needs three blocks, so
        // the size becomes 96.
        Assert.Equal(96, r.GetSize());
        Assert.True(r.Push(70));
        Assert.False(r.Push(70));
        TPResource2 sized = new TPResource2();
        sized.SetSize(64);
        Assert.Equal(new int[] { 0, 1 }, new int[] { sized.Pop(), sized.Pop() });
        Assert.Equal(64, sized.GetSize());
    }

    [Fact]
    public void PlaneTakesItsCellOnceTheManagerExists()
    {
        TPPlane2 plane = new GameObject("plane").AddComponent<TPPlane2>();
        plane.SpriteDataIndex = 2;
        plane.transform.position = new Vector3(2f, 1f, 0f);
        FwSprites m = FwSprites.Build();
        // The plane exists before the sprite manager, so it only gets its cell once frames run
        // after the manager is built. It takes slot 0.
        Host.RunFrames(3);
        plane.transform.position = new Vector3(3f, 1f, 0f);
        plane.SetColor(new Color(1f, 0f, 0f, 1f));
        Host.RunFrames(1);
        // The moved transform and the new color reach the mesh on the next frame. Sprite data 2 is
        // a unit quad centered on (3,1), so corner 0 is at (2.5,0.5).
        Near(new Vector3(2.5f, 0.5f, 0f), m.Mesh.vertices[0]);
        Near(new Color(1f, 0f, 0f, 1f), m.Mesh.colors[0]);
        Near(new Vector2(0.2f, 0f), m.Mesh.uv[0]);
    }

    [Fact]
    public void CellBoundThreadsMoveTheCellUntilEnded()
    {
        FwSprites m = FwSprites.Build();
        TPObjectCell2 cell = new TPObjectCell2(Obj());
        cell.cell = m.NewCell(0);
        IEnumerator Run(TPCode t) { yield return t.MoveTo(new Vector3(4f, 0f, 0f), 0.4f); }
        cell.NewThread(Run);
        Host.RunFrames(25);
        // The move is exact at the end, and it drives the cell's Pos, not only the wrapped object.
        Assert.Equal(new Vector3(4f, 0f, 0f), cell.cell.Pos);
        IEnumerator Slow(TPCode t) { yield return t.MoveTo(Vector3.zero, 1f); }
        cell.NewThread(Slow);
        Host.RunFrames(10);
        cell.EndThreadAll();
        // Position captured right after EndThreadAll. The slower move must not advance it over the
        // next ten frames.
        float x = cell.cell.Pos.x;
        Host.RunFrames(10);
        Assert.Equal(x, cell.cell.Pos.x);
        TPSpriteCell2 shown = cell.cell;
        // Die releases the cell, which is why the cell captured before it reports not ready
        // afterward.
        cell.Die();
        Assert.False(shown.bReady);
    }

    [Fact]
    public void NumberTextIsLaidOutByGlyphWidthsAndReplaced()
    {
        FwSprites m = FwSprites.Build();
        TPTextureNumberMeta2 text = new GameObject("text").AddComponent<TPTextureNumberMeta2>();
        text.SetText("1,2 3");
        // The space produces no glyph cell, so the shown text is "1,23".
        Assert.Equal("1,23", m.Text());
        // Each x adds up the advances before it. After '1' at 0, the comma starts at 1, '2' at
        // 1.5, and '3' at 3 because the space still advances without adding a cell.
        Assert.Equal(new float[] { 0f, 1f, 1.5f, 3f }, m.Shown().ConvertAll(c => c.Pos.x).ToArray());
        text.SetColor(new Color(1f, 0f, 0f, 1f));
        // The color was set before this text existed, yet the new glyph shows it, so the color is
        // kept across SetText.
        text.SetText("7");
        Assert.Equal("7", m.Text());
        Near(new Color(1f, 0f, 0f, 1f), m.Shown()[0].color);
    }

    [Fact]
    public void NumberChangedWhileCountingEndsOnTheLastAndCanBeStopped()
    {
        FwSprites m = FwSprites.Build();
        TPDelayTextureNumber2 digits = new GameObject("digits").AddComponent<TPDelayTextureNumber2>();
        digits.bDollarSign = true;
        digits.InitNumber(0);
        digits.ChangeToNumber(30);
        Host.RunFrames(2);
        // Changing the target while a count is running ends on the newest value, 12 rather than
        // 30. bDollarSign adds the leading "$".
        digits.ChangeToNumber(12);
        Host.RunFrames(60);
        Assert.Equal("$12", m.Text());
        TPDelayGUITextNumber text = Make<TPDelayGUITextNumber>("text", null, typeof(GUIText));
        text.ChangeToNumber(40);
        Host.RunFrames(10);
        Assert.True(text.bChanging);
        // Stops a count toward 40 that is still running, and the text settles on the given 7.
        text.StopChangingAndSet(7);
        Host.RunFrames(10);
        Assert.Equal("7", text.thisGUIText.text);
        FitScreen(1920, 1280, false);
        TPGUIText label = Make<TPGUIText>("label", null, typeof(GUIText));
        label.AdjustFontSize(15f);
        // At 1920 by 1280, the width is twice 960, so a requested size of 15 becomes 30.
        Assert.Equal(30, label.guiText.fontSize);
    }

    [Theory]
    [InlineData(TPAlign.CENTER, -50f, -25f)]
    [InlineData(TPAlign.X_LEFT | TPAlign.Y_BOTTOM, 0f, 0f)]
    [InlineData(TPAlign.X_RIGHT | TPAlign.Y_TOP, -100f, -50f)]
    public void TextureInsetIsAlignedOnItsPosition(TPAlign align, float x, float y)
    {
        TPTextureMeta tex = Make<TPTextureMeta>("tex", t =>
        {
            t.guiTexture.texture = Tex();
            t.PixelsIn960x640 = new Vector2(100f, 50f);
            t.Align = align;
        }, typeof(GUITexture));
        // The inset is the 100 by 50 size shifted by the alignment: half of each when centered,
        // the full size for right-top, and nothing for left-bottom.
        Assert.Equal(new Rect(x, y, 100f, 50f), tex.guiTexture.pixelInset);
    }

    [Fact]
    public void BarsTreatAZeroTotalAsFullAndDelayedBarsSlide()
    {
        TPTextureBarDelay bar = Bar<TPTextureBarDelay>();
        // A zero total is treated as full: the ratio is 1 and the bar has its full 200 height,
        // even when the current value is non-zero.
        Assert.Equal(1f, bar.RefreshBarY(0L, 0L));
        Assert.Equal(200f, bar.guiTexture.pixelInset.height);
        bar.RefreshBarY(5, 0);
        Assert.Equal(200f, bar.guiTexture.pixelInset.height);
        bar.RefreshBarX(3f, 0f);
        Assert.Equal(100f, bar.guiTexture.pixelInset.width);
        bar.RefreshBarX(0L, 10L);
        int ends = 0;
        bar.callbackUpdateEnd = () => ends++;
        // The third argument makes the bar slide. After 12 frames it is partway (30 to 70 of 100),
        // it ends at the full 100 width, and callbackUpdateEnd fires exactly once.
        bar.RefreshBarX(10L, 10L, 0.5f);
        Host.RunFrames(12);
        Assert.InRange(bar.guiTexture.pixelInset.width, 30f, 70f);
        Host.RunFrames(20);
        Assert.Equal(100f, bar.guiTexture.pixelInset.width);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void RageAndLifeBarsFlashThenSettleAndRageUseEmptiesOverTwentySeconds()
    {
        TPTextureBar bar = Bar<TPTextureBar>(), lifeBar = Bar<TPTextureBar>();
        RageBar rage = new GameObject("rage").AddComponent<RageBar>();
        rage.Bar = bar;
        rage.RageTotal = 10;
        rage.Rage = 5;
        // A rage of 5 out of 10 sets the bar to half of its 200 height straight away.
        Assert.Equal(100f, bar.guiTexture.pixelInset.height);
        Host.RunFrames(6);
        // The bar first flashes with a high red channel, then settles to grey at 0.4 alpha.
        Assert.True(bar.guiTexture.color.r > 0.6f);
        Host.RunFrames(100);
        Near(new Color(0.5f, 0.5f, 0.5f, 0.4f), bar.guiTexture.color);
        rage.Rage = 0;
        // The flash starts from a full bar even though Rage was just set to 0. It is near half
        // (100) after 500 frames and empty by 1020.
        rage.FlashRageUse();
        Host.RunFrames(500);
        Assert.InRange(bar.guiTexture.pixelInset.height, 90f, 110f);
        Host.RunFrames(520);
        Assert.Equal(0f, bar.guiTexture.pixelInset.height);
        LifeBar life = new GameObject("life").AddComponent<LifeBar>();
        life.Bar = lifeBar;
        life.LifeTotal = 4;
        life.Life = 3;
        // Three lives out of four give three quarters of 200.
        Assert.Equal(150f, lifeBar.guiTexture.pixelInset.height);
        Host.RunFrames(4);
        life.Life = 0;
        // Dropping to zero empties the life bar at once, with no slide, and turns it grey.
        Assert.Equal(0f, lifeBar.guiTexture.pixelInset.height);
        Near(new Color(0.5f, 0.5f, 0.5f, 0.4f), lifeBar.guiTexture.color);
    }

    [Fact]
    public void HeldRepeatButtonFiresEachFrameAndSlidingOffCancelsATap()
    {
        List<string> log = new List<string>();
        TPTextureButtonMeta repeat = Button(0.25f, "R", log), tap = Button(0.75f, "A", log);
        repeat.bRepeat = true;
        Menu(false, repeat, tap);
        // 240 and 720 on the x axis are a quarter and three quarters of 960, matching the
        // positions the two buttons are built at.
        Touch(new Vector2(240f, 320f));
        Host.RunFrames(3);
        Touch();
        Host.RunFrames(1);
        // A repeat button adds an entry on each of the three held frames, between its down and up
        // entries.
        Assert.Equal("Rv RT RT RT R^ Rx", string.Join(" ", log));
        log.Clear();
        Touch(new Vector2(720f, 320f));
        Host.RunFrames(1);
        // Moving the touch off the button before release ends with the up entry only, so no tap is
        // logged.
        Touch(new Vector2(720f, 100f));
        Host.RunFrames(1);
        Touch();
        Host.RunFrames(1);
        Assert.Equal("Av A^", string.Join(" ", log));
    }

    [Fact]
    public void OnlyOneButtonTakesTheTouchesAndHidingReleasesIt()
    {
        List<string> log = new List<string>();
        TPTextureButtonMeta a = Button(0.25f, "A", log), b = Button(0.75f, "B", log);
        Menu(true, a, b);
        // Touches land on both buttons at once, but only the first button logs anything.
        Touch(new Vector2(240f, 320f), new Vector2(720f, 320f));
        Host.RunFrames(2);
        a.HideAndUp();
        // HideAndUp logs an up for the held button, followed by the trailing entry.
        Assert.Equal("Av A^ Ax", string.Join(" ", log));
    }

    [Fact]
    public void ChildMenuTakesTheFocusAndGivesItBack()
    {
        List<string> log = new List<string>();
        TPMenuBase root = Menu(true, Button(0.25f, "A", log));
        TPMenuBase parent = Make<TPMenuBase>("parent", m => m.parentMenu = root);
        GameObject childGo = new GameObject("child");
        childGo.SetActive(false);
        TPMenuBase child = childGo.AddComponent<TPMenuBase>();
        child.parentMenu = parent;
        child.bDeactivateParent = true;
        Assert.Same(parent, TPMenuBase.FocusMenu);
        // Activating a child with bDeactivateParent takes focus and deactivates its parent.
        // Deactivating the child gives focus back and reactivates the parent.
        childGo.SetActive(true);
        Assert.Same(child, TPMenuBase.FocusMenu);
        Assert.False(parent.gameObject.activeSelf);
        childGo.SetActive(false);
        Assert.Same(parent, TPMenuBase.FocusMenu);
        Assert.True(parent.gameObject.activeSelf);
        parent.gameObject.SetActive(false);
        // With parent inactive, focus falls back to root, so its button gets the full down, up and
        // tap sequence.
        Assert.Same(root, TPMenuBase.FocusMenu);
        Touch(new Vector2(240f, 320f));
        Host.RunFrames(1);
        Touch();
        Host.RunFrames(1);
        Assert.Equal("Av A^ AT", string.Join(" ", log));
    }

    [Fact]
    public void SpriteButtonIsTappedAtItsWorldPlace()
    {
        MainCamera();
        Make<TPTouchControl>("touch", null);
        TPSpriteButtonMeta button = Make<TPSpriteButtonMeta>("button", b => b.transform.position = new Vector3(3f, 0f, 0f), typeof(SpriteRenderer), typeof(BoxCollider2D));
        int taps = 0;
        button.TapFunctionCall = (b, on) => taps += on ? 1 : 0;
        TPSpriteMenuBase menu = Make<TPSpriteMenuBase>("menu", m => m.Buttons = new TPSpriteButtonMeta[] { button });
        void Tap(float x)
        {
            Touch(new Vector2(x, 320f));
            Host.RunFrames(2);
            Touch();
            Host.RunFrames(2);
        }
        // 672 is the screen x where the button at world x 3 is drawn, while 288 is the mirrored
        // point and hits nothing. Only a touch counts, and only when on is true.
        Tap(288f);
        Tap(672f);
        Assert.Equal(1, taps);

        // A new menu that names this menu as parent takes the focus, so the tap on the button is
        // ignored.
        TPSpriteMenuBase child = Make<TPSpriteMenuBase>("child", m => m.parentMenu = menu);
        Tap(672f);
        Assert.Equal(1, taps);
        Make<TPSpriteMenuBase>("inner", m => { m.parentMenu = child; m.bDeactivateParent = true; }).gameObject.SetActive(false);
        // With child and inner both inactive, focus returns to the first menu and the tap counts
        // again.
        child.gameObject.SetActive(false);
        Tap(672f);
        Assert.Equal(2, taps);
    }

    [Fact]
    public void PlaneButtonRangeFollowsItAndItIsRecycledOffCamera()
    {
        MainCamera();
        TPPlaneButton button = new GameObject("button").AddComponent<TPPlaneButton>();
        button.transform.position = new Vector3(3f, 0f, 0f);
        button.SetButtonRange(new Rect(-20f, -20f, 40f, 40f));
        // The range is 20 pixels either way around the button's screen point, here x 672.
        Assert.True(button.IsButtonDown(new Vector2(672f, 320f)));
        button.transform.position = new Vector3(-3f, 0f, 0f);
        // The range follows the transform only after a frame has run.
        Host.RunFrames(1);
        Assert.False(button.IsButtonDown(new Vector2(672f, 320f)));
        Assert.True(button.IsButtonDown(new Vector2(288f, 320f)));
        button.Accessory.bRecycleOutCamera = true;
        // x 30 is outside the camera view, so with bRecycleOutCamera set the button is recycled
        // and its GameObject deactivated.
        button.transform.position = new Vector3(30f, 0f, 0f);
        Host.RunFrames(1);
        Assert.True(button.bRecycled);
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void TouchControlFillsFingerSlotsAndAfterPauseWaitsForANewTouch()
    {
        TPTouchControl touch = Make<TPTouchControl>("touch", null);
        Touch(new Vector2(0f, 0f), new Vector2(100f, 0f), new Vector2(200f, 0f), new Vector2(300f, 0f), new Vector2(400f, 0f));
        Touch[] t = Input.touches;
        t[1].fingerId = 20;
        // Overwrites the finger ids of the second and fourth touches before the frame reads them.
        // The lookups by id 0 to 5 then show which ids the control registered.
        t[3].fingerId = 5;
        Host.RunFrames(1);
        string slots = "";
        for (int i = 0; i < 6; i++)
            slots += touch.GetTouchByFingerId(i) != null ? "x" : "-";
        Assert.Equal("x-x--x", slots);
        // Of the touches past x 100, the one at 200 is returned, not 300 or 400. The touch at
        // exactly 100 fails the strict comparison.
        Assert.Equal(200f, ((Touch)touch.GetTouchOn(p => p.x > 100f)).position.x);
        touch.bPause = true;
        Assert.Null(touch.GetTouchByFingerId(0));
        Host.RunFrames(1);
        touch.bPause = false;
        Host.RunFrames(1);
        // After a pause, touches that are still held stay ignored. A touch is found again only
        // after all are lifted and a new one begins.
        Assert.Null(touch.GetTouchByFingerId(0));
        Touch();
        Host.RunFrames(1);
        Touch(new Vector2(5f, 5f));
        Host.RunFrames(1);
        Assert.NotNull(touch.GetTouchByFingerId(0));
    }

    static void Tilt(float degrees)
    {
        float r = degrees * Mathf.Deg2Rad;
        AccelerationEvent e = new AccelerationEvent();
        // Builds the gravity reading for a device tilted by the given angle: sine on x and
        // negative cosine on z. A single event is fed in and one frame runs.
        e.acceleration = new Vector3(Mathf.Sin(r), 0f, -Mathf.Cos(r));
        e.deltaTime = 0.02f;
        Input.accelerationEvents = new AccelerationEvent[] { e };
        Host.RunFrames(1);
    }

    [Fact]
    public void TiltIsCalibratedInvertedAndReversedForLandscapeRight()
    {
        TPTiltControl tilt = Make<TPTiltControl>("tilt", c => { c.bXCalibrate = true; c.bUseGyroscope = false; });
        Tilt(50f);
        Assert.Equal(50f, tilt.calibrateXAngle, 2);
        Tilt(30f);
        // Calibrating at a 30 tilt stores 30 in the shared TPBase.AngleCalibrate, so a later
        // reading of 50 reports 20.
        tilt.Calibrate();
        Assert.Equal(30f, TPBase.AngleCalibrate, 2);
        Tilt(50f);
        Assert.Equal(20f, tilt.calibrateXAngle, 2);
        TPBase.bInvertTilt = true;
        Tilt(50f);
        // bInvertTilt flips the calibrated sign. It is reset right away because it is shared
        // static state.
        Assert.Equal(-20f, tilt.calibrateXAngle, 2);
        TPBase.bInvertTilt = false;
        Screen.orientation = ScreenOrientation.LandscapeRight;
        TPTiltControl right = Make<TPTiltControl>("right", c => { c.bXYAngleReverseLandscapeRight = true; c.bUseGyroscope = false; });
        Tilt(50f);
        // In landscape right with the reverse flag set, an uncalibrated 50 reads as -50.
        Assert.Equal(-50f, right.calibrateXAngle, 2);
        // Making another tilt control destroyed the first one, so it now compares equal to null.
        Assert.True(tilt == null);
        SystemInfo.supportsGyroscope = true;
        TPTiltControl gyro = Make<TPTiltControl>("gyro", null);
        Input.gyro.gravity = new Vector3(0.5f, 0f, -0.5f);
        Host.RunFrames(1);
        // With a gyroscope available, the angle comes from gravity: x 0.5 against z -0.5 gives 45.
        Assert.Equal(45f, gyro.accurateXAngle, 2);
        Assert.Equal(45f, gyro.calibrateXAngle, 2);
    }

    [Theory]
    [InlineData(960, 640, 1f, 1f, 0f, 0f, 1f, 1f)]
    [InlineData(1136, 640, 1f, 1f, 0.0775f, 0f, 0.8451f, 1f)]
    [InlineData(1024, 768, 1.0667f, 1.0667f, 0f, 0.0556f, 1f, 0.8889f)]
    [InlineData(640, 1136, 1f, 1f, 0f, 0.0775f, 1f, 0.8451f)]
    [InlineData(768, 1024, 1.0667f, 1.0667f, 0.0556f, 0f, 0.8889f, 1f)]
    public void ScreenRatiosFitLandscapeAndPortrait(int w, int h, float xr, float yr, float cx, float cy, float cw, float ch)
    {
        // Example: at 1136 by 640, the height ratio is 1, and the 960-wide view covers 960/1136 ≈
        // 0.8451 of the width, centered at (1 - 0.8451)/2 ≈ 0.0775. At 1024 by 768, the ratios are
        // 1024/960 ≈ 1.0667 and the height share is 0.8889.
        FitScreen(w, h, true);
        Assert.Equal(xr, TPScreenBase.XAdjustRatio, 3);
        Assert.Equal(yr, TPScreenBase.YAdjustRatio, 3);
        Camera cam = MainCamera();
        TPScreenBase.CameraAdjust(cam);
        Assert.Equal(new float[] { cx, cy, cw, ch }, new float[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height }, new FloatNear());
        // The virtual screen origin is the camera rect offset in pixels, for example 0.0775 × 1136
        // ≈ 88.
        Assert.Equal(cx * w, TPScreenBase.VirtualScreen.x, 1);
        Assert.Equal(cy * h, TPScreenBase.VirtualScreen.y, 1);
        TPScreenBase.CameraAdjustOrthoSizeNoSpare(cam, 5f);
        // Orthographic size is divided by the smaller rect side, for example 5/0.8451 ≈ 5.917.
        Assert.Equal(5f / System.Math.Min(cw, ch), cam.orthographicSize, 2);
    }

    class FloatNear : IEqualityComparer<float>
    {
        /// <summary>
        /// Tolerance of 0.001. A constant hash leaves Equals to decide every comparison.
        /// </summary>
        public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-3f; }
        public int GetHashCode(float f) { return 0; }
    }

    [Fact]
    public void LaserSpansItsLengthFacingTheCamera()
    {
        MainCamera();
        TPLaser laser = Make<TPLaser>("laser", l => { l.laserWidth = 0.5f; l.laserLength = 4f; });
        // Turns the laser to face 90 about the up axis. The next frame rebuilds its mesh.
        IEnumerator Turn(TPCode t) { t.RotateTo(Vector3.up, 90f); yield break; }
        laser.NewThread(Turn);
        Host.RunFrames(1);
        Vector3[] v = laser.GetComponent<MeshFilter>().mesh.vertices;
        // The quad reaches half a unit beyond each end of the 4-unit length (-0.5 to 4.5) and
        // spans ±0.5 across.
        Near(new Vector3(-0.5f, -0.5f, 0f), v[0]);
        Near(new Vector3(-0.5f, 0.5f, 0f), v[1]);
        Near(new Vector3(4.5f, -0.5f, 0f), v[2]);
        Near(new Vector3(4.5f, 0.5f, 0f), v[3]);

        TPObjectVault vault = new TPObjectVault();
        vault.Recycle(laser);
        Assert.Same(laser, vault.Reuse(d => null, null));
        IEnumerator Back(TPCode t) { t.RotateTo(Vector3.up, -90f); yield break; }
        laser.NewThread(Back);
        Host.RunFrames(1);
        // After going through the pool, the reused laser still rebuilds its mesh. Turning the
        // other way mirrors the far end to x -4.5.
        Near(new Vector3(-4.5f, -0.5f, 0f), laser.GetComponent<MeshFilter>().mesh.vertices[3]);
    }

    static T Burst<T>(string name, Transform parent, bool loop) where T : Component
    {
        GameObject go = new GameObject(name);
        // Created inactive so loop, duration and lifetime are set before the system starts when
        // the object is activated.
        go.SetActive(false);
        go.transform.parent = parent;
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.loop = loop;
        ps.duration = ps.startLifetime = 0.2f;
        // When T is ParticleSystem, the system itself is returned. Otherwise, T is added next to
        // it.
        T c = ps as T ?? go.AddComponent<T>();
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void ParticlesRecycleOrDieUnlessAChildIsStillAlive()
    {
        TPParticleRecycle recycle = Burst<TPParticleRecycle>("recycle", null, false);
        TPParticle kept = Burst<TPParticle>("kept", null, false), dropped = Burst<TPParticle>("dropped", null, false);
        Burst<ParticleSystem>("keptChild", kept.transform, true);
        Burst<ParticleSystem>("droppedChild", dropped.transform, true);
        dropped.bCheckChildren = false;
        TPParticleSimple simple = Burst<TPParticleSimple>("simple", null, false);
        TPParticleMultiple multi = new GameObject("multi").AddComponent<TPParticleMultiple>();
        multi.thisParticles = new ParticleSystem[] { Burst<ParticleSystem>("m1", null, false), Burst<ParticleSystem>("m2", null, true) };
        Host.RunFrames(40);
        Assert.True(multi != null);
        // The second system loops and keeps multi alive past 40 frames. Stopping it lets multi
        // finish.
        multi.thisParticles[1].Stop();
        Host.RunFrames(20);
        Assert.True(recycle.bRecycled && recycle != null);
        Assert.False(recycle.gameObject.activeSelf);
        // kept survives because its looping child is still alive, while dropped ignores children
        // through bCheckChildren and is destroyed.
        Assert.True(kept != null);
        // Destroyed objects compare equal to null. The recycled one is only deactivated, while
        // multi also destroys its finished first system.
        Assert.True(dropped == null && simple == null && multi == null && multi.thisParticles[0] == null);
    }

    [Fact]
    public void LinkListResortsMovesAndRemovesNodes()
    {
        TPLinkList list = new TPLinkList(), other = new TPLinkList();
        list.Comparer = (a, b) => (int)a.NodeId - (int)b.NodeId;
        TPNode[] n = new TPNode[5];
        for (int i = 0; i < 5; i++)
            list.AddNodeSort(n[i] = new TPNode(i * 10));
        string Ids(TPLinkList l)
        {
            string ids = "";
            for (TPNode p = l.NodeFirst; p != null; p = p.NodeNext)
                ids += p.NodeId + (p.NodeNext == null ? (p == l.NodeLast ? "" : "!") : p.NodeNext.NodePrev == p ? " " : "!");
            return ids;
        }
        n[0].NodeId = 25;
        // ResortNode moves a node whose id changed back into comparer order: 25 goes after 20, and
        // 5 goes to the front.
        list.ResortNode(n[0]);
        n[4].NodeId = 5;
        list.ResortNode(n[4]);
        Assert.Equal("5 10 20 25 30", Ids(list));
        List<TPNode> removed = new List<TPNode>();
        // Both RemoveNode and MoveNode report the node through Catcher, so removed holds 20 and
        // then 30.
        list.Catcher = (l, node) => removed.Add(node);
        list.RemoveNode(n[2]);
        list.MoveNode(other, n[3]);
        other.AddNode(n[3], new TPNode(99));
        other.AddNodeFirst(new TPNode(1));
        Assert.Equal("5 10 25", Ids(list));
        Assert.Equal("1 30 99", Ids(other));
        Assert.Equal(new TPNode[] { n[2], n[3] }, removed.ToArray());
        Assert.Same(n[1], list.SearchNodeByVal(10));
        // Lookup by value finds node 10, but lookup by reference does not match the equal value
        // 10.
        Assert.Null(list.SearchNodeByRef(10));
        list.AddList(other);
        // AddList appends every node of other and leaves other empty. Leave then detaches a single
        // node, so the total drops from 6 to 5.
        Assert.Equal("5 10 25 1 30 99", Ids(list));
        Assert.Equal(6, list.GetTotal());
        Assert.Null(other.NodeFirst);
        n[3].Leave();
        Assert.Equal(5, list.GetTotal());
        list.DeleteAll();
        Assert.Null(list.NodeFirst);
        Assert.Equal(0, list.GetTotal());
    }

    [Fact]
    public void BitFlagMaskHoldsOnlyWhenEveryBitIsSet()
    {
        // 5 sets bits 0 and 2. The indexer is true only when every bit of the mask is set, so 5
        // holds and 7 fails on bit 1.
        TPBitFlag64 f = 5;
        Assert.True(f[5UL]);
        Assert.False(f[7UL]);
        f[4UL] = false;
        // Clearing bit 2 and setting bit 63 leaves bit 63 and bit 0, so f & 6 is zero and converts
        // to false.
        f[1UL << 63] = true;
        Assert.Equal((1UL << 63) | 1UL, (ulong)f);
        Assert.Equal(1UL, (ulong)(f & 3));
        Assert.Equal(7UL, (ulong)((f | 6) & 7));
        Assert.False((bool)(f & 6));
    }

    [Fact]
    public void QueueSmoothHalvesJumpsDampsStepsClampsAndAverages()
    {
        TPQueueSmooth s = new TPQueueSmooth(1, 0.02f, 0.01f, 1f);
        float[] steps = { 10f, 5.5f, 5.625f, 100f, 3f };
        float[] got = new float[5];
        for (int i = 0; i < 5; i++)
        {
            float v = steps[i];
            if (i < 3)
                s.QueueSmoothFix(ref v, 0.02f);
            else
                s.QueueSmoothFix(ref v, 0.02f, 0f, 6f);
            got[i] = v;
        }
        // From 0, an input of 10 is halved to 5. The small steps to 5.5 and 5.625 each move the
        // output only 0.125. 100 is clamped to the maximum of 6, and then 3 lands halfway from 6,
        // at 4.5.
        Assert.Equal(new float[] { 5f, 5.125f, 5.25f, 6f, 4.5f }, got, new FloatNear());
        TPQueueSmooth avg = new TPQueueSmooth(4, 0.02f, 0.01f, 1f);
        float a = 10f, b = 10f;
        avg.QueueSmoothFix(ref a, 0.02f);
        avg.QueueSmoothFix(ref b, 0.02f);
        // With a history of four, two inputs of 10 end at 6.25.
        Assert.Equal(6.25f, b, 4);
        avg.Clear();
        b = 4f;
        avg.QueueSmoothFix(ref b, 0.02f);
        // Clear resets the history, so an input of 4 is halved from zero to 2.
        Assert.Equal(2f, b, 4);
    }
}
