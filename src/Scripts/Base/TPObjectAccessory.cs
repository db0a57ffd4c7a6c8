/*
 * Keeps three snapshots of an owner object's state (OldVar, CurVar, TgtVar: position, color, scale
 * and two rotations) and moves values between them and the scene. Update methods push CurVar out.
 * Sync methods pull scene values into both CurVar and OldVar. UpdateVariable methods change OldVar
 * and CurVar without touching the scene. Each push and pull branches on ownerCode: when it is set,
 * values leave through the stored TPCode callbacks instead of going to the transform, renderer or
 * GUI components. Movement helpers edit only CurVar, so _UpdatePosition must follow before the
 * scene changes, while the _ResetPos family writes all three snapshots and pushes at once.
 */
using System;
using UnityEngine;

public class TPObjectAccessory //附属对象
{
    public TPCode ownerCode;                                 //Just for Code Mode
    public TPObjectSuper owner;                              //Object who own this interface
    public TPCode.ColorCallback _ColorCallback;             //Set color to code
    public TPCode.PosCallback _PosCallback;                 //Set pos to code
    public TPCode.RotateCallback _RotateCallback;           //Set quat to code
    public TPCode.ScaleCallback _ScaleCallback;             //Set scale to code

    /// <summary>
    /// Cached owner transform; in object mode every local position, rotation and scale read or
    /// write goes through it.
    /// </summary>
    public Transform ownerTransform;
    /// <summary>
    /// OldVar holds the last synced or committed values and CurVar the working values that Update
    /// methods push out; here TgtVar is written only by the constructors and the _ResetPos methods.
    /// </summary>
    public TPObjectVar OldVar;
    public TPObjectVar CurVar;
    public TPObjectVar TgtVar;

    /// <summary>
    /// Selects the quaternion that _SyncRotation, _RotationToObject, _UpdateRotation and the laser
    /// vertex builder use: DirQuat when true, SelfQuat otherwise.
    /// </summary>
    public bool bFaceToDir;          // Quat use dir to change, not custom field change

    public bool bRefLife;            // This Object Can be Recycled

    public bool bDieOutCamera;
    public bool bRecycleOutCamera;
    public bool bDead;               // The Object will be dead now
    public bool bDestruct;           // Instance Call me Destruct Me

    /// <summary>
    /// Decides where _UpdateColor writes, what _SyncColor reads, and whether _UpdateRotation acts
    /// at all.
    /// </summary>
    public TPSpriteMode SpriteMode;               // for Sprite Render

    /// <summary>
    /// Binds each snapshot to the owner's transform and seeds OldVar and CurVar positions from its
    /// local position. Unlike the other constructor it does not call InitAllVar, and TgtVar.Pos is
    /// not seeded.
    /// </summary>
    public TPObjectAccessory(TPObjectSuper p)
    {
        owner = p;
        ownerTransform = p.transform;

        OldVar.SetTransform(ownerTransform);
        CurVar.SetTransform(ownerTransform);
        TgtVar.SetTransform(ownerTransform);

        OldVar.Pos = CurVar.Pos = ownerTransform.localPosition;
    }

    /// <summary>
    /// Resets the three snapshots through Init instead of binding them to the transform, then
    /// stores the four callbacks. ownerCode is not assigned here, so the callbacks are used only
    /// once it is set.
    /// </summary>
    public TPObjectAccessory(TPObjectSuper p,
                             TPCode.ColorCallback _CC,
                             TPCode.PosCallback _PC,
                             TPCode.RotateCallback _RC,
                             TPCode.ScaleCallback _SC
                            )
    {
        owner = p;
        ownerTransform = p.transform;
        InitAllVar();
        _ColorCallback = _CC;
        _PosCallback = _PC;
        _RotateCallback = _RC;
        _ScaleCallback = _SC;
    }

    public void InitAllVar()
    {
        OldVar.Init();
        CurVar.Init();
        TgtVar.Init();
    }

    public TPObjectSuper GetOwner()
    {
        return owner;
    }

