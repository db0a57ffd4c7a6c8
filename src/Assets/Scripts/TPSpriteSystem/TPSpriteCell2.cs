/*
 * Holds one quad sprite's local transform, color, flip, alignment and frame animation on behalf of
 * a TPSpriteManager2, which owns the shared mesh arrays and applies UV and flip changes. Property
 * setters only raise dirty flags. UpdateResultMatrix rebuilds the local matrix lazily and composes
 * it with a parent cell or a Unity Transform, once per manager updateCount. For animation,
 * PlayAnim or PlayAnimDefault pick a clip from the AnimSet and InitAnim sets the start frame and
 * interval. UpdateAnim, called each frame, turns the shared clamped delta time into a frame count
 * for FrameStep, which moves the index, pushes UVs and reports finished loops to animCallback.
 */
using UnityEngine;
public class TPSpriteCell2
{
    /// <summary>
    /// Every flip call is forwarded to the manager, so manager must be non-null; it is null right
    /// after ClearForFree.
    /// </summary>
    public void FlipHV()
    {
        this.manager.FlipSpriteCell(this, TPSpriteCellFlip2.HV_FLIP);
    }

    public void FlipV()
    {
        this.manager.FlipSpriteCell(this, TPSpriteCellFlip2.V_FLIP);
    }

    public void FlipH()
    {
        this.manager.FlipSpriteCell(this, TPSpriteCellFlip2.H_FLIP);
    }

    public void Flip(TPSpriteCellFlip2 flip)
    {
        this.manager.FlipSpriteCell(this, flip);
    }

    public void SetFlip(TPSpriteCellFlip2 flip)
    {
        this.manager.SetFlipSpriteCell(this, flip);
    }

    /// <summary>
    /// ClearForFree nulls manager, so the manager has to be assigned after it, not before.
    /// </summary>
    public TPSpriteCell2(TPSpriteManager2 tpsm2)
    {
        this.ClearForFree();
        this.manager = tpsm2;
    }    public TPSpriteCellFlip2 curFlip

	{
		get
		{
			return this._Flip;
		}
		set
		{
			// Any assignment, even of the same value, raises bFlipChanged; ClearForFree goes
			// through this setter, so a cleared cell starts flagged.
			this._Flip = value;
			this.bFlipChanged = true;
		}
	}
	/// <summary>
	/// Has an effect only while bReady is true; see Remove.
	/// </summary>
	~TPSpriteCell2()
    {
        this.Remove();
    }

    protected void InitAnim()
    {
        // Only when the mode masked by PINGPONG equals REVERSE does play start backwards from the
        // last frame; every other result, full PINGPONG included, starts forward at frame 0.
        this.curAnimPlayState = (this.curAnimPlayMode & TPSpriteAnimMode2.PINGPONG);
        switch (this.curAnimPlayState)
        {
            case TPSpriteAnimMode2.PINGPONG:
            default:
                this.curAnimPlayState = TPSpriteAnimMode2.NORMAL;
                this.frameIndex = 0;
                break;
            case TPSpriteAnimMode2.REVERSE:
                this.frameIndex = this.curAnim.Frames.Length - 1;
                break;
        }
        // Zero speed gives an interval of float.MaxValue, which in practice holds the first frame.
        // A negative speed is made positive, so direction comes only from the mode. Example:
        // interval 0.1 at speed 2 gives 0.05 s per frame.
        if (TPMath.FloatIsZero(this.animSpeed))
        {
            this.curInterval = float.MaxValue;
        }
        else
        {
            this.animSpeed = Mathf.Abs(this.animSpeed);
            this.curInterval = this.curAnim.interval / this.animSpeed;
        }
        // The start frame is shown at once. fAnimTime is not reset, so time left from the previous
        // clip counts toward the first step.
        this.manager.ChangeSpriteCellUV(this, this.curAnim.Frames[this.frameIndex]);
    }

    protected void RefreshTimeTick()
    {
        // The static cache makes all cells share one delta per Unity frame, whichever cell asks
        // first. A gap over 1 s advances nothing, and one between 0.5 and 1 s counts as 0.5.
        if (TPSpriteCell2.iFrameCount != Time.frameCount)
        {
            TPSpriteCell2.iFrameCount = Time.frameCount;
            TPSpriteCell2.fTickTime = Time.deltaTime;
            if (TPSpriteCell2.fTickTime > 1f)
            {
                TPSpriteCell2.fTickTime = 0f;
            }
            else if (TPSpriteCell2.fTickTime > 0.5f)
            {
                TPSpriteCell2.fTickTime = 0.5f;
            }
        }
    }

