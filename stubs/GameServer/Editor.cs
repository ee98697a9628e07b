// Stand-in for the game's server: the level editor's colours and materials, bought with the account's coins.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public static partial class ErrorIds
	{
		public const int EditorNotEnoughCoins = 501;
		public const int EditorUnknownItem = 502;
		public const int EditorItemOwned = 503;
		public const int EditorPriceChanged = 504;
	}

	public sealed partial class GameState
	{
		// Prices of the level editor (the game's ShopManager.EDITOR_COLOR_PRICE and EDITOR_MATERIAL_PRICES).
		public int EditorColorPrice = 100;
		public readonly Dictionary<string, int> EditorMaterialPrices = new Dictionary<string, int>
		{
			{ "glossy", 150 }, { "transparent", 200 }, { "metal", 250 }, { "neon", 300 }, { "diamond", 400 },
		};
		// User id -> "color/RRGGBB" and "material/name" bought.
		readonly Dictionary<uint, HashSet<string>> m_EditorItems = new Dictionary<uint, HashSet<string>>();

		/// <summary>Host side too: the editor's colours and materials the account bought.</summary>
		public HashSet<string> EditorItemsOf(Account i_Account)
		{
			lock (Sync)
			{
				HashSet<string> vItems;
				if (!m_EditorItems.TryGetValue(i_Account.UserId, out vItems))
					m_EditorItems[i_Account.UserId] = vItems = new HashSet<string>();
				return vItems;
			}
		}
	}

	public sealed partial class Actions
	{
		partial void AddEditorActions(Dictionary<string, Func<Params, object>> i_Handlers)
		{
			i_Handlers.Add("buyeditorcolor", BuyEditorColor);
			i_Handlers.Add("buyeditormaterial", BuyEditorMaterial);
		}

		// color ("RRGGBB"), price (session) -> { item, price, coins }.
		object BuyEditorColor(Params p)
		{
			string vColor = p.Str("color").ToUpperInvariant();
			int vValue;
			if (vColor.Length != 6 || !int.TryParse(vColor, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out vValue))
				throw new ServerError(ErrorIds.EditorUnknownItem, "This colour is not sold.");
			return BuyEditorItem(p, "color/" + vColor, m_State.EditorColorPrice);
		}

		// material, price (session) -> { item, price, coins }.
		object BuyEditorMaterial(Params p)
		{
			int vPrice;
			if (!m_State.EditorMaterialPrices.TryGetValue(p.Str("material"), out vPrice))
				throw new ServerError(ErrorIds.EditorUnknownItem, "This material is not sold.");
			return BuyEditorItem(p, "material/" + p.Str("material"), vPrice);
		}

		// The price the game showed must be the server's; the item is bought once and paid with the account's coins.
		object BuyEditorItem(Params p, string i_Item, int i_Price)
		{
			Account vAccount = SessionAccount(p);
			HashSet<string> vItems = m_State.EditorItemsOf(vAccount);
			if ((int)p.Number("price") != i_Price)
				throw new ServerError(ErrorIds.EditorPriceChanged, "The price has changed. Please try again.");
			if (vItems.Contains(i_Item))
				throw new ServerError(ErrorIds.EditorItemOwned, "You already own this.");
			if (vAccount.Coins < i_Price)
				throw new ServerError(ErrorIds.EditorNotEnoughCoins, "You do not have enough coins.");
			vAccount.Coins -= i_Price;
			vAccount.Purchases++;
			vItems.Add(i_Item);
			return new Dictionary<string, object> { { "item", i_Item }, { "price", i_Price }, { "coins", vAccount.Coins } };
		}
	}
}
