/*
 * Base behaviour that routes position, rotation and color through a TPObjectAccessory, which the
 * subclass Awake methods create. It also runs coroutine threads with TPCode handles, shows, hides
 * and reparents the object, and ends it in one of two ways: destroying it after Destructor, or
 * recycling it by deactivation. TPObjectLateUpdate does either once the object leaves the main
 * camera's view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPObjectSuper : TPObjectThread
{
    /// <summary>
    /// Shared by every object: one TPSpriteCamera per Camera, made on the first request by
    /// InitCameraData and returned unchanged after that.
    /// </summary>
    static Dictionary<Camera, TPSpriteCamera> CameraData = new Dictionary<Camera, TPSpriteCamera>();

    protected bool _bInitialized;
    public Transform thisTransform;
    public bool bRecycled;
    public bool bNoTimeScale;

    /// <summary>
    /// Builds a new accessory on each call; the caller keeps it, as Awake does by assigning it to
    /// Accessory.
    /// </summary>
    public static TPObjectAccessory GetAccessory(TPObjectSuper o)
    {
        return new TPObjectAccessory(o);
    }

    public static TPSpriteCamera InitCameraData(Camera cam)
    {
        TPSpriteCamera data;
        if (!CameraData.TryGetValue(cam, out data))
        {
            data = new TPSpriteCamera();
            data.SetCamera(cam);
            CameraData[cam] = data;
        }
        return data;
    }

    public virtual void TPObjectAwake()
    {
    }

    public void TPObjectLateUpdate()
    {
        // Does nothing unless the accessory asks for dying or recycling off camera; with both set,
        // recycling wins.
        if (!Accessory.bDieOutCamera && !Accessory.bRecycleOutCamera)
        {
            return;
        }
        Camera cam = Camera.main;
        // Off camera means the transform's screen point falls outside the camera's pixel rect;
        // with no main camera the object is kept.
        if (cam == null || cam.pixelRect.Contains(cam.WorldToScreenPoint(GetRealPos())))
        {
            return;
        }
        if (Accessory.bRecycleOutCamera)
        {
            Recycle();
        }
        else
        {
            DieAll();
        }
    }

    ////////////////////////////////////////////////////////////
    public TPCode NewThread(TPThread thread)
    {
        // Registers a new code and drops the Coroutine, returning only the code.
        TPCode t;
        NewThread(thread, out t);
        return t;
    }

    /// <summary>
    /// Uses the caller's code as given without adding it to threadCodes, so EndThreadAll stops this
    /// coroutine but leaves that code's bExecute alone.
    /// </summary>
    public Coroutine NewThread(TPThread thread, TPCode t)
    {
        return StartCoroutine(thread(t));
    }

    public Coroutine NewThread(TPThread thread, ref TPCode t)
    {
        // Forwards to the out overload, so whatever t held is replaced by a new registered code.
        return NewThread(thread, out t);
    }

    public void EndThreadAll()
    {
        // Each registered code is marked not executing before the coroutines are stopped and the
        // list is emptied.
        for (int i = 0; i < threadCodes.Count; i++)
        {
            threadCodes[i].bExecute = false;
        }
        threadCodes.Clear();
        StopAllCoroutines();
    }

    ////////////////////////////////////////////////////////////
    public Vector3 GetPos()
    {
        return Accessory.CurVar.Pos;
    }

    public float GetPosZ()
    {
        return Accessory.CurVar.Pos.z;
    }

    public Vector3 GetRealPos()
    {
        return transform.position;
    }

    public float GetRealPosX()
    {
        return transform.position.x;
    }

    public float GetRealPosY()
    {
        return transform.position.y;
    }

    public float GetRealPosZ()
    {
        return transform.position.z;
    }

    public Vector3 GetRealUp()
    {
        return transform.up;
    }

    public Vector3 GetRealRight()
    {
        return transform.right;
    }

    public void MoveTo(Vector3 pos)
    {
        Accessory._MoveTo(pos);
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }

    public void SprRotateTo(float toAngle)
    {
        // toAngle is in degrees about the Z axis; 90 gives a quarter turn.
        TPMath.SetRotateQuat(Quaternion.AngleAxis(toAngle, Vector3.forward), ref Accessory.CurVar);
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }

    public void SetColor(Color c)
    {
        Accessory._UpdateVariableColorFrom(c);
        Accessory._UpdateColor();
    }

    public void SetAlpha(float a)
    {
        Accessory._UpdateVariableAlphaFrom(a);
        Accessory._UpdateColor();
    }

    public Vector3 SyncToRealPos()
    {
        return Accessory._SyncPosition();
    }

    public Vector3 SyncToRealScale()
    {
        return Accessory._SyncScale();
    }

    public Quaternion SyncToRealRotate()
    {
        return Accessory._SyncRotation();
    }

    public Color SyncToRealColor()
    {
        return Accessory._SyncColor();
    }

    public void SyncAll()
    {
        Accessory._SyncAll();
    }

    ////////////////////////////////////////////////////////////
    public bool active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void Active(bool b)
    {
        gameObject.SetActive(b);
    }

    public bool activeInHierarchy
    {
        get { return gameObject.activeInHierarchy; }
    }

    public virtual void Visible(bool b)
    {
        if (renderer != null)
        {
            renderer.enabled = b;
        }
    }

    public void SetParent(GameObject parent)
    {
        transform.parent = parent == null ? null : parent.transform;
        if (Accessory != null)
        {
            Accessory._SyncPosition();
        }
    }

    public virtual void Destructor()
    {
    }

    void DieNow()
    {
        // Destructor runs first, while the object is still whole; Unity's Destroy removes the
        // object only at the end of the frame.
        Destructor();
        if (Accessory != null)
        {
            Accessory.bDead = true;
        }
        Destroy(gameObject);
    }

    public virtual void Die()
    {
        DieNow();
    }

    public virtual void DieAll()
    {
        DieAll(typeof(TPObjectSuper));
    }

    public virtual void DieAll(System.Type type)
    {
        // The true argument includes inactive children, and the result also holds this object
        // itself, so DieAll() ends the whole subtree, each object with its own Destructor.
        TPObjectSuper[] objs = GetComponentsInChildren<TPObjectSuper>(true);
        for (int i = 0; i < objs.Length; i++)
        {
            if (type.IsInstanceOfType(objs[i]))
            {
                objs[i].DieNow();
            }
        }
    }

    public virtual void Recycle()
    {
        // Deactivating instead of destroying keeps the object for reuse, and it also stops the
        // coroutines running on it.
        bRecycled = true;
        Active(false);
    }

    public virtual void BeforeRecycle()
    {
    }

    public virtual void ReuseReset(object data)
    {
    }

    public virtual void OnBecameVisible()
    {
    }

    ////////////////////////////////////////////////////////////
    public virtual void FaceToDir(bool b)
    {
        if (!b && Accessory.bFaceToDir)
        {
            // Turning facing off copies the direction rotations into the self rotations, in both
            // the old and the current variables, before the flag is cleared.
            Accessory.OldVar.SelfQuat = Accessory.OldVar.DirQuat;
            Accessory.CurVar.SelfQuat = Accessory.CurVar.DirQuat;
        }
        Accessory.bFaceToDir = b;
        Accessory._UpdateRotation();
    }

    public virtual void SetSpriteColor(Color c)
    {
        if (renderer != null)
        {
            // Reading renderer.material gives this renderer its own material instance, so the
            // color change does not reach other objects sharing the material.
            renderer.material.color = c;
        }
    }

    public virtual void SetMaterial(Material newMaterial)
    {
        Accessory._SetMaterial(newMaterial, true);
    }

    public virtual void Velocity2DUpdate(Vector2 v)
    {
        if (rigidbody2D != null)
        {
            rigidbody2D.velocity = v;
        }
    }

    public virtual Vector2 GetVelocity2D()
    {
        return rigidbody2D != null ? rigidbody2D.velocity : Vector2.zero;
    }

    public virtual void Dir2DUpdate(Vector2 v)
    {
        transform.up = v;
    }

    public virtual Vector2 GetDir2D()
    {
        return transform.up;
    }
}
