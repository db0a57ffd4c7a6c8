/*
 * Runs a touch menu whose buttons are tested only while it holds the shared focus, and which
 * passes focus and activity back and forth with a parent menu. Enabling a menu takes FocusMenu and
 * tells the parent a child opened; disabling hands focus back and can reactivate the parent. Each
 * frame Update asks the touch control for input with GotTouch as callback, which routes the
 * position through TouchTest to each active button via IsButtonDown.
 */
using UnityEngine;

public class TPMenuBase : TPObjectSuper
{
	/// <summary>
	/// The one menu allowed to read touches. It is shared by all menus and restored from lastFocus
	/// when the focused menu is disabled.
	/// </summary>
	public static TPMenuBase FocusMenu;
	public bool bOneButtonActiveOnly = true;
	public bool bDisableTouch;
	public bool bDeactivateParent;
	public bool bForeverFocus;
	public TPMenuBase parentMenu;
	public TPTextureButtonMeta[] Buttons;
	private TPMenuBase lastFocus;
	private bool bChildMenuOpened;
	/// <summary>
	/// Set once any button reports down. With bOneButtonActiveOnly it blocks further buttons until
	/// GotTouch gets a null touch or the menu is enabled or disabled.
	/// </summary>
	private bool bButtonPressed;
	public override void FaceToDir(bool b)
	{
	}
	public virtual void TouchTest(Vector2 touchPos, int tapCount, bool bTouch)
	{
		if (this.Buttons == null)
		{
			return;
		}
		for (int i = 0; i < this.Buttons.Length; i++)
		{
			TPTextureButtonMeta button = this.Buttons[i];
			if (button && button.activeInHierarchy)
			{
				this.IsButtonDown(button, touchPos, bTouch);
			}
		}
	}
	public virtual void ResetVisualUp()
	{
	}
	public virtual void OnEnableCall()
	{
		this.ResetVisualUp();
	}
	public virtual void OnDisableCall()
	{
	}
	private void OnEnable()
	{
		if (!this._bInitialized)
		{
			this.Awake();
		}
		// Focus is taken only if another menu holds it. A parent re-enabled by its closing child
		// already has focus back, so it keeps its earlier lastFocus.
		if (!this.bForeverFocus && TPMenuBase.FocusMenu != this)
		{
			this.lastFocus = TPMenuBase.FocusMenu;
			TPMenuBase.FocusMenu = this;
		}
		if (this.parentMenu)
		{
			// ChildMenuOpen runs before Active(false), so when the parent is disabled it sees its
			// own child open and does not notify or reactivate its own parent.
			this.parentMenu.ChildMenuOpen(this);
			if (this.bDeactivateParent)
			{
				this.parentMenu.Active(false);
			}
		}
		this.bButtonPressed = false;
		this.OnEnableCall();
	}
	private void OnDisable()
	{
		if (TPMenuBase.FocusMenu == this)
		{
			// Focus goes back first, so a parent reactivated just below finds itself focused in
			// its OnEnable.
			TPMenuBase.FocusMenu = this.lastFocus;
		}
		// A menu disabled by its own child skips this, so only that child's closing restores the
		// chain.
		if (this.parentMenu != null && !this.bChildMenuOpened)
		{
			if (this.bDeactivateParent)
			{
				this.parentMenu.Active(true);
			}
			this.parentMenu.ChildMenuClose(this);
		}
		this.bButtonPressed = false;
		this.OnDisableCall();
	}
	public void Awake()
	{
		if (this._bInitialized)
		{
			return;
		}
		this._bInitialized = true;
		this.thisTransform = base.transform;
		this.Accessory = TPObjectSuper.GetAccessory(this);
		this.Accessory.SpriteMode = TPSpriteMode.GUI_TEXTURE;
		this.TPObjectAwake();
		if (this.Buttons == null)
		{
			return;
		}
		for (int i = 0; i < this.Buttons.Length; i++)
		{
			TPTextureButtonMeta button = this.Buttons[i];
			if (button)
			{
				button.Awake();
			}
		}
	}
	public void ResetAllButtonRange()
	{
		if (this.Buttons == null)
		{
			return;
		}
		for (int i = 0; i < this.Buttons.Length; i++)
		{
			TPTextureButtonMeta button = this.Buttons[i];
			if (button)
			{
				button.ResetButtonRange();
			}
		}
	}
	public void ButtonEnable(TPTextureButtonMeta button, bool bEnable)
	{
		if (button == null)
		{
			return;
		}
		button.enabled = bEnable;
	}
	public bool IsButtonDown(TPTextureButtonMeta button, Vector2 check, bool bTouch)
	{
		if (button == null)
		{
			return false;
		}
		if (bTouch && this.bOneButtonActiveOnly)
		{
			if (this.bButtonPressed)
			{
				return false;
			}
			bool bDown = button.IsButtonDown(check, bTouch);
			if (bDown)
			{
				this.bButtonPressed = true;
			}
			return bDown;
		}
		else
		{
			bool bDown = button.IsButtonDown(check, bTouch);
			if (bDown)
			{
				this.bButtonPressed = true;
			}
			return bDown;
		}
	}
	public bool GotTouch(object t, Vector2 pos, bool bTouch)
	{
		if (this.bDisableTouch)
		{
			return true;
		}
		// A null touch clears the press latch and tests with a tap count of zero; otherwise t must
		// be a Touch.
		if (t == null)
		{
			this.bButtonPressed = false;
			this.TouchTest(pos, 0, bTouch);
		}
		else
		{
			this.TouchTest(pos, ((Touch)t).tapCount, bTouch);
		}
		return false;
	}
	public virtual void ChildMenuOpen(TPMenuBase child)
	{
		this.bChildMenuOpened = true;
	}
	public virtual void ChildMenuClose(TPMenuBase child)
	{
		this.bChildMenuOpened = false;
	}
	private void Update()
	{
		if (this.bChildMenuOpened || TPBase.TouchControl == null)
		{
			return;
		}
		if (TPMenuBase.FocusMenu != this && !this.bForeverFocus)
		{
			return;
		}
		TPBase.TouchControl.GetTouchOn(this.bButtonPressed, new TPTouchControl.TouchReleaseCallback(this.GotTouch));
	}
}
