/*
 * \file ShopManager.Editor.cs
 * \brief Contains definition of ShopManager class (the level editor's colours and materials bought with coins).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ShopManager
{
	/*! \brief Price of a base colour of the level editor. */
	public const uint EDITOR_COLOR_PRICE = 100;

	/*! \brief Price of each material of the level editor (the free ones cost nothing). */
	public static readonly Dictionary<string, uint> EDITOR_MATERIAL_PRICES = new Dictionary<string, uint> {
		{ "plastic", 0 }, { "glossy", 150 }, { "transparent", 200 }, { "metal", 250 }, { "neon", 300 }, { "diamond", 400 }
	};

	private HashSet<Color> m_EditorColors;

	/*! \brief The base colours the player may use in the level editor: InventoryManager's free ones, then those bought. */
	public HashSet<Color> EditorColors
	{
		get
		{
			if (m_EditorColors == null)
			{
				m_EditorColors = new HashSet<Color>(InventoryManager.Instance.m_FreeBaseColors);
			}
			return m_EditorColors;
		}
	}

	/*! \brief The player's coins cover the price. */
	public bool HasCoinsFor(uint i_Price)
	{
		return (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin] >= i_Price;
	}

	/*! \brief Back to the free colours only: the bought ones are the player's (InventoryManager's reset calls it). */
	public void ResetEditorColors()
	{
		m_EditorColors = null;
	}

	/*! \brief Unlocks in the level editor an item the player bought, "color/RRGGBB" or "material/name" as the server keeps it. */
	public void AddEditorItem(string i_Item)
	{
		string vId = i_Item.Substring(i_Item.IndexOf('/') + 1);
		if (i_Item.StartsWith("color/"))
		{
			EditorColors.UnionWith(System.Array.FindAll(BloxxColorSpace.GetBaseColors(), vColor => EditorColorId(vColor) == vId));
		}
		else
		{
			BlockMeshesManager.Instance.AddMaterial(vId);
			InventoryManager.Instance.NewBloxxText(vId);
		}
	}

	private static string EditorColorId(Color32 i_Color)
	{
		return i_Color.r.ToString("X2") + i_Color.g.ToString("X2") + i_Color.b.ToString("X2");
	}

	/*! \brief Buys a base colour on the server; once bought it joins EditorColors, then i_Callback gets the answer. */
	public void BuyEditorColor(Color i_Color, uint i_Price, Callback<int, object> i_Callback)
	{
		SendEditorPurchase("buyeditorcolor", "color", EditorColorId(i_Color), i_Price, (i_Result, i_Data) =>
		{
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				EditorColors.Add(i_Color);
			}
			i_Callback(i_Result, i_Data);
		});
	}

	/*! \brief Buys a material on the server; i_Callback gets the answer. */
	public void BuyEditorMaterial(string i_Material, uint i_Price, Callback<int, object> i_Callback)
	{
		SendEditorPurchase("buyeditormaterial", "material", i_Material, i_Price, i_Callback);
	}

	private void SendEditorPurchase(string i_Action, string i_Field, string i_Item, uint i_Price, Callback<int, object> i_Callback)
	{
		Hashtable vParameters = new Hashtable();
		vParameters[i_Field] = i_Item;
		vParameters["price"] = i_Price;
		ServerRequestManager.Instance.SendRequest(i_Action, vParameters, i_Callback, true);
	}
}