    /// <summary>
    /// count is the number of whole intervals elapsed. loopTime is the number of passes finished in
    /// this step and is handed to animCallback only when bComplete is set.
    /// </summary>
    protected void FrameStep(int count)
    {
        if (count <= 0 || this.curAnim.Frames.Length <= 0)
        {
            return;
        }
        int frameCount = this.curAnim.Frames.Length;
        int lastFrame = frameCount - 1;
        int loopTime = 0;
        bool bComplete = false;
        int nextFrame;
        if (this.curAnimPlayState == TPSpriteAnimMode2.NORMAL)
        {
            nextFrame = this.frameIndex + count;
            if ((this.curAnimPlayMode & TPSpriteAnimMode2.LOOP) == TPSpriteAnimMode2.NONE)
            {
                if (nextFrame >= frameCount)
                {
                    // With 5 frames (lastFrame 4), index 3 and count 2, nextFrame 5 becomes 1 and
                    // then 3, and play turns to REVERSE. An overshoot past a whole bounce ends at
                    // frame 0 instead.
                    if ((this.curAnimPlayMode & TPSpriteAnimMode2.PINGPONG) == TPSpriteAnimMode2.PINGPONG)
                    {
                        nextFrame -= lastFrame;
                        if (nextFrame >= 0 && nextFrame <= lastFrame)
                        {
                            nextFrame = lastFrame - nextFrame;
                            this.curAnimPlayState = TPSpriteAnimMode2.REVERSE;
                        }
                        else
                        {
                            nextFrame = 0;
                            bComplete = true;
                        }
                    }
                    else
                    {
                        nextFrame = frameCount - 1;
                        bComplete = true;
                    }
                    // Non-looping play always reports loopTime 1 and sets STOP, which UpdateAnim
                    // checks before stepping again.
                    if (bComplete)
                    {
                        loopTime = 1;
                        this.curAnimPlayState = TPSpriteAnimMode2.STOP;
                    }
                }
            }
            else if (nextFrame >= frameCount)
            {
                if ((this.curAnimPlayMode & TPSpriteAnimMode2.PINGPONG) == TPSpriteAnimMode2.PINGPONG)
                {
                    if (frameCount <= 1)
                    {
                        loopTime = nextFrame;
                        nextFrame = 0;
                    }
                    else
                    {
                        // Each lastFrame steps past frame 0 is one leg; an odd leg count means
                        // play is now moving backwards. With 5 frames, nextFrame 9 gives 2 legs
                        // and frame 1, forward, and after halving one loop is reported. nextFrame
                        // 5 gives 1 leg, frame 3, reversed, and 0 loops, so no callback.
                        loopTime = nextFrame / lastFrame;
                        if ((loopTime & 1) == 0)
                        {
                            nextFrame %= lastFrame;
                        }
                        else
                        {
                            nextFrame = lastFrame - nextFrame % lastFrame;
                            this.curAnimPlayState = TPSpriteAnimMode2.REVERSE;
                        }
                    }
                    loopTime /= 2;
                    if (loopTime > 0)
                    {
                        bComplete = true;
                    }
                }
                else
                {
                    // With 5 frames, index 4 and count 1, nextFrame 5 wraps to frame 0 with
                    // loopTime 1.
                    loopTime = nextFrame / frameCount;
                    nextFrame %= frameCount;
                    bComplete = true;
                }
            }
        }
        else
        {
            nextFrame = this.frameIndex - count;
            if ((this.curAnimPlayMode & TPSpriteAnimMode2.LOOP) == TPSpriteAnimMode2.NONE)
            {
                // A non-looping reverse pass, including the return leg of a one-shot PINGPONG,
                // stops at frame 0.
                if (nextFrame < 0)
                {
                    nextFrame = 0;
                    loopTime = 1;
                    bComplete = true;
                    this.curAnimPlayState = TPSpriteAnimMode2.STOP;
                }
            }
            else if (nextFrame < 0)
            {
                if ((this.curAnimPlayMode & TPSpriteAnimMode2.PINGPONG) == TPSpriteAnimMode2.PINGPONG)
                {
                    if (frameCount <= 1)
                    {
                        loopTime = -nextFrame;
                    }
                    else
                    {
                        // Reaching frame 0 while going back closes a round trip, hence the +1.
                        // With 5 frames, index 1 and count 2, nextFrame -1 gives 0 legs, frame 1,
                        // play turns to NORMAL and the callback gets 1.
                        loopTime = -nextFrame / lastFrame;
                        if ((loopTime & 1) == 0)
                        {
                            nextFrame = -nextFrame % lastFrame;
                            this.curAnimPlayState = TPSpriteAnimMode2.NORMAL;
                        }
                        else
                        {
                            nextFrame = lastFrame + nextFrame % lastFrame;
                        }
                    }
                    loopTime = loopTime / 2 + 1;
                    bComplete = true;
                }
                else
                {
                    // C# % keeps the dividend's sign, so frameCount is added before the final
                    // modulo. With 5 frames, index 0 and count 1, nextFrame -1 gives loopTime
                    // (4+1)/5 = 1 and frame (5-1)%5 = 4.
                    loopTime = (lastFrame - nextFrame) / frameCount;
                    nextFrame = (frameCount + nextFrame % frameCount) % frameCount;
                    bComplete = true;
                }
            }
        }
        // UVs are pushed to the manager only when the index actually changed.
        if (this.frameIndex != nextFrame)
        {
            this.frameIndex = nextFrame;
            this.manager.ChangeSpriteCellUV(this, this.curAnim.Frames[this.frameIndex]);
        }
        if (bComplete && this.animCallback != null)
        {
            this.animCallback(loopTime);
        }
    }

