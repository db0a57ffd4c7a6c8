/*
 * Turns a 2D sprite with a collider into a button: each IsButtonDown or IsButtonDownWorldPoint
 * call reports whether the touch is on the button and fires the visual and function callbacks
 * according to the bRepeat and bNoCancel modes, with bPressed carrying the press state between
 * calls. Coroutines started through NewCoThread are tracked so they can be stopped together on
 * release or disable. ActiveCall is told of every enable and disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TPSpriteButtonMeta : TPSpriteMeta 
{
	public bool bRepeat;
	public bool bNoCancel;
	public delegate void ButtonAction(TPSpriteButtonMeta button, bool bAction);
	
	public ButtonAction ActiveCall;
	public ButtonAction TapVisualEffectCall;
	public ButtonAction TapFunctionCall;

	public int id;

	ArrayList codes;
	
	/// <summary>
	/// True from the first touching call until a release, Up, ResetVisualUp, HideAndUp or OnDisable
	/// clears it.
	/// </summary>
	private bool bPressed;

	void OnEnable()
	{
		if (!_bInitialized)
		{
			Awake();
		}
		
		if (ActiveCall == null)
		{
			return;
		}
		
		ActiveCall(this, true);
	}
	
	void OnDisable()
	{
		// Cleared without press callbacks, so listeners get no release event when the object is
		// disabled directly.
		bPressed = false;
		
		if (ActiveCall != null)
		{
			ActiveCall(this, false);
		}
		
		EndCoThreadAll();
	}
	
	public void Show()
	{
		Active(true);
	}
	
	public void HideAndUp()
	{
		if (bPressed)
		{
			bPressed = false;
			if (TapVisualEffectCall != null)
			{				
				TapVisualEffectCall(this, false);
			}
			
			if (TapFunctionCall != null)
			{
				TapFunctionCall(this, false);
			}
		}
		
		Active(false);
	}
	
	public void ResetVisualUp()
	{
		if (!_bInitialized)
		{
			Awake();
		}
		
		// An inactive button is left alone; otherwise only the visual is released and
		// TapFunctionCall is not told.
		if (!active)
		{
			return;
		}
		
		bPressed = false;
			
		if (TapVisualEffectCall != null)
		{				
			TapVisualEffectCall(this, false);
		}
	}
	
	public void UpEndAll()
	{
		if (!bPressed)
		{
			return;
		}
		
		EndCoThreadAll();
		Up();
	}
	
	public void Up()
	{
		
		if (bPressed)
		{
			bPressed = false;		
			
			if (TapVisualEffectCall != null)
			{
				TapVisualEffectCall(this, false);
			}
			
			if (TapFunctionCall != null)
			{
				TapFunctionCall(this, false);
			}
		}
	}
	
	public bool IsButtonDown(Vector2 check, bool bTouched)
	{
		if (bTouched && gameObject.activeSelf && IsTouch(check))
		{
			// down or hold button logic
			if (bRepeat)
			{
				if (bPressed)
				{
					if (TapFunctionCall != null)
					{				
						TapFunctionCall(this, true);
					}
				}
				else
				{
					bPressed = true;
					TPBase.PlayButtonSound();
					if (TapVisualEffectCall != null)
					{				
						TapVisualEffectCall(this, true);
					}
					
					if (TapFunctionCall != null)
					{
						TapFunctionCall(this, true);
					}
				}
			}
			else
			{
				// button only handle once
				if (!bPressed)
				{
					bPressed = true;
					if (TapVisualEffectCall != null)
					{				
						TapVisualEffectCall(this, true);
					}
					if (bNoCancel && TapFunctionCall != null)
					{
						TapFunctionCall(this, true);
					}
				}
			}
			return true;
		}
		else
		{
			if (bPressed)
			{
				bPressed = false;
				if (TapVisualEffectCall != null)
				{				
					TapVisualEffectCall(this, false);
				}
				
				// On release, bRepeat sends function false; otherwise, without bNoCancel, the
				// sound and function fire only when the touch ends over the still-active button,
				// so sliding off before lifting cancels the tap.
				if (bRepeat)
				{
					if (TapFunctionCall != null)
					{
						TapFunctionCall(this, false);
					}
				}
				else if (!bNoCancel && gameObject.activeSelf && IsTouch(check))
				{
					TPBase.PlayButtonSound();
					if (TapFunctionCall != null)
					{
						TapFunctionCall(this, true);
					}
				}
			}
		}
		
		return false;
	}
	
	public bool IsButtonDownWorldPoint(Vector2 worldPoint, bool bTouched)
	{
		// Same modes as IsButtonDown, but a world point is tested against the collider, active
		// replaces activeSelf, and every non-touching call sends a visual release even when not
		// pressed.
		if (bTouched && active  && IsCollided(worldPoint))
		{
			// down or hold button logic
			if (bRepeat)
			{
				if (bPressed)
				{
					if (TapFunctionCall != null)
					{				
						TapFunctionCall(this, true);
					}
				}
				else
				{
					bPressed = true;
					TPBase.PlayButtonSound();
					if (TapVisualEffectCall != null)
					{				
						TapVisualEffectCall(this, true);
					}
					
					if (TapFunctionCall != null)
					{
						TapFunctionCall(this, true);
					}
				}
			}
			else
			{
				// button only handle once
				if (!bPressed)
				{
					bPressed = true;
					if (TapVisualEffectCall != null)
					{				
						TapVisualEffectCall(this, true);
					}
					if (bNoCancel && TapFunctionCall != null)
					{
						TapFunctionCall(this, true);
					}
				}
			}
			return true;
		}
		else
		{
			if (TapVisualEffectCall != null)
			{
				TapVisualEffectCall(this, false);
			}
			if (bPressed)
			{
				bPressed = false;
				if (bRepeat)
				{
					if (TapFunctionCall != null)
					{
						TapFunctionCall(this, false);
					}
				}
				// has press sound
				else if (!bNoCancel && active && IsCollided(worldPoint))
				{
					TPBase.PlayButtonSound();
					if (TapFunctionCall != null)
					{
						TapFunctionCall(this, true);
					}
				}
			}
		}
		
		return false;
	}
	
	public Coroutine NewCoThread(TPObjectSuper.TPThread coThread)
	{
		// Unity cannot start a coroutine on an inactive GameObject, so null is returned instead.
		if (!gameObject.activeInHierarchy)
		{
			return null;
		}
		
		TPCode code;
		Coroutine cr = NewThread(coThread, out code);
		
		// When the coroutine ends, EndThread drops its code from the tracked list.
		code.EndThreadCall = EndThread;

		if (codes == null)
		{
			codes = new ArrayList();
		}
		
		codes.Add(code);
		
		return cr;
	}
	
	public void EndThread(TPCode t)
	{
		t.bExecute = false;
		
		if (codes == null)
		{
			return;
		}
		
		codes.Remove(t);
	}
	
	public void EndCoThreadAll()
	{
		if (codes == null)
		{
			return;
		}
		
		for (int i = 0; i < codes.Count; ++i)
		{
			TPCode code = ((TPCode)codes[i]);
			code.bExecute = false;
		}
		
		codes.Clear();
	}
}
