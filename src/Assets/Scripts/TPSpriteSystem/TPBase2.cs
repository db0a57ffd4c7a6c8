/*
 * Provides a shared sprite-manager slot, a bitmap allocator of integer indices, an animated number
 * label, and a wrapper that links an object's transform state to a sprite cell. TPResource2 keeps
 * one bit per index in 32-bit words, where a set bit means free. Pop hands out the lowest free bit
 * of a tracked word or opens a new word, while Push and Mark release or claim specific indices.
 * TPDelayTextureNumber2 runs a single coroutine that steps a displayed value toward the latest
 * target. TPObjectCell2 keeps state in a TPObjectAccessory whose callbacks push changes to its
 * TPSpriteCell2, its Sync methods pull cell state back, and it tracks the TPCode of each thread it
 * starts.
 */
using System.Collections;
using UnityEngine;

public static class TPBase2
{
    /// <summary>
    /// Shared sprite manager; TPPlane2 reads it and, while it is null, waits frame by frame before
    /// creating its sprite.
    /// </summary>
    public static TPSpriteManager2 SpriteManager2;
}

/// <summary>
/// Bit b of Buffer[w] stands for index w*32+b and is set while that index is free.
/// </summary>
public class TPResource2
{
    /// <summary>
    /// Number of allocated 32-bit words in Buffer; GetSize reports it times 32.
    /// </summary>
    protected int Size;
    /// <summary>
    /// Number of leading words in use; only these are counted by ScanChip and accepted by Push.
    /// </summary>
    protected int Count;
    /// <summary>
    /// Number of set (free) bits within the first Count words.
    /// </summary>
    protected int ChipCount;
    /// <summary>
    /// Word index Pop takes its next free bit from; Pop and Mark rescan it when that word runs out
    /// of free bits.
    /// </summary>
    protected int FirstChipOff;
    /// <summary>
    /// New words are filled with uint.MaxValue by NewArray, so all 32 of their indices start free.
    /// </summary>
    protected uint[] Buffer;

    public TPResource2()
    {
        Count = Size = 0;
        Buffer = null;
        FirstChipOff=ChipCount = 0;
    }

    /// <summary>
    /// Tests each of the 32 positions in turn, so 0b1011 gives 3.
    /// </summary>
    protected int BTCOUNT(uint ToSet)
    {
        int Count = 0;
        uint BTOr = 1;
        int i;

        for (i = 0; i < 32; i++, BTOr <<= 1)
            if ((BTOr & ToSet) != 0)
                Count++;

        return Count;
    }
    /// <summary>
    /// The index is masked to 0..31, so 33 sets bit 1.
    /// </summary>
    protected void BTSIDX(ref uint ToSet, int Index)
    {
        ToSet |= (uint)(1 << (Index & 31));
    }
    /// <summary>
    /// Same masking as BTSIDX, clearing the bit instead.
    /// </summary>
    protected void BTRIDX(ref uint ToSet, int Index)
    {
        ToSet &= ~(uint)(1 << (Index & 31));
    }
    
    /// <summary>
    /// Clears the lowest set bit and returns its position, so 0b1100 becomes 0b1000 and 2 is
    /// returned.
    /// </summary>
    protected int BSFBTR(ref uint ToSet)
    {	//return -1 for fail
        int i;
		int Ret = -1;
        uint BTOr=1;

        for (i = 0; i < 32; i++, BTOr <<= 1)
		{
            if ((BTOr & ToSet) != 0)
			{
                ToSet ^= BTOr;
				Ret = i;
				break;
			}
		}
		
		return Ret;
	}
	
    /// <summary>
    /// Returns true if bit Index was already set; unlike BTSIDX the index is not masked, so callers
    /// pass 0..31.
    /// </summary>
    protected bool BTSIDXJC(ref uint ToSet, int Index)
    {
        uint Target = (uint)(1 << Index);
        uint p = ToSet & Target;
        ToSet |= Target;
        return p != 0;
    }

    /// <summary>
    /// XOR with the isolated bit flips it only when it was set, so the result is true exactly when
    /// the bit was already clear.
    /// </summary>
    protected bool BTRIDXJNC(ref uint ToSet, int Index)
    {
        uint p = (uint)(ToSet & ( 1 << Index));
        ToSet ^= p;
        return p==0;
	}
    
