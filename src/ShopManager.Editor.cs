/*
 * \file ShopManager.Editor.cs
 * \brief Contains definition of ShopManager class (the level editor's part: colours and materials bought with coins).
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

	/*! \brief Buys a base colour on the server; once bought it joins EditorColors, then i_Callback gets the answer. */
	public void BuyEditorColor(Color i_Color, uint i_Price, Callback<int, object> i_Callback)
	{
		Color32 vColor = i_Color;
		SendEditorPurchase("buyeditorcolor", "color", vColor.r.ToString("X2") + vColor.g.ToString("X2") + vColor.b.ToString("X2"), i_Price, (i_Result, i_Data) =>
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