    /// <summary>
    /// All three snapshots get the same position, so none still holds the old spot, and the result
    /// is pushed to the scene immediately.
    /// </summary>
    public void _ResetPosTo(Vector3 pos)
    {
        TgtVar.Pos = OldVar.Pos = CurVar.Pos = pos;
        _UpdatePosition();
    }

    /// <summary>
    /// Only x and y change, and each snapshot keeps its own z. For example, CurVar.Pos (1,2,5) with
    /// pos (7,8) becomes (7,8,5).
    /// </summary>
    public void _ResetPosTo2D(Vector2 pos)
    {
        TgtVar.Pos.x = OldVar.Pos.x = CurVar.Pos.x = pos.x;
        TgtVar.Pos.y = OldVar.Pos.y = CurVar.Pos.y = pos.y;
        _UpdatePosition();
    }

    /// <summary>
    /// Shifts all three snapshots by the same offset, which keeps the differences between them
    /// intact, then pushes the result.
    /// </summary>
    public void _ResetPos(Vector3 vec)
    {
        CurVar.Pos += vec;
        OldVar.Pos += vec;
        TgtVar.Pos += vec;
        _UpdatePosition();
    }

    /// <summary>
    /// Steps dist units along DirQuat's forward axis, and a negative dist steps backwards. Only
    /// CurVar changes, so _UpdatePosition must follow for the move to show.
    /// </summary>
    public void _Go(float dist)
    {
        CurVar.Pos += dist * _GetDir();
    }

    /// <summary>
    /// Like _Move, this edits only the working position; OldVar and the scene stay unchanged until
    /// a later Update or UpdateVariable call.
    /// </summary>
    public void _MoveTo(Vector3 pos)
    {
        CurVar.Pos = pos;
    }

    public void _Move(Vector3 vec)
    {
        CurVar.Pos += vec;
    }

    ////////////////////////////////////////////////////////////
    public void _Color(Color c)
    {
        CurVar.Color = c;
    }

    public void _ColorNoAlpha(Color c)
    {
        // Keeps CurVar's current alpha. For example, current (0,0,0,0.3) with c (1,1,1,1) becomes
        // (1,1,1,0.3).
        CurVar.Color.r = c.r;
        CurVar.Color.g = c.g;
        CurVar.Color.b = c.b;
    }
    ////////////////////////////////////////////////////////////
    public void _GetRealQuat()
    {
        // In object mode DirQuat is refreshed from the world rotation, while in code mode the
        // stored value is kept. Either way it is renormalized so that rotating vectors by it does
        // not scale them.
        if (ownerCode == null)
        {
            CurVar.DirQuat = ownerTransform.rotation;
        }
        TPMath.QuatNormalize(ref CurVar.DirQuat);
    }

    public Vector3 _GetDir()
    {
        // The result is unit length even if DirQuat has drifted off unit norm.
        return Vector3.Normalize(CurVar.DirQuat * Vector3.forward);
    }

    public Vector3 _GetPos()
    {
        return CurVar.Pos;
    }

    /// <summary>
    /// In object mode this returns the world position, whereas _GetPos and CurVar.Pos are in
    /// parent-local space. The two differ whenever the owner has a transformed parent.
    /// </summary>
    public Vector3 _GetRealPos()
    {
        if (ownerCode == null)
        {
            return ownerTransform.position;
        }
        return CurVar.Pos;
    }

    public Vector3 _GetScale()
    {
        return CurVar.Scale;
    }

    public Vector3 _GetRealScale()
    {
        // Reads the transform directly, so the result can differ from CurVar.Scale until
        // _SyncScale or _UpdateScale runs.
        if (ownerCode == null)
        {
            return ownerTransform.localScale;
        }
        return CurVar.Scale;
    }

    public void _GetColorFromMaterial()
    {
        // Leaves CurVar.Color unchanged when there is no renderer or material.
        if (owner.renderer != null && owner.renderer.material != null)
        {
            CurVar.Color = owner.renderer.material.color;
        }
    }