    /// <summary>
    /// Recounts ChipCount over the first Count words; FirstChipOff is overwritten at each word that
    /// has free bits and left unchanged when none do.
    /// </summary>
    protected void ScanChip()
    {
        int i;
        ChipCount = 0;
        for (i=0; i<Count;i++)
        {
            if (Buffer[i] != 0)
            {
                ChipCount += BTCOUNT(Buffer[i]);
                FirstChipOff = i;
            }
        }
    }
    
    /// <summary>
    /// Does nothing when ChipCount is zero, so the caller must update ChipCount before calling.
    /// </summary>
    protected void ScanFirstChip()
    {
        int i;
        if (ChipCount == 0)
            return;

        for (i=0; i<Count;i++)
        {
            if (Buffer[i] != 0)
            {
                FirstChipOff=i;
                return;
            }
        }
    }
    
    /// <summary>
    /// Growing fills the added words with free bits and leaves Count alone; shrinking below Size
    /// sets Count to NewCount and recounts, dropping indices held in removed words.
    /// </summary>
    protected void NewArray(int NewCount)
    {
        int i;
        System.Array.Resize<uint>(ref Buffer, NewCount);
		if (NewCount>Size)
		{
			for (i = Size; i < NewCount; i++)
            {
                Buffer[i] = uint.MaxValue;
            }
		}
		else if (NewCount < Size)
        {
            Count = NewCount;
            ScanChip();
        }
		Size=NewCount;
    }

    /// <summary>
    /// Only drops the buffer; Size and the counters are left for the caller to reset.
    /// </summary>
    protected void DeleteArray()
    {
        if (Buffer!= null)
        {
            System.Array.Resize<uint>(ref Buffer, 0);
            Buffer = null;
        }
    }


    /// <summary>
    /// The finalizer releases the buffer through SetSize(0).
    /// </summary>
    ~TPResource2()
    {
        SetSize(0);
    }

    /// <summary>
    /// Puts every allocated word in use, so words Pop has not opened yet count toward ChipCount and
    /// accept Push.
    /// </summary>
    public void SetCountAtSize()
    {
        Count = Size;
        ScanChip();
    }

    /// <summary>
    /// Trims trailing words whose 32 bits are all free and reports whether any were removed.
    /// Example: Size 4 with words 2 and 3 equal to uint.MaxValue and word 1 not gives NewCount 2.
    /// It returns false when Size is zero or the last word holds a taken index.
    /// </summary>
    public bool SetFitSize()
    {
        if (Size == 0)
            return false;

        int NewCount = Size;
        int i = Size;
        do
        {
            i--;

            if (Buffer[i] != uint.MaxValue)
                break;

            NewCount--;
            ChipCount -= 32;

        } while (i > 0);

        if (NewCount == Size)
            return false;

        // Every word was fully free, so the array is released instead of resized to zero words.
        if (NewCount == 0)
        {
            DeleteArray();
            ResetCount();
            Size = 0;

            return true;
        }

        // NewCount is below Size here, so NewArray also sets Count to NewCount and recounts
        // ChipCount.
        NewArray(NewCount);

        // FirstChipOff may point into a removed word.
        if (FirstChipOff >= NewCount)
            ScanFirstChip();

        return true;
    }

    /// <summary>
    /// s counts indices and is rounded up to whole words: s=40 gives (40+31)/32 = 2 words, 64
    /// indices. The counters are reset, so no word is in use until Pop or SetCountAtSize.
    /// </summary>
    public void SetSize(int s)
    {
        DeleteArray();

        ResetCount();

        if (s == 0)
        {
            Size = 0;
            return;
        }

        NewArray((s + 31) / 32);
    }

    public void ResetCount()
    {
        FirstChipOff = ChipCount = Count = 0;
    }

    /// <summary>
    /// Number of taken indices among words in use: 2 words with 5 free bits give 64-5 = 59.
    /// </summary>
    public int GetCount() { return Count * 32 - ChipCount; }
    public int GetSize() { return Size * 32; }
    
