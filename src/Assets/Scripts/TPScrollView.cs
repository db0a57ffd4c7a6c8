/*
 * Holds an ordered list of GUI items for a scroll area seen through ViewCamera, tracks whether the
 * current touch lies inside that camera's pixel rect, and can pull earlier items through the
 * RequestItem delegate. Each Update hands bViewTouched to the shared touch control, which calls
 * back GotTouch, which forwards to the overridable TouchTest. Items[0] stands for data index
 * StartItemIndex, and StartViewedIndex is the data index of the first visible item.
 */
using UnityEngine;
using System.Collections.Generic;


public class TPScrollView : TPObjectSuper
{
	public Camera ViewCamera;
	public bool bItemDieOutCamera;
	
	public int StartViewedIndex;
	public int StartItemIndex;
	public float StartViewedItemY;
	public float EndViewedItemY;
	
	public delegate TPGUIItem REQUEST_ITEM(int index);
	
	public REQUEST_ITEM RequestItem;
	
	
	protected List<TPGUIItem> Items = new List<TPGUIItem>();
	
	private bool bViewTouched;

	public override void FaceToDir(bool b)
	{
	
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
	
	public virtual void AddOnFirst(TPGUIItem item)
	{
		if (item == null)
		{
			return;
		}
		
		Items.Insert(0, item);
	}
	
	public virtual void Add(TPGUIItem item)
	{
		if (item == null)
		{
			return;
		}
		Items.Add(item);
	}
	
	public virtual void Remove(TPGUIItem item)
	{
		if (item == null)
		{
			return;
		}
		
		Items.Remove(item);
	}
	
	public virtual void Remove(int i)
	{
		Items.RemoveAt(i);
	}
	
	public virtual void Clear()
	{
		foreach (TPGUIItem item in Items)
		{
			item.Clear();
		}
		
		Items.Clear();
		// Each item gets its own Clear first; capacity 0 then drops the list's backing array as
		// well.
		Items.Capacity = 0;
	}

	void OnEnable()
	{
		if (!_bInitialized)
		{
			// Initializes here in case OnEnable is reached before Awake; the _bInitialized guard
			// turns the later Awake call into a no-op.
			Awake();
		}
		
		OnEnableCall();		
	}
	
	void OnDisable()
	{
		OnDisableCall();
	}

	public void Awake()
	{
		if (_bInitialized)
		{
			return;
		}
		_bInitialized = true;
		thisTransform = transform;
		
		Accessory = GetAccessory(this);
		Accessory.SpriteMode = TPSpriteMode.GUI_TEXTURE;
		
		TPObjectAwake();
		
		// adjust for pixel to unit
		TPScreenBase.Initialize(true);
		TPScreenBase.CameraAdjust(Camera.main);
	}
	
	private bool GotTouch(object t, Vector2 pos, bool bTouch)
	{
		if (t == null)
		{
			TouchTest(pos, 0, bTouch);
		}
		else
		{
			TouchTest(pos, ((Touch)t).tapCount, bTouch);
		}

		return false;
	}
	
	public virtual void TouchTest(Vector2 touchPos, int tapCount, bool bTouch)
	{
		// bViewTouched stays true only while a touch is down on an active view inside ViewCamera's
		// pixel rect; any other call clears it.
		if (bTouch && gameObject.activeSelf)
		{
			if (ViewCamera.pixelRect.Contains(touchPos))
			{
				if (!bViewTouched)
				{
					bViewTouched = true;
				}
					
				return;	// do nothing
			}
		}
		
		if (bViewTouched)
		{
			bViewTouched = false;
		}
	}
	
	// Update should update 'StartViewedItemY' and 'EndViewedItemY'
	// they will be the bound that out of this we don't need to care
	private void UpdateViewItemY()
	{
		if (Items.Count > 0)
		{
			// Update From Top
			int index = StartViewedIndex - StartItemIndex;
			float cameraMaxY;
			int i;
			
			cameraMaxY = ViewCamera.pixelRect.yMax;
			
			// initial
			if (index < 0)
			{
				index = 0;
			}
		
			// The list position is StartViewedIndex minus StartItemIndex, e.g. 7 and 5 give
			// Items[2]; a negative result was clamped to 0 above.
			StartViewedItemY = Items[index].GetRealPosY();
			
			for (i = index; i < Items.Count; ++i)
			{
				// Item heights are added until the running total reaches the camera's top pixel
				// edge, so the loop stops at the item that fills the view.
				EndViewedItemY += Items[i].PixelsReal.y;
				
				if (EndViewedItemY >= cameraMaxY)
				{
					break;
				}
			}
		}
		else
		{
			StartViewedItemY = EndViewedItemY = ViewCamera.pixelRect.y;
		}
	}
	
	private void SetItemViewed(TPGUIItem item)
	{
		item.OnBecameVisible();
	}
	
	private TPGUIItem GetPreviousViewedItem()
	{
		TPGUIItem item = null;
		// Example: StartItemIndex 5 and StartViewedIndex 7 give previous 2, so Items[1] is
		// returned and StartViewedIndex becomes 6; at StartViewedIndex 5 the delegate is asked for
		// index 4 and, if it returns an item, both indices become 4.
		int previous = StartViewedIndex - StartItemIndex;
		
		if (previous <= 0)
		{
			//all Items have been added reach the TopMost
			// now request from the RequestItem function
			if (StartItemIndex > 0)
			{
				previous = StartItemIndex - 1;
				item = RequestItem(previous);
				
				if (item != null)
				{
					// successfully add item from top
					StartItemIndex = previous;
				}
				else
				{
					// don't have any addition items from top
					// keep startItemIndex
				}				
			}
			else
			{
				// StartItemIndex == 0
				// because we haven't added any item on top, directly return null
			}
		}
		else
		{
			item = Items[previous - 1];
		}
		
		if (item != null)
		{
			StartViewedIndex--;
			SetItemViewed(item);
		}
		
		return item;
	}
	
	public void Refresh()
	{
		
	}

	void Start()
	{
		Refresh();
	}

	void Update()
	{
		if (TPBase.TouchControl == null)
		{
			return;
		}
		
		TPBase.TouchControl.GetTouchOn(bViewTouched, GotTouch);
	}
}