    public void _SetMaterial(Material newMaterial, bool bSetColor)
    {
        // In code mode, a false bSetColor returns before the renderer is touched. A true bSetColor
        // takes the color from newMaterial, and the renderer branch below still runs. In object
        // mode the material is assigned first and the color is read back from renderer.material,
        // which is skipped when newMaterial is null.
        if (ownerCode != null)
        {   //Just for Code Mode
            if (false == bSetColor)
            {
                return;
            }
            if (newMaterial != null)
            {
                CurVar.Color = newMaterial.color;
            }
        }

        if (owner.renderer != null)
        {
            owner.renderer.material = newMaterial;
            if (false == bSetColor)
            {
                return;
            }
            if (newMaterial != null)
            {
                CurVar.Color = owner.renderer.material.color;
            }
        }
    }

    public void _SetRendererMaterial(Renderer renderer, Material newMaterial, bool bSetColor)
    {
        // A null renderer follows the same path as _SetMaterial on the owner's renderer. Otherwise
        // the material goes to the given renderer only, in either mode, and the color is read back
        // from it when bSetColor is true.
        if (renderer == null)
        {
            if (ownerCode != null)
            {   //Just for Code Mode
                if (false == bSetColor)
                {
                    return;
                }
                if (newMaterial != null)
                {
                    CurVar.Color = newMaterial.color;
                }
            }

            if (owner.renderer != null)
            {
                owner.renderer.material = newMaterial;
                if (false == bSetColor)
                {
                    return;
                }
                if (newMaterial != null)
                {
                    CurVar.Color = owner.renderer.material.color;
                }
            }
        }
        else
        {
            renderer.material = newMaterial;
            if (false == bSetColor)
            {
                return;
            }
            if (newMaterial != null)
            {
                CurVar.Color = renderer.material.color;
            }
        }
    }

    public void _UpdateColor()
    {
        // Code mode hands the color to the callback and stops. Otherwise SpriteMode picks the
        // sink: the material color, the owner's sprite color setter for the four sprite-like
        // modes, or a GUI component. Missing components are skipped silently.
        if (ownerCode != null)
        {   //Just for Code Mode
            if (_ColorCallback != null)
            {
                _ColorCallback(ownerCode, CurVar.Color);
            }
            return;
        }
        switch (SpriteMode)
        {
            case TPSpriteMode.NOT_SPRITE:
                if (owner.renderer != null && owner.renderer.material != null)
                {
                    owner.renderer.material.color = CurVar.Color;
                }
                break;
            case TPSpriteMode.SPRITE_META:
            case TPSpriteMode.PLANE:
            case TPSpriteMode.SPRITE:
            case TPSpriteMode.LASER:
                owner.SetSpriteColor(CurVar.Color);
                break;
            case TPSpriteMode.GUI_TEXTURE:
                if (owner.guiTexture != null)
                {
                    owner.guiTexture.color = CurVar.Color;
                }
                break;
            case TPSpriteMode.GUI_TEXT:
                if (owner.guiText != null)
                {
                    owner.guiText.color = CurVar.Color;
                }
                break;
            default:
                break;
        }
    }

    public Color _SyncColor()
    {
        // PLANE, SPRITE and LASER read nothing back and leave both colors as they were.
        // SPRITE_META reads the material here, although _UpdateColor writes it through
        // SetSpriteColor. Code mode only commits CurVar to OldVar.
        if (ownerCode != null)
        {   //Just for Code Mode
            OldVar.Color = CurVar.Color;
        }
        else
        {
            switch (SpriteMode)
            {
                case TPSpriteMode.NOT_SPRITE:
                case TPSpriteMode.SPRITE_META:
                    if (owner.renderer != null && owner.renderer.material != null)
                    {
                        OldVar.Color = CurVar.Color = owner.renderer.material.color;
                    }
                    break;
                case TPSpriteMode.PLANE:
                case TPSpriteMode.SPRITE:
                case TPSpriteMode.LASER:
                    break;
                case TPSpriteMode.GUI_TEXTURE:
                    if (owner.guiTexture != null)
                    {
                        OldVar.Color = CurVar.Color = owner.guiTexture.color;
                    }
                    break;
                case TPSpriteMode.GUI_TEXT:
                    if (owner.guiText != null)
                    {
                        OldVar.Color = CurVar.Color = owner.guiText.color;
                    }
                    break;
                default:
                    break;
            }
        }

        return CurVar.Color;
    }