    /** Push
     * @returns
     * True : 정상적으로 추가
     * False : 이미 예약되어 있는 Index 입니다.
     */
    public bool Push(int x)
    {
        // Splits x into bit and word, so x=70 gives bit 6 of word 2.
        int Index = x & 31;
        x /= 32;

        // Fails for words not yet in use and for an index that is already free, leaving the
        // counters alone; otherwise the bit is set in this same call.
        if ((Count <= x) || BTSIDXJC(ref Buffer[x], Index))
            return false;

        // With no free bits before this call FirstChipOff is stale, so it moves here; otherwise it
        // is kept even when x lies in a lower word.
        if (ChipCount == 0)
            FirstChipOff = x;

        ChipCount++;

        return true;
    }

    /** Pop
     * @returns
     * 이용가능한 Index를 반환해줍니다.
     */
    public int Pop()
    {
        // With free bits it takes the lowest one in word FirstChipOff, so FirstChipOff 2 with
        // lowest free bit 5 returns 69; without any it opens word Count.
        int idx;
        if (ChipCount != 0)
        {
            idx = BSFBTR(ref Buffer[FirstChipOff]) + (FirstChipOff << 5);
            ChipCount--;

            // The word just emptied, so the next Pop needs another word with free bits, or
            // FirstChipOff returns to 0 when none remain.
            if (Buffer[FirstChipOff] == 0)
            {
                if (ChipCount != 0)
                    ScanFirstChip();
                else
                    FirstChipOff = 0;
            }
        }
        else
        {
            // Grows by one word only when every allocated word is in use; otherwise an allocated
            // but unused word is opened.
            if (Count >= Size)
                NewArray(Count + 1);
            FirstChipOff = Count;

            idx = BSFBTR(ref Buffer[FirstChipOff]) + (FirstChipOff * 32);
            Count++;

            // Bit 0 of the opened word went to idx and its other 31 bits are counted as free,
            // which matches a word filled with all ones; from an empty allocator Pop returns 0 and
            // leaves Count 1, ChipCount 31.
            ChipCount += 31;
        }

        return idx;
    }

    /// <summary>
    /// Claims a specific index; returns false when it was already taken.
    /// </summary>
    public bool Mark(int idx)
    {
        int ct = idx & 31;
        idx /= 32;
        // A word beyond those in use resizes the array to idx+1 words, clears the bit and puts
        // every word in use; Mark(100) on an empty allocator gives 4 words, Count 4, ChipCount
        // 127.
        if (idx >= Count)
        {
            NewArray(idx + 1);
            BTRIDX(ref Buffer[idx],ct);
            SetCountAtSize();
            return true;
        }

        // BTRIDXJNC returns true when the bit was already clear, that is, the index was already
        // taken.
        if (BTRIDXJNC(ref Buffer[idx], ct))
        {
            return false;
        }
        ChipCount--;

        // A rescan is needed only when the claimed bit emptied the word Pop draws from.
        if ((idx == FirstChipOff) && (Buffer[FirstChipOff]==0))
        {
            if (ChipCount != 0)
                ScanFirstChip();
            else
                FirstChipOff = 0;
        }
        return true;
    }

    /// <summary>
    /// Claims ncount consecutive indices from idx. Example idx 40, ncount 60: ct 8, BlockU32
    /// (8+59)/32 = 2, ncount becomes 68 and idx becomes word 1; word 1 loses bits 8..31, word 2 is
    /// zeroed and word 3 loses bits 0..3, covering indices 40..99.
    /// </summary>
    private bool MarkBlock(int idx, int ncount)
    {
        // Zero or negative counts claim nothing and still return true.
        if (ncount <= 0)
            return true;

        int ct = idx & 31;
        int BlockU32 = (ct + ncount - 1) / 32;
        ncount += ct;
        idx /= 32;
        if ((idx + BlockU32) >= Count)
        {
            NewArray(idx + BlockU32);
            SetCountAtSize();
        }

        if (ncount >= 32)
        {
            // Keeps only the bits below ct in the first word.
            Buffer[idx] &= ((uint)1 << (ct & 31)) - 1;
            ncount -= 32;

            if (ncount > 0)
            {
                idx++;
                if (BlockU32 > 1)
                {
                    BlockU32--;
                    for (int i = 0; i < BlockU32; i++)
                    {
                        Buffer[idx] = 0;
                        idx++;
                    }
                }

                // ncount & 31 is the number of bits to claim in the last word; in the example 36 &
                // 31 = 4.
                Buffer[idx] &= ~(((uint)1 << (ncount & 31)) - 1);
            }
        }
        else
        {
            // Single-word case keeps bits below ct and bits from ncount upward, so idx 3, ncount 4
            // clears bits 3..6.
            Buffer[idx] &= (((uint)1 << (ct & 31)) - 1) | ~(((uint)1 << (ncount & 31)) - 1);
        }

        // ChipCount is recomputed here rather than adjusted for each cleared bit.
        ScanChip();

        return true;
    }
}

