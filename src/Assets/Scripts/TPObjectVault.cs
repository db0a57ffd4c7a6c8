/*
 * Pools Unity objects in a stack so they can be deactivated and handed out again instead of being
 * created and destroyed. Each vault registers itself in a static table on first use, and the
 * static clear methods fire ClearAllEvent and then destroy every pooled object in every registered
 * vault. Reuse methods pop the most recently recycled object, reactivate it and run a reset with
 * the caller's data, or call the supplied factory when the stack is empty. Factory-made objects
 * enter the stack only when later passed to a Recycle method.
 */
using System;
using System.Collections;
using UnityEngine;

public class TPObjectVault
{
	public delegate TPObjectSuper NewTPObject(object data);
	public delegate Component NewComponent(object data);
	public delegate GameObject NewGameObject(object data);
	public delegate GameObject NewGameObjectRefData(ref object data);
	public static event Action ClearAllEvent;
	private bool bRegistered;
	protected Stack vault = new Stack();
	public delegate void ManagerReuseResetComponent(Component obj, object data);
	public delegate void ManagerReuseResetGameObject(GameObject obj, object data);
	public delegate void ManagerReuseResetGameObjectRefData(GameObject obj, ref object data);
	/// <summary>
	/// Every vault registered so far, keyed by the vault's hash code.
	/// </summary>
	private static Hashtable Manager = new Hashtable();
	public static void RegisterObjectVault(TPObjectVault vault)
	{
		Manager.Add(vault.GetHashCode(), vault);
	}
	public static void ClearVaultData()
	{
		if (TPObjectVault.ClearAllEvent != null)
		{
			TPObjectVault.ClearAllEvent();
		}
		foreach (DictionaryEntry entry in Manager)
		{
			TPObjectVault vault = (TPObjectVault)entry.Value;
			if (vault != null)
			{
				// Unregistering lets the vault register again on its next use, since Manager is
				// emptied below.
				vault.bRegistered = false;
				vault.ClearAll();
			}
		}
		Manager.Clear();
	}
	/// <summary>
	/// Unlike ClearVaultData, this leaves every vault registered.
	/// </summary>
	public static void DestroyAllObjectInAllVault()
	{
		if (TPObjectVault.ClearAllEvent != null)
		{
			TPObjectVault.ClearAllEvent();
		}
		foreach (DictionaryEntry entry in Manager)
		{
			TPObjectVault vault = (TPObjectVault)entry.Value;
			if (vault != null)
			{
				vault.ClearAll();
			}
		}
	}
	public int Count
	{
		get
		{
			return this.vault.Count;
		}
	}
	private void ConfirmRegister()
	{
		if (!this.bRegistered)
		{
			TPObjectVault.RegisterObjectVault(this);
			this.bRegistered = true;
		}
	}
	public void ClearAll()
	{
		if (this.vault.Count <= 0)
		{
			return;
		}
		// The top entry's type picks the branch for the whole stack, so a vault is expected to
		// hold one kind of object. TPObjectSuper and Component entries are destroyed through their
		// whole game object.
		object obj = this.vault.Peek();
		if (obj is TPObjectSuper)
		{
			foreach (TPObjectSuper tpObject in this.vault)
			{
				// A failure on one entry is swallowed and the loop goes on with the rest.
				try
				{
					if (tpObject)
					{
						UnityEngine.Object.Destroy(tpObject.gameObject);
					}
				}
				catch
				{
				}
			}
		}
		else if (obj is GameObject)
		{
			foreach (GameObject gameObject in this.vault)
			{
				try
				{
					if (gameObject)
					{
						UnityEngine.Object.Destroy(gameObject);
					}
				}
				catch
				{
				}
			}
		}
		else if (obj is Component)
		{
			foreach (Component component in this.vault)
			{
				try
				{
					if (component)
					{
						UnityEngine.Object.Destroy(component.gameObject);
					}
				}
				catch
				{
				}
			}
		}
		this.vault.Clear();
	}
	public TPObjectSuper Reuse(TPObjectVault.NewTPObject NewObject, object data)
	{
		this.ConfirmRegister();
		if (this.vault.Count > 0)
		{
			// Last recycled, first reused. ReuseReset runs after the object is marked not recycled
			// and activated.
			TPObjectSuper tpObject = (TPObjectSuper)this.vault.Pop();
			tpObject.bRecycled = false;
			tpObject.Active(true);
			tpObject.ReuseReset(data);
			return tpObject;
		}
		return NewObject(data);
	}
	public Component ReuseComponent(TPObjectVault.NewComponent NewObject, TPObjectVault.ManagerReuseResetComponent ReuseReset, object data)
	{
		this.ConfirmRegister();
		if (this.vault.Count > 0)
		{
			Component component = (Component)this.vault.Pop();
			component.gameObject.SetActive(true);
			if (ReuseReset != null)
			{
				ReuseReset(component, data);
			}
			return component;
		}
		return NewObject(data);
	}
	public GameObject ReuseGameObject(TPObjectVault.NewGameObject NewObject, TPObjectVault.ManagerReuseResetGameObject ReuseReset, object data)
	{
		this.ConfirmRegister();
		if (this.vault.Count > 0)
		{
			GameObject gameObject = (GameObject)this.vault.Pop();
			gameObject.SetActive(true);
			if (ReuseReset != null)
			{
				ReuseReset(gameObject, data);
			}
			return gameObject;
		}
		return NewObject(data);
	}
	/// <summary>
	/// Like the overload above, but the factory and reset take data by reference, so a change they
	/// make reaches the caller.
	/// </summary>
	public GameObject ReuseGameObject(TPObjectVault.NewGameObjectRefData NewObject, TPObjectVault.ManagerReuseResetGameObjectRefData ReuseReset, ref object data)
	{
		this.ConfirmRegister();
		if (this.vault.Count > 0)
		{
			GameObject gameObject = (GameObject)this.vault.Pop();
			gameObject.SetActive(true);
			if (ReuseReset != null)
			{
				ReuseReset(gameObject, ref data);
			}
			return gameObject;
		}
		return NewObject(ref data);
	}
	public void Recycle(TPObjectSuper obj)
	{
		this.ConfirmRegister();
		// A null or destroyed object is ignored, though the vault still registers.
		if (!obj)
		{
			return;
		}
		// BeforeRecycle runs while the object is still parented and active. The object is then
		// unparented and deactivated.
		obj.BeforeRecycle();
		this.vault.Push(obj);
		obj.bRecycled = true;
		obj.SetParent(null);
		obj.gameObject.SetActive(false);
	}
	public void RecycleComponent(Component obj)
	{
		this.ConfirmRegister();
		if (!obj)
		{
			return;
		}
		this.vault.Push(obj);
		TPUnity.SetParent(null, obj.gameObject);
		obj.gameObject.SetActive(false);
	}
	public void RecycleGameObject(GameObject obj)
	{
		this.ConfirmRegister();
		if (!obj)
		{
			return;
		}
		this.vault.Push(obj);
		TPUnity.SetParent(null, obj);
		obj.SetActive(false);
	}
}
