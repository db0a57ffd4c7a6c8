/*
 * Keeps this object at its starting local offset from its parent, added in world space, so the
 * parent's rotation and scale are ignored.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {

	Transform thisTransform;
	Transform parentTransform;
	Vector3 original;

	void Awake()
	{
		thisTransform = transform;
		original = thisTransform.localPosition;
		parentTransform = thisTransform.parent;
	}

	void LateUpdate()
	{
		if(parentTransform == null)
			return;
		thisTransform.position = parentTransform.position + original;
	}
}