/// <summary>
/// Counts the shown number toward a new value over several steps instead of jumping to it.
/// </summary>
public class TPDelayTextureNumber2 : TPTextureNumberMeta2
{
    /// <summary>
    /// Target the coroutine is currently moving toward.
    /// </summary>
    long setNum = 0;
    /// <summary>
    /// Latest requested target; the coroutine adopts it after reaching setNum.
    /// </summary>
    long backSetNum = 0;
    long curNum = 0;
    /// <summary>
    /// True while the coroutine runs, so at most one is started by ChangeToNumber.
    /// </summary>
    bool bChanging = false;

    public bool bDollarSign = false;

    /// <summary>
    /// Steps curNum toward setNum by an amount sized to the gap, redrawing after each step. From 0
    /// toward 1000 it adds 91 while the gap exceeds 500 (six steps to 546), then 9 while it exceeds
    /// 50 (to 951), then 1.
    /// </summary>
    IEnumerator Thread_ChangeNum(TPCode t)
    {
        do
        {
            while (setNum != curNum)
            {
                // The wait comes before each step, so nothing is redrawn in the call that starts
                // the coroutine.
                yield return t.Idle(0.01f);

                long deltaNum = setNum - curNum;
                if (deltaNum > 0)
                {
                    if (deltaNum > 50000)
                        curNum += 9111;
                    else if (deltaNum > 5000)
                        curNum += 911;
                    else if (deltaNum > 500)
                        curNum += 91;
                    else if (deltaNum > 50)
                        curNum += 9;
                    else
                        curNum += 1;
                }
                else
                {
                    if (deltaNum < -50000)
                        curNum -= 9111;
                    else if (deltaNum < -5000)
                        curNum -= 911;
                    else if (deltaNum < -500)
                        curNum -= 91;
                    else if (deltaNum < -50)
                        curNum -= 9;
                    else
                        curNum -= 1;
                }

                ChangeText();
            }

            // No newer target arrived during the run, so the coroutine ends; otherwise it
            // continues toward backSetNum.
            if (backSetNum == setNum)
                break;

            setNum = backSetNum;

        } while (true);

        bChanging = false;
    }

    void ChangeText()
    {
        if (bDollarSign)
        {
            // N0 writes digit grouping with no decimals, so 1234567 shows as 1,234,567 under a
            // comma-grouping culture.
            SetText("$" + curNum.ToString("N0"));
        }
        else
            SetText(curNum.ToString("N0"));
    }

    /// <summary>
    /// While animating, only the pending target is replaced. An unchanged target with no text shown
    /// yet is drawn directly. Otherwise a coroutine starts from the current curNum.
    /// </summary>
    public void ChangeToNumber(long newNum)
    {
        if (bChanging)
        {
            backSetNum = newNum;
            return;
        }
        else if (newNum == setNum && !bTextShown)
        {
            ChangeText();
            return;
        }

        backSetNum = setNum = newNum;
        bChanging = true;

        NewThread(new TPThread(Thread_ChangeNum));
    }

    public void InitNumber(long newNum)
    {
        // Setting all three values together shows the number without animation, and a running
        // coroutine ends at its next check because its targets are met.
        backSetNum = setNum = curNum = newNum;
        ChangeText();
    }
}

/// <summary>
/// Links a TPObjectAccessory's color, position, rotation and scale to an optional TPSpriteCell2 and
/// tracks the TPCode objects of threads started through it.
/// </summary>
public class TPObjectCell2
{
    TPObjectAccessory Accessory;
    /// <summary>
    /// TPCode kept while no tracked thread exists; cleared when one is created and recreated when
    /// codes empties.
    /// </summary>
    TPCode callBackCode;
    /// <summary>
    /// TPCode objects created for threads by NewThread(thread).
    /// </summary>
    ArrayList codes;

