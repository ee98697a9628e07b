// Stand-in for the EZ GUI UIListButton control (no rendering): a UIButton that is an item of a UIScrollList.
using System;
using UnityEngine;

public class UIListButton : UIButton, IUIListObject { }
