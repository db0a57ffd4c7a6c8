/*
 * Creates and controls one sprite cell through the shared TPBase2.SpriteManager2. Awake copies the
 * transform and initColor into the accessory, then either builds the cell at once or, when the
 * manager is not set yet, keeps a placeholder cell holding the color and waits on a thread until
 * the manager appears. Dying removes the cell from the manager before the base cleanup, and flip
 * and animation calls forward to the cell.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 스프라이트 객체
/// </summary>

public class TPPlane2 : TPObjectSuper
{
    TPSpriteCell2 Cell;

    /// <summary>
    /// Starting color, used unless an existing placeholder cell already holds another color.
    /// </summary>
    public Color initColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    public int AnimSetIndex = -1;
    public string AnimSetName; // 에니메이션 셋 이름
    public int SpriteDataIndex = -1;


    /// <summary>
    /// Does nothing when the manager or the cell is missing.
    /// </summary>
    void RemoveCell()
    {
        if (TPBase2.SpriteManager2 == null || Cell == null)
            return;

        TPBase2.SpriteManager2.RemoveSprite(Cell);
    }

    void AwakeSetting()
    {
        // An anim set found by index or name takes precedence over SpriteDataIndex.
        TPSpriteAnimSet CurAnimSet2 = TPBase2.SpriteManager2.GetAnimSetIndexOrName(AnimSetIndex, AnimSetName);

        if (Cell == null)
        {
            if (CurAnimSet2 == null)
                TPBase2.SpriteManager2.AddSprite(ref Cell, SpriteDataIndex, initColor, thisTransform);
            else
                TPBase2.SpriteManager2.AddSpriteAnimSet(ref Cell, CurAnimSet2, initColor, thisTransform);
        }
        else
        {
            // A placeholder cell's color is reused, so a color set during the wait survives.
            if (CurAnimSet2 == null)
                TPBase2.SpriteManager2.AddSprite(ref Cell, SpriteDataIndex, Cell.color, thisTransform);
            else
                TPBase2.SpriteManager2.AddSpriteAnimSet(ref Cell, CurAnimSet2, Cell.color, thisTransform);
        }
    }

    /// <summary>
    /// Yields once before polling, then once per frame until the manager exists.
    /// </summary>
    IEnumerator Thread_LateAwake(TPCode t)
    {
        yield return null;

        while (TPBase2.SpriteManager2 == null)
        {
            yield return null;
        }

        AwakeSetting();
        
        TPObjectAwake();
    }

    public void Awake()
    {
        // _bInitialized makes repeat calls do nothing.
        if (_bInitialized)
            return;

        _bInitialized = true;

        thisTransform = base.transform;
        Accessory = GetAccessory(this);
        Accessory.SpriteMode = TPSpriteMode.PLANE;

        SyncToRealPos();
        SyncToRealRotate();
        SyncToRealScale();

        Accessory._UpdateVariableColorFrom(initColor);

        // 스프라이트 매니저가 Awake되지 않은 상태에서 TPPlane객체가 생성된 경우
        // 일단 스프라이트 매니저가 Awake될 때까지 기다린 후 Cell을 초기화 한다.
        if(TPBase2.SpriteManager2 == null)
        {
            Cell = new TPSpriteCell2(null);
            Cell.color = initColor;
            NewThread(Thread_LateAwake);
        }
        else
        {
            AwakeSetting();

            TPObjectAwake();
        }
    }

    public override void SetSpriteColor(Color c)
    {
        Cell.color = c;
    }

    public override void Visible(bool b)
    {
        // Requires the manager to be set.
        TPBase2.SpriteManager2.SetSpriteVisible(Cell, b);

        base.Visible(b);
    }
    
    public override void Die()
    {
        RemoveCell();
        base.Die();
    }
    public override void DieAll()
    {
        RemoveCell();
        base.DieAll();
    }
    public override void DieAll(System.Type exceptType)
    {
        // Removes the cell only when exceptType is TPObjectSuper or TPPlane2.
        if (exceptType == typeof(TPObjectSuper) || exceptType == typeof(TPPlane2))
            RemoveCell();

        base.DieAll(exceptType);
    }

    public void SetFlip(TPSpriteCellFlip2 flip)
    {
        Cell.SetFlip(flip);
    }
    public void Flip(TPSpriteCellFlip2 flip)
    {
        Cell.Flip(flip);
    }
    public void FlipH()
    {
        Cell.FlipH();
    }
    public void FlipV()
    {
        Cell.FlipV();
    }
    public void FlipHV()
    {
        Cell.FlipHV();
    }

    public void SetAnimCallback(TPSpriteCell2.AnimCompleteCallback callback)
    {
        Cell.animCallback = callback;
    }

    public bool PlayAnim(string animName, TPSpriteAnimMode2 mode, float speed)
    {
        return Cell.PlayAnim(animName, mode, speed);
    }
    public bool PlayAnimDefault(TPSpriteAnimMode2 mode, float speed)
    {
        return Cell.PlayAnimDefault(mode, speed);
    }
}