    public TPObjectCell2(TPObjectSuper _owner)
    {
        // The four callbacks route every accessory change into the cell when one is attached.
        Accessory = new TPObjectAccessory(_owner, ColorCallback, PosCallback, RotateCallback, ScaleCallback);
        callBackCode = new TPCode(Accessory);
        codes = new ArrayList();
    }

    public TPObjectSuper owner { get { return Accessory.GetOwner(); } }

    public void ResetPosTo(Vector3 pos)
    {
        Accessory._ResetPosTo(pos);
    }

    public void ResetPos(Vector3 vec)
    {
        Accessory._ResetPos(vec);
    }

    public Vector3 GetRealPos()
    {
        // With a cell attached, the cell's value is returned instead of the accessory's own
        // position.
        if (cell == null)
        {
            return Accessory._GetPos();
        }
        else 
        {
            return cell.GetRealPos();
        }
    }
    public Vector3 GetPos()
    {
        return Accessory._GetPos();
    }
    public Vector3 GetScale()
    {
        return Accessory._GetScale();
    }

    public void SetColor(Color c)
    {
        Accessory._UpdateVariableColorFrom(c);
        Accessory._UpdateColor();
    }
    public Color GetColor()
    {
        return Accessory.CurVar.Color;
    }
    public Vector3 GetDir()
    {
        return Accessory._GetDir();
    }

    TPObjectCell2 _parent = null;
    public TPObjectCell2 parent
    {
        get { return _parent; }
        // The same value is ignored. Otherwise this cell is detached from any cell parent, then
        // attached to the new parent's cell when both have cells.
        set
        {
            if (_parent == value)
                return;

            if (cell != null)
                cell.parent = null;
            
            _parent = value;
            
            if (_parent != null && cell != null)
                cell.parent = _parent.cell;
        }
    }

    TPSpriteCell2 _cell = null;
    public TPSpriteCell2 cell
    {
        get { return _cell; }
        // Setting a cell copies its color, rotation, position and scale into the accessory, so the
        // cell's state replaces the accessory's.
        set { _cell = value; SyncCell(); }
    }

    public Transform thisTransform
    {
        get
        {
            if (cell == null)
                return null;

            return cell.clientTransform;
        }
        // Ignored without a cell; otherwise the new transform is assigned and position, rotation
        // and scale are pulled back from the cell.
        set
        {
            if (cell == null)
                return;

            cell.clientTransform = value;

            SyncCellPosition();
            SyncCellRotation();
            SyncCellScale();
        }
    }

    /// <summary>
    /// The finalizer runs Die.
    /// </summary>
    ~TPObjectCell2()
    {
        Die();
    }

    /// <summary>
    /// Accessory callbacks; the value is dropped when no cell is attached.
    /// </summary>
    protected virtual void ColorCallback(TPCode t, Color c)
    {
        if (cell != null)
            cell.color = c;
    }

    protected virtual void PosCallback(TPCode t, Vector3 p)
    {
        if (cell != null)
            cell.Pos = p;
    }
    protected virtual void RotateCallback(TPCode t, Quaternion q)
    {
        if (cell != null)
            cell.Rotation = q;
    }
    protected virtual void ScaleCallback(TPCode t, Vector3 s)
    {
        if (cell != null)
            cell.Scale = s;
    }

    /// <summary>
    /// Records a new TPCode in codes, so EndThreadAll can stop its thread.
    /// </summary>
    TPCode NewTPCode()
    {
        if (callBackCode != null)
        {
            callBackCode = null;
        }

        TPCode t = new TPCode(Accessory);
        codes.Add(t);

        return t;
    }

    public bool IsExecuting(TPCode t)
    {
        return t.bExecute && cell != null;
    }

    public void ResetAll()
    {
        EndThreadAll();
        Accessory.InitAllVar();
    }

    /// <summary>
    /// The caller's TPCode is used as is and not added to codes, so EndThreadAll does not clear its
    /// bExecute.
    /// </summary>
    public TPCode NewThread(TPObjectSuper.TPThread thread, TPCode t)
    {
        owner.NewThread(thread, t);
        return t;
    }

    public TPCode NewThread(TPObjectSuper.TPThread thread)
    {
        TPCode t = NewTPCode();
        
        owner.NewThread(thread, t);

        return t;
    }

