// Stand-in for EZ GUI's IUIListObject: an item of a UIScrollList.
using System;
using UnityEngine;

public interface IUIListObject
{
	GameObject gameObject { get; }
}