    /// <summary>
    /// Shifts the four local corners so the origin sits at their average (center), minimum x
    /// (left), maximum x (right), maximum y (top) or minimum y (bottom). The shift acts on the
    /// current values and cannot be undone, so originalVertices must be filled before Align is
    /// changed.
    /// </summary>
    public void AdjustOrigianlVerticesAlign()
    {
        float offset = 0f;
        switch (this._Align & TPAlign.X_MASK)
        {
            case TPAlign.CENTER:
            default:
            {
                // Any masked value other than X_LEFT or X_RIGHT, CENTER included, lands here. For
                // example, x values 0,0,4,4 average to 2 and become -2,-2,2,2.
                for (int i = 0; i < 4; i++)
                {
                    offset += this.originalVertices[i].x;
                }
                offset *= 0.25f;
                for (int j = 0; j < 4; j++)
                {
                    this.originalVertices[j].x = this.originalVertices[j].x - offset;
                }
                break;
            }
            case TPAlign.X_LEFT:
            {
                // The min search starts from 0, so x values -3,-3,5,5 give offset -3 and become
                // 0,0,8,8, while all-positive values are left as they are. The max searches below
                // start the same way.
                for (int k = 0; k < 4; k++)
                {
                    if (this.originalVertices[k].x < offset)
                    {
                        offset = this.originalVertices[k].x;
                    }
                }
                for (int l = 0; l < 4; l++)
                {
                    this.originalVertices[l].x = this.originalVertices[l].x - offset;
                }
                break;
            }
            case TPAlign.X_RIGHT:
            {
                for (int m = 0; m < 4; m++)
                {
                    if (this.originalVertices[m].x > offset)
                    {
                        offset = this.originalVertices[m].x;
                    }
                }
                for (int n = 0; n < 4; n++)
                {
                    this.originalVertices[n].x = this.originalVertices[n].x - offset;
                }
                break;
            }
        }
        offset = 0f;
        switch (this._Align & TPAlign.Y_MASK)
        {
            case TPAlign.CENTER:
            default:
            {
                for (int i = 0; i < 4; i++)
                {
                    offset += this.originalVertices[i].y;
                }
                offset *= 0.25f;
                for (int i = 0; i < 4; i++)
                {
                    this.originalVertices[i].y = this.originalVertices[i].y - offset;
                }
                break;
            }
            case TPAlign.Y_TOP:
            {
                for (int i = 0; i < 4; i++)
                {
                    if (this.originalVertices[i].y > offset)
                    {
                        offset = this.originalVertices[i].y;
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    this.originalVertices[i].y = this.originalVertices[i].y - offset;
                }
                break;
            }
            case TPAlign.Y_BOTTOM:
            {
                for (int i = 0; i < 4; i++)
                {
                    if (this.originalVertices[i].y < offset)
                    {
                        offset = this.originalVertices[i].y;
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    this.originalVertices[i].y = this.originalVertices[i].y - offset;
                }
                break;
            }
        }
    }

    public void UpdateAnim()
    {
        // The tick is refreshed before the early return so the shared delta stays current even
        // when this cell is idle.
        this.RefreshTimeTick();
        if (this.curAnimPlayMode == TPSpriteAnimMode2.NONE || this.curAnimPlayState == TPSpriteAnimMode2.STOP || this.curAnim == null || this.curAnim.Frames == null)
        {
            return;
        }
        this.fAnimTime += TPSpriteCell2.fTickTime;
        if (this.curInterval > 0f)
        {
            if (this.fAnimTime >= this.curInterval)
            {
                // With an interval of 0.1 and an accumulated 0.25, two frames are stepped and 0.05
                // carries over.
                int count = (int)(this.fAnimTime / this.curInterval);
                this.fAnimTime %= this.curInterval;
                this.FrameStep(count);
            }
        }
        else
        {
            // A zero or negative interval advances one frame per call, whatever the elapsed time.
            this.fAnimTime = 0f;
            this.FrameStep(1);
        }
    }

    public void SetAnimSet(TPSpriteAnimSet _animSet)
    {
        // Picks the default clip only when none is chosen yet; it does not start playback.
        this.AnimSet = _animSet;
        if (this.curAnim == null)
        {
            this.SetDefaultAnim();
        }
    }

    public void SetDefaultAnim()
    {
        if (this.AnimSet != null)
        {
            this.curAnim = this.AnimSet.defaultAnim;
        }
    }

    public void StopAnim()
    {
		this.curAnimPlayState =  (this.curAnimPlayMode = (TPSpriteAnimMode2.NONE));
    }

    /// <summary>
    /// A mode left from an earlier call is kept; only NONE, which StopAnim sets, falls back to
    /// NORMAL. animSpeed is also kept from before.
    /// </summary>
    public bool PlayAnimDefault()
    {
        if (this.AnimSet == null || this.AnimSet.defaultAnim == null)
        {
            this.StopAnim();
            return false;
        }
        this.curAnim = this.AnimSet.defaultAnim;
        if (this.curAnimPlayMode == TPSpriteAnimMode2.NONE)
        {
            this.curAnimPlayMode = TPSpriteAnimMode2.NORMAL;
        }
        this.InitAnim();
        return true;
    }

    public bool PlayAnimDefault(TPSpriteAnimMode2 mode)
    {
        if (this.AnimSet == null || this.AnimSet.defaultAnim == null)
        {
            this.StopAnim();
            return false;
        }
        this.curAnim = this.AnimSet.defaultAnim;
        this.curAnimPlayMode = mode;
        this.InitAnim();
        return true;
    }

    public bool PlayAnimDefault(TPSpriteAnimMode2 mode, float speed)
    {
        if (this.AnimSet == null || this.AnimSet.defaultAnim == null)
        {
            this.StopAnim();
            return false;
        }
        this.curAnim = this.AnimSet.defaultAnim;
        this.curAnimPlayMode = mode;
        this.animSpeed = speed;
        this.InitAnim();
        return true;
    }

    public bool PlayAnim(string animName)
    {
        if (this.AnimSet == null || animName == null || animName.Length <= 0)
        {
            this.StopAnim();
            return false;
        }
        TPSpriteAnimData2 curAnim;
        // A missing name or clip stops playback, so UpdateAnim does nothing until a later Play
        // call succeeds.
        if ((curAnim = (TPSpriteAnimData2)this.AnimSet[animName]) == null)
        {
            this.StopAnim();
            return false;
        }
        this.curAnim = curAnim;
        if (this.curAnimPlayMode == TPSpriteAnimMode2.NONE)
        {
            this.curAnimPlayMode = TPSpriteAnimMode2.NORMAL;
        }
        this.InitAnim();
        return true;
    }

    public bool PlayAnim(string animName, TPSpriteAnimMode2 mode)
    {
        if (this.AnimSet == null || animName == null || animName.Length <= 0)
        {
            this.StopAnim();
            return false;
        }
        TPSpriteAnimData2 curAnim;
        if ((curAnim = (TPSpriteAnimData2)this.AnimSet[animName]) == null)
        {
            this.StopAnim();
            return false;
        }
        this.curAnim = curAnim;
        this.curAnimPlayMode = mode;
        this.InitAnim();
        return true;
    }

    public bool PlayAnim(string animName, TPSpriteAnimMode2 mode, float speed)
    {
        if (this.AnimSet == null || animName == null || animName.Length <= 0)
        {
            this.StopAnim();
            return false;
        }
        TPSpriteAnimData2 curAnim;
        if ((curAnim = (TPSpriteAnimData2)this.AnimSet[animName]) == null)
        {
            this.StopAnim();
            return false;
        }
        this.curAnim = curAnim;
        this.curAnimPlayMode = mode;
        this.animSpeed = speed;
        this.InitAnim();
        return true;
    }

    /// <summary>
    /// Returns the cell to unassigned defaults: -1 indices, identity matrices, mid-grey half-alpha
    /// color and CENTER alignment written without shifting vertices. AnimSet, curAnim, the play
    /// mode, frameIndex, originalVertices and DataObject keep their values.
    /// </summary>
    public void ClearForFree()
    {
        this.fromData = null;
        this.bReady = (this.bVisible = false);
        this._clientTransform = null;
        this.animCallback = null;
        this.manager = null;
        this._parent = null;
		this.animSpeed = 1f;
        this.MaterialDatasIdx =  (this.spriteIdx =  (this.spriteIdxInMaterialData =  (this.UVsIdx =  (this.VerticesIdx =  (this.ColorsIdx =  (this.TrianglesIdx = -1))))));
        this.curFlip = TPSpriteCellFlip2.NO_FLIP;
        this.updateCount = 0;
        this.resultMatrix =  (this.matrix = Matrix4x4.identity);
        this._color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        this._rotation = Quaternion.identity;
        this._pos = Vector3.zero;
        this._scale = Vector3.one;
        this._Align = TPAlign.CENTER;
    }

    public void GotoFrame(int frameIdx)
    {
        // Out-of-range indices are ignored. Play state and accumulated time are left alone, so a
        // running clip continues from the new frame.
        if (this.curAnim == null || this.curAnim.Frames == null || frameIdx < 0 || frameIdx >= this.curAnim.Frames.Length)
        {
            return;
        }
        this.frameIndex = frameIdx;
        this.manager.ChangeSpriteCellUV(this, this.curAnim.Frames[this.frameIndex]);
    }

    public void SetSpriteIndex(int _idx, int _MaterialDataIdx, int _spriteIdxInMaterialData)
    {
        this.spriteIdx = _idx;
        // Four vertices per quad, so sprite 3 uses entries 12 to 15 in the UV, vertex and color
        // arrays. The triangle index is per material with six indices per quad, so sprite 2 there
        // starts at 12.
        this.UVsIdx =  (this.VerticesIdx =  (this.ColorsIdx = this.spriteIdx * 4));
        this.MaterialDatasIdx = _MaterialDataIdx;
        this.spriteIdxInMaterialData = _spriteIdxInMaterialData;
        this.TrianglesIdx = this.spriteIdxInMaterialData * 6;
    }

    public bool UpdateResultMatrix(bool bForceUpdate)
    {
        // Assigning through the parent setter keeps the cell's position when a parent stops being
        // ready.
        if (this._parent != null && !this._parent.bReady)
        {
            this.parent = null;
        }
        if (!bForceUpdate)
        {
            // False tells the caller that the parent has not been updated this manager tick, so
            // this cell should be retried after it. True with matching counts means the stored
            // result is already current.
            if (this._parent != null && this._parent.updateCount != this.manager.updateCount)
            {
                return false;
            }
            if (this.manager != null)
            {
                if (this.updateCount == this.manager.updateCount)
                {
                    return true;
                }
                this.updateCount = this.manager.updateCount;
            }
        }
        // The local TRS matrix is rebuilt only here, so matrix lags behind Pos, Rotation and Scale
        // until this runs.
        if (this.bMatrixChanged)
        {
            this.bMatrixChanged = false;
            this.matrix.SetTRS(this._pos, this._rotation, this._scale);
        }
        if (this._parent == null)
        {
            if (this._clientTransform == null)
            {
                this.resultMatrix = this.matrix;
            }
            else
            {
                // A parent cell takes precedence over clientTransform, whose world matrix is read
                // fresh on each update.
                this.resultMatrix = this._clientTransform.localToWorldMatrix * this.matrix;
            }
        }
        else
        {
            this.resultMatrix = this._parent.resultMatrix * this.matrix;
        }
        return true;
    }

    public Vector3 GetRealPos()
    {
        // Reads the world origin from resultMatrix, which may be stale until UpdateResultMatrix
        // runs.
        return this.resultMatrix.MultiplyPoint(Vector3.zero);
    }

    public void UpdateMatrixTRS()
    {
        this.bMatrixChanged = true;
        // A forced update leaves updateCount unchanged, so the callers below recompute on every
        // call within a tick until a normal update catches up.
        this.UpdateResultMatrix(true);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (this.updateCount != this.manager.updateCount)
        {
            this.UpdateMatrixTRS();
        }
        return this.resultMatrix.inverse.MultiplyPoint(p);
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        if (this.updateCount != this.manager.updateCount)
        {
            this.UpdateMatrixTRS();
        }
        return this.resultMatrix.MultiplyPoint(p);
    }

    public Vector3 LocalTransformPoint(Vector3 p)
    {
        // Uses only the local matrix, without the parent or client transform.
        return this.matrix.MultiplyPoint(p);
    }

    public void Remove()
    {
        // Only cells marked bReady are removed. Without a manager the cell is just reset.
        if (this.bReady)
        {
            if (this.manager != null)
            {
                this.manager.RemoveSprite(this);
            }
            else
            {
                this.ClearForFree();
            }
        }
    }    public TPSpriteCell2 parent

	{
		get
		{
			return this._parent;
		}
		set
		{
			if (this._parent == value)
			{
				return;
			}
			// Keeps the world position when reparenting: pos goes out through the old parent into
			// its result space, then into the new parent's space. Scale is multiplied or divided
			// only by the parent's own local scale, and zero components are skipped. Rotation is
			// left unchanged. For example, pos (2,0,0) under an unscaled parent at (10,0,0)
			// becomes (12,0,0) after detaching.
			if (this._parent != null)
			{
				this._pos = this._parent.TransformPoint(this._pos);
				this._scale.x = this._scale.x * this._parent._scale.x;
				this._scale.y = this._scale.y * this._parent._scale.y;
				this._scale.z = this._scale.z * this._parent._scale.z;
			}
			this._parent = value;
			if (this._parent == null)
			{
				return;
			}
			this._pos = this._parent.InverseTransformPoint(this._pos);
			if (this._parent._scale.x != 0f)
			{
				this._scale.x = this._scale.x / this._parent._scale.x;
			}
			if (this._parent._scale.y != 0f)
			{
				this._scale.y = this._scale.y / this._parent._scale.y;
			}
			if (this._parent._scale.z != 0f)
			{
				this._scale.z = this._scale.z / this._parent._scale.z;
			}
			this.bMatrixChanged = true;
		}
	}    public Transform clientTransform

	{
		get
		{
			return this._clientTransform;
		}
		set
		{
			if (this._clientTransform == value)
			{
				return;
			}
			// Same conversion as parent, using the Unity Transform and its localScale.
			if (this._clientTransform != null)
			{
				this._pos = this._clientTransform.TransformPoint(this._pos);
				this._scale.x = this._scale.x * this._clientTransform.localScale.x;
				this._scale.y = this._scale.y * this._clientTransform.localScale.y;
				this._scale.z = this._scale.z * this._clientTransform.localScale.z;
			}
			this._clientTransform = value;
			if (value == null)
			{
				return;
			}
			this._pos = this._clientTransform.InverseTransformPoint(this._pos);
			if (this._clientTransform.localScale.x != 0f)
			{
				this._scale.x = this._scale.x / this._clientTransform.localScale.x;
			}
			if (this._clientTransform.localScale.y != 0f)
			{
				this._scale.y = this._scale.y / this._clientTransform.localScale.y;
			}
			if (this._clientTransform.localScale.z != 0f)
			{
				this._scale.z = this._scale.z / this._clientTransform.localScale.z;
			}
			this.bMatrixChanged = true;
		}
	}    public float color_r

	{
		get
		{
			return this._color.r;
		}
		set
		{
			// Color setters only raise bColorChanged; nothing in this class clears it.
			this._color.r = value;
			this.bColorChanged = true;
		}
	}    public float color_g

	{
		get
		{
			return this._color.g;
		}
		set
		{
			this._color.g = value;
			this.bColorChanged = true;
		}
	}    public float color_b

	{
		get
		{
			return this._color.b;
		}
		set
		{
			this._color.b = value;
			this.bColorChanged = true;
		}
	}    public float color_a

	{
		get
		{
			return this._color.a;
		}
		set
		{
			this._color.a = value;
			this.bColorChanged = true;
		}
	}    public Color color

	{
		get
		{
			return this._color;
		}
		set
		{
			this._color = value;
			this.bColorChanged = true;
		}
	}    public Quaternion Rotation

	{
		get
		{
			return this._rotation;
		}
		set
		{
			// Transform setters only mark the matrix dirty; it is rebuilt on the next
			// UpdateResultMatrix.
			this._rotation = value;
			this.bMatrixChanged = true;
		}
	}    public Vector3 Scale

	{
		get
		{
			return this._scale;
		}
		set
		{
			this._scale = value;
			this.bMatrixChanged = true;
		}
	}    public Vector3 Pos

	{
		get
		{
			return this._pos;
		}
		set
		{
			this._pos = value;
			this.bMatrixChanged = true;
		}
	}    public TPAlign Align

	{
		get
		{
			return this._Align;
		}
		set
		{
			// Shifts vertices only on an actual change of value.
			if (this._Align != value)
			{
				this._Align = value;
				this.AdjustOrigianlVerticesAlign();
			}
		}
	}
	/// <summary>
	/// Static: one clamped delta and the frame it belongs to, shared by every cell.
	/// </summary>
	private static float fTickTime;

    private static int iFrameCount;

    public bool bReady;

    /// <summary>
    /// Compared with manager.updateCount to compute resultMatrix at most once per manager tick.
    /// </summary>
    public int updateCount;

    /// <summary>
    /// The quad's four local corners, moved in place by the alignment.
    /// </summary>
    public Vector3[] originalVertices = new Vector3[4];

    public object DataObject;

    public TPSpriteManager2 manager;

    public TPSpriteData2 fromData;

    public bool bVisible;

    /// <summary>
    /// Set to -1 by ClearForFree and filled in by SetSpriteIndex.
    /// </summary>
    public int MaterialDatasIdx;

    public int spriteIdx;

    public int spriteIdxInMaterialData;

    public int UVsIdx;

    public int VerticesIdx;

    public int ColorsIdx;

    public int TrianglesIdx;

    /// <summary>
    /// Receives the number of loops finished in one step.
    /// </summary>
    public TPSpriteCell2.AnimCompleteCallback animCallback;

    private TPSpriteCellFlip2 _Flip;

    public bool bFlipChanged;

    private TPAlign _Align;

    private TPSpriteCell2 _parent;

    private Transform _clientTransform;

    private Quaternion _rotation;

    private Vector3 _scale;

    private Vector3 _pos;

    /// <summary>
    /// Local TRS matrix; resultMatrix holds it composed with the parent or client transform.
    /// </summary>
    public Matrix4x4 matrix;

    public Matrix4x4 resultMatrix;

    public bool bMatrixChanged;

    private TPSpriteAnimSet AnimSet;

    private TPSpriteAnimData2 curAnim;

    /// <summary>
    /// The requested mode flags (LOOP, PINGPONG, REVERSE). curAnimPlayState holds the current
    /// direction, or STOP.
    /// </summary>
    private TPSpriteAnimMode2 curAnimPlayMode;

    private TPSpriteAnimMode2 curAnimPlayState;

    /// <summary>
    /// Divides the clip interval; kept across Play calls that do not pass a speed.
    /// </summary>
    private float animSpeed;

    /// <summary>
    /// Time not yet spent on whole frames.
    /// </summary>
    private float fAnimTime;

    /// <summary>
    /// Seconds per frame after applying speed.
    /// </summary>
    private float curInterval;

    private int frameIndex;

    private Color _color;

    public bool bColorChanged;

    public delegate void AnimCompleteCallback(int loopTime);
}