    /// <summary>
    /// Walks backward removing entries whose bExecute is false. After a removal, slot i holds an
    /// already visited entry or nothing, so i is either kept and that entry rechecked, or
    /// decremented.
    /// </summary>
    public void RemoveUnexecutedThreadAll()
    {
        TPCode t;
        for (int i = codes.Count - 1; i >= 0; )
        {
            t = (TPCode)codes[i];
            if (!t.bExecute)
            {
                codes.Remove(t);
                if (i >= codes.Count)
                    i--;
            }
            else
                i--;
        }

        if (codes.Count <= 0)
            callBackCode = new TPCode(Accessory);
    }

    public void EndThread(TPCode t)
    {
        t.bExecute = false;
        codes.Remove(t);

        if (codes.Count <= 0)
            callBackCode = new TPCode(Accessory);
    }

    /// <summary>
    /// Clearing bExecute on each tracked code stops its thread; a fresh callBackCode is then
    /// created.
    /// </summary>
    public void EndThreadAll()
    {
        int i;
        TPCode t;

        for (i = 0; i < codes.Count; i++)
        {
            t = (TPCode)codes[i];
            t.bExecute = false;
        }

        callBackCode = new TPCode(Accessory);
        codes.Clear();
    }

    /// <summary>
    /// Same as EndThreadAll but leaves callBackCode null; Die uses it.
    /// </summary>
    void inEndThreadAll()
    {
        int i;
        TPCode t;

        for (i = 0; i < codes.Count; i++)
        {
            t = (TPCode)codes[i];
            t.bExecute = false;
        }

        callBackCode = null;
        codes.Clear();
    }

    /// <summary>
    /// Each move changes the accessory, then runs _UpdateVariablePos and _UpdatePosition in that
    /// order, and the position callback forwards the result to the cell.
    /// </summary>
    public void MoveTo(Vector3 pos)
    {
        Accessory._MoveTo(pos);
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }

    public void Move(Vector3 vec)
    {
        Accessory._Move(vec);
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }

    public void Scale(Vector3 scale)
    {
        Accessory._UpdateVariableScaleFrom(scale);
        Accessory._UpdateScale();
    }

    public void Scale(float scale)
    {
        Accessory._UpdateVariableScaleFrom(new Vector3(scale, scale, scale));
        Accessory._UpdateScale();
    }

    public void Go(float dist)
    {
        Accessory._Go(dist);
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }

    /// <summary>
    /// Rotates the angle about the specified axis.
    /// </summary>
    public void Rotate(Vector3 axis, float angle)
    {
        // Normalized before being applied as a relative rotation; RotateTo sets the rotation
        // instead.
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        TPMath.QuatNormalize(ref q);
        TPMath.RotateQuat(q, ref Accessory.CurVar);

        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }

    /// <summary>
    /// Rotates the angle about the specified axis.
    /// </summary>
    public void Rotate(Quaternion q)
    {
        TPMath.QuatNormalize(ref q);
        TPMath.RotateQuat(q, ref Accessory.CurVar);
        
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }

    /// <summary>
    /// Rotates to the specified axis.
    /// </summary>
    public void RotateTo(Vector3 axis, float toAngle)
    {
        Quaternion q = Quaternion.AngleAxis(toAngle, axis);
        TPMath.SetRotateQuat(q, ref Accessory.CurVar);

        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }

    /// <summary>
    /// Rotates to the specified axis.
    /// </summary>
    public void RotateTo(Quaternion toQuat)
    {
        TPMath.SetRotateQuat(toQuat, ref Accessory.CurVar);

        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }

    /// <summary>
    /// Sprs the rotate.
    /// </summary>
    /// <param name="angle">The angle.</param>
    public void SprRotate(float angle)
    {
        // Rotates about Vector3.forward, the Z axis.
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        TPMath.QuatNormalize(ref q);
        TPMath.RotateQuat(q, ref Accessory.CurVar);

        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }

    /// <summary>
    /// Sprs the rotate to.
    /// </summary>
    /// <param name="toAngle">The angle.</param>
    public void SprRotateTo(float toAngle)
    {
        Quaternion q = Quaternion.AngleAxis(toAngle, Vector3.forward);
        TPMath.SetRotateQuat(q, ref Accessory.CurVar);

        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }

    /// <summary>
    /// Gets the rotate quat.
    /// 스프라이트 쿼터니언을 가져옵니다. 전방 방향벡터는 (0,0,1) 입니다.
    /// </summary>
    public Quaternion GetRotateQuat()
    {
        return Accessory.CurVar.SelfQuat;
    }

