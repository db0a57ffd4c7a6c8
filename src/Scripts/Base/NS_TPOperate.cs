/*
 * Defines small data holders for a Unity scene: a linked node that can notify an owner when it
 * leaves, a camera cache that computes a billboard rotation, a pairing of a value with an index,
 * and a struct of color and local transform values. TPSpriteCamera lets one GameObject, the
 * updater, refresh its cached vectors. Other callers only read those vectors. A change of camera
 * goes through NewData, and another object takes over updating only when the updater is null or
 * inactive.
 */
using UnityEngine;


/*
 * basic data structure
 */
public class TPNode {
    public object NodeMaster = null;
    public NODECALLBACK NodeCallBack = null;
    public TPNode NodeParent = null;
    public TPNode NodePrev = null;
    public object NodeId = null;
    public TPNode NodeNext = null;

    public TPNode(object id){
        NodeId = id;
    }
    public TPNode() {
    }
    /// <summary>
    /// Runs NodeCallBack with this node and its master only when both are set; the finalizer calls
    /// it too, so it may also run during garbage collection.
    /// </summary>
    public void Leave() {
        if (NodeMaster != null) {
            if (NodeCallBack != null) {
                NodeCallBack(this, NodeMaster);
            }
        }
    }
    ~TPNode() {
        Leave();
    }
}
//--------------------------------------------------------------------------------------------------------------------

public class TPSpriteCamera {
    public Quaternion BillBoardQuat = Quaternion.identity;
    private Camera ViewCamera = null;

    private GameObject ViewCameraObject = null;
    private Transform ViewCameraTransform = null;

    private GameObject Updater = null;

    public Vector3 forward;
    public Vector3 right;


    public TPSpriteCamera() {
    }
    static public TPSpriteCamera NewData(Camera newCamera, GameObject UpdateObject) {
        if (newCamera == null)
            return null;
        TPSpriteCamera data = TPObjectSuper.InitCameraData(newCamera);
        return data.Update(newCamera, UpdateObject);
    }

    /// <summary>
    /// Does nothing while the camera's GameObject is inactive, so the last values stay;
    /// LookRotation(-forward, up) points a sprite's forward axis back at the camera.
    /// </summary>
    private void RefreshData() {
        if (!ViewCameraObject.activeSelf)
            return;

        Vector3 up = ViewCameraTransform.TransformDirection(Vector3.up);

        forward = ViewCameraTransform.TransformDirection(Vector3.forward);
        right = ViewCameraTransform.TransformDirection(Vector3.right);
        BillBoardQuat = Quaternion.LookRotation(-forward, up);
    }
    /// <summary>
    /// Refreshes at once when a different object takes over, so the new updater starts with current
    /// vectors.
    /// </summary>
    public void SetUpdater(GameObject UpdateObject) {
        if (UpdateObject != Updater)
            RefreshData();
        Updater = UpdateObject;
    }
    public void SetCamera(Camera newCamera) {
        if (newCamera == null)
            return;
        ViewCamera = newCamera;
        ViewCameraObject = newCamera.gameObject;
        ViewCameraTransform = newCamera.transform;
    }
    /// <summary>
    /// Callers must keep the returned object, since a changed camera goes through NewData. With the
    /// same camera, if two sprites call this each frame, the first becomes updater and refreshes;
    /// the second only gets the cached values.
    /// </summary>
    public TPSpriteCamera Update(Camera newCamera, GameObject UpdateObject) {
        if (newCamera != null) {
            if (ViewCamera != newCamera) {
                return NewData(newCamera, UpdateObject);
            }
            if (Updater == null || !Updater.activeSelf) {
                SetUpdater(UpdateObject);
            }
            else if (Updater == UpdateObject) {
                RefreshData();
            }
        }
        return this;
    }
    /// <summary>
    /// Clears the updater only if it is this object, so the next caller can take over.
    /// </summary>
    public void AbortUpdate(GameObject UpdateObject) {
        if (Updater == UpdateObject) {
            Updater = null;
        }
    }
}
//--------------------------------------------------------------------------------------------------------------------

public class TPCoThreadData {
    public object data;
    public int idx;
    public TPCoThreadData(object _data, int _dataIdx) {
        data = _data;
        idx = _dataIdx;
    }
}


public struct TPObjectVar {
    public Color Color;
    public Quaternion SelfQuat;
    public Quaternion DirQuat;
    public Vector3 Pos;
    public Vector3 Scale;

    /// <summary>
    /// Leaves Color untouched.
    /// </summary>
    public void Init() {
        SelfQuat = DirQuat = Quaternion.identity;
        Pos = Vector3.zero;
        Scale = Vector3.one;
    }
    /// <summary>
    /// Keeps the existing alpha.
    /// </summary>
    public void CopyColorNoAlpha(Color newColor) {
        Color.r = newColor.r;
        Color.g = newColor.g;
        Color.b = newColor.b;
    }
    /// <summary>
    /// A null transform falls back to Init defaults; otherwise both rotations take the local
    /// rotation.
    /// </summary>
    public void SetTransform(Transform t) {
        if (t == null) {
            Init();
            return;
        }
        SelfQuat = DirQuat = t.localRotation;
        Pos = t.localPosition;
        Scale = t.localScale;
    }
}