    public void _UpdatePosition()
    {
        if (ownerCode != null)
        {   //Just for Code Mode
            if (_PosCallback != null)
            {
                _PosCallback(ownerCode, CurVar.Pos);
            }
            return;
        }

        // Writes the local position, which matches the space CurVar.Pos is kept in.
        ownerTransform.localPosition = CurVar.Pos;
    }

    public Vector3 _SyncPosition()
    {
        if (ownerCode != null)
        {   //Just for Code Mode
            return OldVar.Pos = CurVar.Pos;
        }

        // Object mode overwrites CurVar with the transform's value, discarding any moves not yet
        // pushed; code mode treats CurVar as authoritative.
        return OldVar.Pos = CurVar.Pos = ownerTransform.localPosition;
    }

    public void _PositionToObject()
    {
        // Unlike _UpdatePosition, this ignores ownerCode and writes the transform in either mode;
        // _ScaleToObject and _RotationToObject do the same.
        ownerTransform.localPosition = CurVar.Pos;
    }

    public void _UpdateScale()
    {
        if (ownerCode != null)
        {   //Just for Code Mode
            if (_ScaleCallback != null)
            {
                _ScaleCallback(ownerCode, CurVar.Scale);
            }
            return;
        }

        ownerTransform.localScale = CurVar.Scale;
    }

    public Vector3 _SyncScale()
    {
        if (ownerCode != null)
        {   //Just for Code Mode
            return OldVar.Scale = CurVar.Scale;
        }

        return OldVar.Scale = CurVar.Scale = ownerTransform.localScale;
    }

    public void _ScaleToObject()
    {
        ownerTransform.localScale = CurVar.Scale;
    }

    public void _UpdatSpriteRotation(TPSpriteCamera camData) //传Sprite摄像机信息
    {
        if (ownerCode != null)
        {   //Just for Code Mode
            if (_RotateCallback != null)
            {
                // SelfQuat is applied first, as a spin inside the billboard's frame, before the
                // camera billboard turn; swapping the product order would spin the sprite about
                // world axes instead.
                _RotateCallback(ownerCode, camData.BillBoardQuat * CurVar.SelfQuat);
            }
            return;
        }

        ownerTransform.rotation = camData.BillBoardQuat * CurVar.SelfQuat;
    }

    public void _UpdatLaserRotationVertices(TPSpriteCamera camData, ref Vector3[] Vertices, float laserWidth, float laserLength)
    {
        // Builds a camera-facing quad for a laser in the owner's space. Forward comes from DirQuat
        // or SelfQuat, right is perpendicular to both the camera's view and the beam, and up
        // completes the frame. The vertices carry the whole orientation, so the object's rotation
        // is reset to identity afterwards.
        Vector3 right, up, forward;
        if (bFaceToDir)
        {
            forward = CurVar.DirQuat * Vector3.forward;
        }
        else
        {
            forward = CurVar.SelfQuat * Vector3.forward;
        }
        right = forward;
        right = Vector3.Cross(camData.forward, right);
        // When the beam points along the camera's forward axis the cross product is zero, so the
        // camera's right axis is used instead to keep the quad from collapsing.
        if (TPMath.Vec3IsZero(right))
        {
            right = camData.right;
        }
        else
        {
            right = Vector3.Normalize(right);
        }
        up = Vector3.Normalize(Vector3.Cross(right, camData.forward));

        forward *= laserLength;
        right *= laserWidth;
        up *= laserWidth;

        // Worked case: camera forward (0,0,1), beam (1,0,0), width 0.5 and length 10 give right
        // (0,1,0) and up (1,0,0). Vertices[0] is then (-0.5,-0.5,0) and Vertices[3] is
        // (10.5,0.5,0), so here the quad spans x from -0.5 to 10.5.
        Vertices[0] = -up - right;
        Vertices[1] = -up + right;
        Vertices[2] = forward + up - right;
        Vertices[3] = forward + up + right;

        if (ownerCode != null)
        {   //Just for Code Mode
            if (_RotateCallback != null)
            {
                _RotateCallback(ownerCode, Quaternion.identity);
            }
            return;
        }

        ownerTransform.rotation = Quaternion.identity;
    }