    /// <summary>
    /// Rotates the specified axis.
    /// </summary>
    /// <param name="axis">The axis.</param>
    /// <param name="angle">The angle.</param>
    public void DirRotate(Vector3 axis, float angle)
    {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        TPMath.QuatNormalize(ref q);
        TPMath.DirRotateQuat(q, ref Accessory.CurVar);

        Accessory._UpdateVariableDirQuat();
        Accessory._UpdateRotation();
    }

    /// <summary>
    /// Directions the specified axis.
    /// </summary>
    /// <param name="axis">The axis.</param>
    public void Dir(Vector3 axis)
    {
        // Dir methods set the direction quaternion and update rotation only when bFaceToDir is
        // set.
        Accessory.CurVar.DirQuat = Quaternion.LookRotation(axis);
        Accessory._UpdateVariableDirQuat();

        if(Accessory.bFaceToDir)
            Accessory._UpdateRotation();
    }

    /// <summary>
    /// Directions the RND.
    /// </summary>
    /// <param name="axis">The axis.</param>
    /// <param name="angleRange">The angle range.</param>
    public void DirRnd(Vector3 axis, float angleRange)
    {
        Accessory.CurVar.DirQuat = TPMath.RandomDirQuat(axis, angleRange);
        Accessory._UpdateVariableDirQuat();

        if (Accessory.bFaceToDir)
            Accessory._UpdateRotation();
    }

    /// <summary>
    /// Directions the RND range.
    /// </summary>
    /// <param name="axis">The axis.</param>
    /// <param name="angleMin">The angle min.</param>
    /// <param name="angleMax">The angle max.</param>
    public void DirRndRange(Vector3 axis, float angleMin, float angleMax)
    {
        Accessory.CurVar.DirQuat = TPMath.RandomDirRangeQuat(axis, angleMin, angleMax);
        Accessory._UpdateVariableDirQuat();

        if (Accessory.bFaceToDir)
            Accessory._UpdateRotation();
    }

    /// <summary>
    /// Directions the position.
    /// </summary>
    /// <param name="pos">The position.</param>
    public void DirPos(Vector3 pos)
    {
        // Looks from the accessory's real position toward pos.
        Accessory.CurVar.DirQuat = Quaternion.LookRotation(pos - Accessory._GetRealPos());
        Accessory._UpdateVariableDirQuat();

	    if(Accessory.bFaceToDir)
            Accessory._UpdateRotation();
    }

    /// <summary>
    /// Directions the specified q.
    /// </summary>
    /// <param name="q">The q.</param>
    public void Dir(Quaternion q)
    {
        Accessory.CurVar.DirQuat = q;
        Accessory._UpdateVariableDirQuat();

        if (Accessory.bFaceToDir)
            Accessory._UpdateRotation();
    }

    /// <summary>
    /// Sync methods copy cell state into the accessory, the reverse of the callbacks.
    /// </summary>
    public void SyncCellColor()
    {
        if (cell == null)
            return;

        Accessory.CurVar.Color = cell.color;

        Accessory._SyncColor();
    }

    public void SyncCellRotation()
    {
        if (cell == null)
            return;

        Accessory.CurVar.SelfQuat = cell.Rotation;
        Accessory._SyncRotation();
    }

    public void SyncCellPosition()
    {
        if (cell == null)
            return;

        Accessory.CurVar.Pos = cell.Pos;
        Accessory._SyncPosition();
    }

    public void SyncCellScale()
    {
        if (cell == null)
            return;

        Accessory.CurVar.Scale = cell.Scale;
        Accessory._SyncScale();
    }

    public void SyncCell()
    {
        if (cell == null)
            return;

        Accessory.CurVar.Color = cell.color;
        Accessory.CurVar.SelfQuat = cell.Rotation;
        Accessory.CurVar.Pos = cell.Pos;
        Accessory.CurVar.Scale = cell.Scale;

        Accessory._SyncAll();
    }

    public virtual void Die()
    {
        // Threads are stopped even when no cell is attached.
        inEndThreadAll();

        if (cell == null)
            return;

        // The field is cleared directly, bypassing the parent setter, so the cell's parent link is
        // not changed before Remove.
        _parent = null;
        
        cell.Remove();
        cell = null;
    }
}
