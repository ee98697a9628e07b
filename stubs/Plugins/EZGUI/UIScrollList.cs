// Stand-in for the EZ GUI UIScrollList (no rendering, no scrolling motion): its items, the selected item and the snapped item with its delegates.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public delegate void ItemSnappedDelegate(IUIListObject item);

	/// <summary>Items placed in the scene, added to the list in Start.</summary>
	public GameObject[] sceneItems = new GameObject[0];
	public Vector2 viewableArea;

	class ListState
	{
		public List<IUIListObject> m_Items = new List<IUIListObject>();
		public IUIListObject m_Selected;
		public IUIListObject m_Snapped;
		public ItemSnappedDelegate m_SnappedDelegates;
	}

	// Item of a GameObject that carries no IUIListObject component.
	class GameObjectItem : IUIListObject
	{
		readonly GameObject m_GameObject;
		public GameObjectItem(GameObject i_GameObject) { m_GameObject = i_GameObject; }
		public GameObject gameObject { get { return m_GameObject; } }
	}

	// Runtime state per instance, outside the component, so a copy made by Instantiate starts empty.
	static readonly ConditionalWeakTable<UIScrollList, ListState> s_States = new ConditionalWeakTable<UIScrollList, ListState>();

	ListState State
	{
		get { return s_States.GetOrCreateValue(this); }
	}

	public int Count
	{
		get { return State.m_Items.Count; }
	}

	/// <summary>The item holding the control tapped last (set before that control's actions run); null at first.</summary>
	public IUIListObject SelectedItem
	{
		get { return State.m_Selected; }
	}

	/// <summary>Host side: the item the list was last scrolled to.</summary>
	public IUIListObject SnappedItem
	{
		get { return State.m_Snapped; }
	}

	/// <summary>A list that is shown shows its items.</summary>
	void OnEnable()
	{
		foreach (IUIListObject vItem in State.m_Items)
		{
			if (AutoSpriteControlBase.Alive(vItem.gameObject))
				vItem.gameObject.SetActiveRecursively(true);
		}
	}

	void Start()
	{
		if (sceneItems == null)
			return;
		foreach (GameObject vItem in sceneItems)
			AddItem(vItem);
	}

	/// <summary>
	/// Parents the item under the list and appends it. The item is the IUIListObject component of the
	/// GameObject, or the GameObject itself when it has none.
	/// </summary>
	public void AddItem(GameObject i_Item)
	{
		if (!AutoSpriteControlBase.Alive(i_Item))
			return;
		IUIListObject vItem = FindListObject(i_Item);
		i_Item.transform.parent = transform;
		State.m_Items.Add(vItem);
	}

	/// <summary>Null when the index is out of range.</summary>
	public IUIListObject GetItem(int i_Index)
	{
		List<IUIListObject> vItems = State.m_Items;
		if (i_Index < 0 || i_Index >= vItems.Count)
			return null;
		return vItems[i_Index];
	}

	/// <summary>Removes every item; destroys their GameObjects when i_Destroy, otherwise unparents them.</summary>
	public void ClearList(bool i_Destroy)
	{
		ListState vState = State;
		IUIListObject[] vItems = vState.m_Items.ToArray();
		vState.m_Items.Clear();
		vState.m_Selected = null;
		vState.m_Snapped = null;
		foreach (IUIListObject vItem in vItems)
		{
			GameObject vGameObject = vItem.gameObject;
			if (!AutoSpriteControlBase.Alive(vGameObject))
				continue;
			if (i_Destroy)
				Destroy(vGameObject);
			else
				vGameObject.transform.parent = null;
		}
	}

	/// <summary>
	/// The item at i_Index becomes the snapped item at once (no motion whatever i_ScrollTime) and each
	/// snapped delegate is called with it. Does nothing when the index is out of range.
	/// </summary>
	public void ScrollToItem(int i_Index, float i_ScrollTime)
	{
		IUIListObject vItem = GetItem(i_Index);
		if (vItem == null)
			return;
		ListState vState = State;
		vState.m_Snapped = vItem;
		ItemSnappedDelegate vDelegates = vState.m_SnappedDelegates;
		if (vDelegates != null)
			vDelegates(vItem);
	}

	public void AddItemSnappedDelegate(ItemSnappedDelegate i_Delegate)
	{
		State.m_SnappedDelegates += i_Delegate;
	}

	/// <summary>Makes the item whose GameObject is i_ItemObject the selected item; false when it is not an item of this list.</summary>
	internal bool SelectItemOf(GameObject i_ItemObject)
	{
		ListState vState = State;
		foreach (IUIListObject vItem in vState.m_Items)
		{
			if (ReferenceEquals(vItem.gameObject, i_ItemObject))
			{
				vState.m_Selected = vItem;
				return true;
			}
		}
		return false;
	}

	static IUIListObject FindListObject(GameObject i_Item)
	{
		IUIListObject vItem = i_Item.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if (vItem != null)
			return vItem;
		UIListButton vButton = i_Item.GetComponent<UIListButton>();
		if (AutoSpriteControlBase.Alive(vButton))
			return vButton;
		return new GameObjectItem(i_Item);
	}
}
