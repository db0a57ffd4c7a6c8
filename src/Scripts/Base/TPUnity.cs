/*
 * Instantiation helpers that give each copy its prefab's own rotation, plus SafeDieClear, which
 * swaps a component field and disposes of the old object: by Die for a TPObjectSuper, or by
 * destroying its GameObject otherwise.
 */
using UnityEngine;

public static class TPUnity {
    public static T New<T>(T prefab) where T : Object {
        return (T)Object.Instantiate(prefab);
    }
    public static T New<T>(T prefab, Vector3 pos) where T : Object {
        return (T)Object.Instantiate(prefab, pos, PrefabRotation(prefab));
    }
    public static TPObjectSuper New(GameObject prefab, Vector3 pos) {
        // Yields null if the copy has no TPObjectSuper.
        return InstantiatePrefab(prefab, pos).GetComponent<TPObjectSuper>();
    }
    public static GameObject InstantiatePrefab(GameObject prefab, Vector3 pos) {
        return (GameObject)Object.Instantiate(prefab, pos, prefab.transform.rotation);
    }
    public static void SetParent(GameObject parent, GameObject child) {
        child.transform.parent = parent == null ? null : parent.transform;
    }
    public static void SafeDieClear<T>(ref T field, T newValue) where T : Component {
        T old = field;
        field = newValue;
        // The new value is stored first; nothing is disposed when the field was empty or held the
        // same object.
        if (old == null || old == newValue) {
            return;
        }
        TPObjectSuper obj = old as TPObjectSuper;
        if (obj != null) {
            obj.Die();
        } else {
            Object.Destroy(old.gameObject);
        }
    }

    /// <summary>
    /// Other Object kinds get the identity rotation.
    /// </summary>
    static Quaternion PrefabRotation(Object prefab) {
        GameObject go = prefab as GameObject;
        if (go != null) {
            return go.transform.rotation;
        }
        Component c = prefab as Component;
        if (c != null) {
            return c.transform.rotation;
        }
        return Quaternion.identity;
    }
}