    public Quaternion _SyncRotation()
    {
        // The quaternion chosen by bFaceToDir is read or committed, and the other one is left as
        // it was. Object mode reads localRotation.
        if (ownerCode != null)
        {   //Just for Code Mode
            if (bFaceToDir)
            {
                return OldVar.DirQuat = CurVar.DirQuat;
            }
            else
            {
                return OldVar.SelfQuat = CurVar.SelfQuat;
            }
        }

        if (bFaceToDir)
        {
            return OldVar.DirQuat = CurVar.DirQuat = ownerTransform.localRotation;
        }
        else
        {
            return OldVar.SelfQuat = CurVar.SelfQuat = ownerTransform.localRotation;
        }
    }

    public void _RotationToObject()
    {
        if (bFaceToDir)
        {
            ownerTransform.localRotation = CurVar.DirQuat;
        }
        else
        {
            ownerTransform.localRotation = CurVar.SelfQuat;
        }
    }

    public void _UpdateRotation()
    {
        // Only NOT_SPRITE, SPRITE_META and PLANE are rotated here; every other mode returns
        // without touching rotation.
        switch (SpriteMode)
        {
            case TPSpriteMode.NOT_SPRITE:
            case TPSpriteMode.SPRITE_META:
            case TPSpriteMode.PLANE:
                break;
            default:
                return;
        }

        if (ownerCode != null)
        {   //Just for Code Mode
            if (_RotateCallback != null)
            {
                if (bFaceToDir)
                {
                    _RotateCallback(ownerCode, CurVar.DirQuat);
                }
                else
                {
                    _RotateCallback(ownerCode, CurVar.SelfQuat);
                }
            }
        }
        else
        {
            if (bFaceToDir)
            {
                ownerTransform.localRotation = CurVar.DirQuat;
            }
            else
            {
                ownerTransform.localRotation = CurVar.SelfQuat;
            }
        }
    }

    public void _SyncAll()
    {
        // Runs the four pulls in turn, so OldVar and CurVar match the scene afterwards, within the
        // limits of each method's mode handling.
        _SyncColor();
        _SyncPosition();
        _SyncRotation();
        _SyncScale();
    }

    public void _UpdateVariableColor()
    {
        // The UpdateVariable methods commit CurVar into OldVar without touching the scene, and the
        // From variants below set both to the given value.
        OldVar.Color = CurVar.Color;
    }

    public void _UpdateVariablePos()
    {
        OldVar.Pos = CurVar.Pos;
    }

    public void _UpdateVariableScale()
    {
        OldVar.Scale = CurVar.Scale;
    }

    public void _UpdateVariableDirQuat()
    {
        OldVar.DirQuat = CurVar.DirQuat;
    }

    public void _UpdateVariableSelfQuat()
    {
        OldVar.SelfQuat = CurVar.SelfQuat;
    }

    public void _UpdateVariableAlphaFrom(float a)
    {
        // Only the alpha of both colors changes; their rgb channels are kept.
        OldVar.Color.a = CurVar.Color.a = a;
    }

    public void _UpdateVariableColorFrom(Color col)
    {
        OldVar.Color = CurVar.Color = col;
    }

    public void _UpdateVariablePosFrom(Vector3 pos)
    {
        OldVar.Pos = CurVar.Pos = pos;
    }

    public void _UpdateVariableScaleFrom(Vector3 scale)
    {
        OldVar.Scale = CurVar.Scale = scale;
    }

    public void _UpdateVariableDirQuatFrom(Quaternion q)
    {
        OldVar.DirQuat = CurVar.DirQuat = q;
    }

    public void _UpdateVariableSelfQuatFrom(Quaternion q)
    {
        OldVar.SelfQuat = CurVar.SelfQuat = q;
    }
}
