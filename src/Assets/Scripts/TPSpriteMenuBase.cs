/*
 * Routes touch input to a menu of sprite buttons and lets one menu hold focus at a time through
 * the static FocusMenu, each newly enabled menu remembering the previous one and handing focus
 * back on disable. A child menu tells its parent it opened, which stops the parent's polling, and
 * can hide the parent while open. LateUpdate polls the touch control, GotTouch forwards to
 * TouchTest, and TouchTest converts the screen point to world space once and tests every button
 * active in the hierarchy.
 */
using UnityEngine;

public class TPSpriteMenuBase : TPSpriteMeta 
{
	public static TPSpriteMenuBase FocusMenu;
	public bool bOneButtonActiveOnly = true;
	public bool bDeactivateParent;
	public bool bForeverFocus;
	
	public TPSpriteMenuBase parentMenu;
	public TPSpriteButtonMeta[] Buttons;
	
	private TPSpriteMenuBase lastFocus;
	
	private bool bChildMenuOpened;
	
	private bool bButtonPressed;

	
	public override void FaceToDir(bool b)
	{
	
	}
	
	public virtual void TouchTest(Vector2 touchPos, int tapCount, bool bTouch)
	{
		Vector2 worldPos = Camera.main.ScreenToWorldPoint(touchPos);
		
		if (Buttons == null)
		{
			return;
		}
		
		foreach (TPSpriteButtonMeta button in Buttons)
		{
			if (button != null)
			{
				if (button.activeInHierarchy)
				{
					IsButtonDownWorldPoint(button, worldPos, bTouch);
				}
			}
		}
	}
	
	public virtual void ResetVisualUp()
	{
	}
	
	public virtual void OnEnableCall()
	{
		
	}
	
	public virtual void OnDisableCall()
	{
		
	}

	public override void Awake()
	{
		base.Awake();
		
		if (Buttons == null)
		{
			return;
		}
		
		foreach (TPSpriteButtonMeta button in Buttons)
		{
			if (button != null)
			{
				// Buttons are initialized with the menu so their cached components exist before
				// the first touch test.
				button.Awake();
			}
		}
	}
	
	void OnEnable()
	{
		
		if (!_bInitialized)
		{
			Awake();
		}
		
		// 設定成整個input control
		if (!bForeverFocus && FocusMenu != this)
		{
			lastFocus = FocusMenu;
			FocusMenu = this;
		}

		// 假如有parent, 那把parent帶給關了
		if (parentMenu != null)
		{
			// The parent is marked as having an open child before it is deactivated, so its own
			// OnDisable leaves its parent untouched.
			parentMenu.ChildMenuOpen(this);
			if (bDeactivateParent)
			{
				parentMenu.Active(false);
			}
		}
		
		bButtonPressed = false;
		OnEnableCall();		
	}
	
	void OnDisable()
	{
		if (FocusMenu == this)
		{
			FocusMenu = lastFocus;
		}
		
		// A menu with an open child is being hidden by that child, so it leaves its own parent as
		// it is.
		if (parentMenu != null && !bChildMenuOpened)
		{
			if (bDeactivateParent)
			{
				// 假如在disable時parentMenu並不呼叫childmenu open
				// 那把allow parent activate 取消
				parentMenu.Active(true);
			}
			parentMenu.ChildMenuClose(this);
		}
		
		bButtonPressed = false;
	
		OnDisableCall();
	}
	
	public void ButtonEnable(TPSpriteButtonMeta button, bool bEnable)
	{
		if (button == null)
		{
			return;
		}
		
		button.enabled = bEnable;
	}
	
	public bool IsButtonDownWorldPoint(TPSpriteButtonMeta button, Vector2 worldPos, bool bTouch)
	{
		// With bOneButtonActiveOnly, once a button reports down no other button is tested while
		// the touch lasts; release calls still pass so buttons can finish.
		if (button == null || (bTouch && bOneButtonActiveOnly && bButtonPressed))
		{
			return false;
		}
		
		bool bDown = button.IsButtonDownWorldPoint(worldPos, bTouch);
	
		if (bDown)
		{
			bButtonPressed = true;
		}
		
		return bDown;
	}
	
	public bool IsButtonDown(TPSpriteButtonMeta button, Vector2 touchPos, bool bTouch)
	{
		if (button == null || (bTouch && bOneButtonActiveOnly && bButtonPressed))
		{
			return false;
		}
		
		bool bDown = button.IsButtonDown(touchPos, bTouch);
	
		if (bDown)
		{
			bButtonPressed = true;
		}
		
		return bDown;
	}
	
	public bool GotTouch(object t, Vector2 pos, bool bTouch)
	{
		if (t == null)
		{
			bButtonPressed = false;		// release
			TouchTest(pos, 0, bTouch);
		}
		else
		{
			TouchTest(pos, ((Touch)t).tapCount, bTouch);
		}

		return false;
	}
	
	public virtual void ChildMenuOpen(TPSpriteMenuBase child)
	{
		bChildMenuOpened = true;
	}

	public virtual void ChildMenuClose(TPSpriteMenuBase child)
	{
		bChildMenuOpened = false;
	}
	
	void LateUpdate()
	{
		if (bChildMenuOpened || TPBase.TouchControl == null || (FocusMenu != this && !bForeverFocus))
		{
			return;
		}

		TPBase.TouchControl.GetTouchOn(bButtonPressed, GotTouch);
	}
}
