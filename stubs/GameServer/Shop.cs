// Stand-in for the game's server: the shop (its catalogue with rebates, purchases paid in coins, the level
// packs' levels) and what each player got from it (power-ups, packs, privileges, season pass).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public sealed class ShopRebate
	{
		// Days "yyyy-MM-dd" (midnight, server's local time): in force strictly between them.
		public string Begin;
		public string End;
		// Fraction of the price taken off.
		public float Sale;
	}

	public sealed class ShopArticle
	{
		// "powerups" (Id: a power-up's name), "levelpacks" (Id: a number) or "colors".
		public string Category;
		public string Id;
		public string Name;
		public string Description = string.Empty;
		public int Price;
		public readonly List<ShopRebate> Rebates = new List<ShopRebate>();
		// Colour packs: five RGB colours (0..1) and their materials.
		public float[][] Colors;
		public string[] Textures;
		// Level packs: the ids of their levels.
		public uint[] Levels;
	}

	public sealed class ShopInventory
	{
		// Power-up name -> how many were bought.
		public readonly Dictionary<string, int> PowerUps = new Dictionary<string, int>();
		// "category/id" of the packs owned.
		public readonly HashSet<string> Owned = new HashSet<string>();
		// Privileges other than the season pass (the game's InventoryManager.Privilege names).
		public readonly HashSet<string> Privileges = new HashSet<string>();
		public DateTime? SeasonPassEnd;
	}

	public static partial class ErrorIds
	{
		// The game's CoinShopScreen tests these two numbers.
		public const int NotEnoughCoins = 10001;
		public const int ShopChanged = 10101;
		public const int AlreadyOwned = 400;
		public const int PackNotOwned = 401;
	}

	public sealed partial class GameState
	{
		public const string DateFormat = "yyyy-MM-dd";
		// Coins given with the ads-free privilege (the game's InventoryManager.AdsFreeCoins).
		public int AdsFreeCoins = 500;
		public readonly List<ShopArticle> Shop = NewCatalogue();
		readonly Dictionary<uint, ShopInventory> m_Inventories = new Dictionary<uint, ShopInventory>();

		/// <summary>Host side too: what the account got from the shop.</summary>
		public ShopInventory InventoryOf(Account i_Account)
		{
			lock (Sync)
			{
				ShopInventory vInventory;
				if (!m_Inventories.TryGetValue(i_Account.UserId, out vInventory))
					m_Inventories[i_Account.UserId] = vInventory = new ShopInventory();
				return vInventory;
			}
		}

		public ShopArticle FindArticle(string i_Category, string i_Id)
		{
			return Shop.Find(a => a.Category == i_Category && a.Id == i_Id);
		}

		/// <summary>The price now, as the game shows it: level packs are free under a season pass in force;
		/// otherwise the price less the largest rebate in force, cut to whole coins.</summary>
		public static int PriceNow(ShopArticle i_Article, ShopInventory i_Inventory)
		{
			if (i_Article.Category == "levelpacks" && i_Inventory.SeasonPassEnd > DateTime.Now)
				return 0;
			float vSale = 0f;
			foreach (ShopRebate vRebate in i_Article.Rebates)
			{
				DateTime vBegin = DateTime.ParseExact(vRebate.Begin, DateFormat, CultureInfo.InvariantCulture);
				DateTime vEnd = DateTime.ParseExact(vRebate.End, DateFormat, CultureInfo.InvariantCulture);
				if (vRebate.Sale > vSale && vBegin < DateTime.Now && vEnd > DateTime.Now)
					vSale = vRebate.Sale;
			}
			return (int)(i_Article.Price - (i_Article.Price * vSale));
		}

		/// <summary>The day i_Days from today, "yyyy-MM-dd".</summary>
		public static string Day(int i_Days)
		{
			return DateTime.Today.AddDays(i_Days).ToString(DateFormat, CultureInfo.InvariantCulture);
		}

		public static ShopArticle Article(string i_Category, string i_Id, string i_Name, int i_Price, float i_Sale = 0f, int i_FromDay = 0, int i_ToDay = 0)
		{
			ShopArticle vArticle = new ShopArticle { Category = i_Category, Id = i_Id, Name = i_Name, Description = i_Name + " (" + i_Category + ")", Price = i_Price };
			if (i_Sale > 0f)
				vArticle.Rebates.Add(new ShopRebate { Begin = Day(i_FromDay), End = Day(i_ToDay), Sale = i_Sale });
			return vArticle;
		}

		// Power-ups, level packs and colour packs; a rebate in force on Explosive, the second level pack and the
		// neon pack, an ended one on TimeFreeze.
		static List<ShopArticle> NewCatalogue()
		{
			List<ShopArticle> vShop = new List<ShopArticle>
			{
				Article("powerups", "Explosive", "Explosive", 100, 0.25f, -7, 7),
				Article("powerups", "TimeFreeze", "Time Freeze", 150, 0.5f, -10, -1),
				Article("powerups", "GoldZap", "Gold Zap", 200),
				Article("powerups", "SurprisePower", "Surprise", 250),
				Article("levelpacks", "1", "Starter Pack", 500),
				Article("levelpacks", "2", "Expert Pack", 800, 0.2f, -3, 30),
				Article("colors", "pastel", "Pastel", 300),
				Article("colors", "neon", "Neon", 400, 0.1f, -1, 1),
			};
			vShop[4].Levels = new uint[] { 101, 102, 103 };
			vShop[5].Levels = new uint[] { 201, 202 };
			vShop[6].Colors = new float[][] { new[] { 1f, 0.8f, 0.8f }, new[] { 0.8f, 1f, 0.8f }, new[] { 0.8f, 0.8f, 1f }, new[] { 1f, 1f, 0.8f }, new[] { 1f, 0.9f, 0.7f } };
			vShop[6].Textures = new[] { "plastic", "plastic", "glossy", "glossy", "metal" };
			vShop[7].Colors = new float[][] { new[] { 1f, 0f, 1f }, new[] { 0f, 1f, 1f }, new[] { 1f, 1f, 0f }, new[] { 0f, 1f, 0f }, new[] { 1f, 0.5f, 0f } };
			vShop[7].Textures = new[] { "neon", "neon", "neon", "transparent", "diamond" };
			return vShop;
		}
	}

	public sealed partial class Actions
	{
		partial void AddShopActions(Dictionary<string, Func<Params, object>> i_Handlers)
		{
			i_Handlers.Add("getshoplist", GetShopList);
			i_Handlers.Add("buysomething", BuySomething);
			i_Handlers.Add("getpacklevels", GetPackLevels);
		}

		// (session: optional) -> { items: [ { category, id, name, description, price, rebates: [ { begin, end,
		// sale } ], owned, colors, textures } ], inventory (logged in): { powerups: { name: count }, privileges:
		// [ name ], seasonpass: "yyyy-MM-dd" or "", editor: [ "color/RRGGBB" or "material/name" bought ] } }.
		object GetShopList(Params p)
		{
			Account vAccount = m_State.ValidSessionAccount(p.Str("session_id"), p.Str("device_id"));
			ShopInventory vInventory = vAccount != null ? m_State.InventoryOf(vAccount) : new ShopInventory();
			List<object> vItems = new List<object>();
			foreach (ShopArticle vArticle in m_State.Shop)
			{
				List<object> vRebates = new List<object>();
				foreach (ShopRebate vRebate in vArticle.Rebates)
					vRebates.Add(new Dictionary<string, object> { { "begin", vRebate.Begin }, { "end", vRebate.End }, { "sale", vRebate.Sale } });
				Dictionary<string, object> vItem = new Dictionary<string, object>
				{
					{ "category", vArticle.Category },
					{ "id", vArticle.Id },
					{ "name", vArticle.Name },
					{ "description", vArticle.Description },
					{ "price", vArticle.Price },
					{ "rebates", vRebates },
					{ "owned", vInventory.Owned.Contains(vArticle.Category + "/" + vArticle.Id) },
				};
				if (vArticle.Colors != null)
				{
					vItem["colors"] = vArticle.Colors;
					vItem["textures"] = vArticle.Textures;
				}
				vItems.Add(vItem);
			}
			Dictionary<string, object> vReply = new Dictionary<string, object> { { "items", vItems } };
			if (vAccount != null)
			{
				vReply["inventory"] = new Dictionary<string, object>
				{
					{ "powerups", vInventory.PowerUps },
					{ "privileges", new List<string>(vInventory.Privileges) },
					{ "seasonpass", vInventory.SeasonPassEnd.HasValue ? vInventory.SeasonPassEnd.Value.ToString(GameState.DateFormat, CultureInfo.InvariantCulture) : string.Empty },
					{ "editor", new List<string>(m_State.EditorItemsOf(vAccount)) },
				};
			}
			return vReply;
		}

		// category, subtype, subid, colorid, price, receipt, key, validation = HMAC("category-subtype-subid-price-pad")
		// (session) -> { coins, category, id }. The article is subid, or subtype when subid is empty. The price
		// must be the price now (ShopChanged otherwise), paid from the coins (NotEnoughCoins). "privileges"
		// sells only "adsfreeandroid", at 0, which gives AdsFreeCoins once.
		object BuySomething(Params p)
		{
			Account vAccount = SessionAccount(p);
			string vCategory = p.Str("category");
			string vId = p.Str("subid").Length > 0 ? p.Str("subid") : p.Str("subtype");
			CheckValidation(p, vCategory + "-" + p.Str("subtype") + "-" + p.Str("subid") + "-" + p.Str("price") + "-");
			ShopInventory vInventory = m_State.InventoryOf(vAccount);
			if (vCategory == "privileges")
			{
				if (vId != "adsfreeandroid" || p.Number("price") != 0)
					throw new ServerError(ErrorIds.BadRequest, "This privilege is not sold here.");
				if (vInventory.Privileges.Add(vId))
					vAccount.Coins += m_State.AdsFreeCoins;
			}
			else
			{
				ShopArticle vArticle = m_State.FindArticle(vCategory, vId);
				if (vArticle == null || (int)p.Number("price") != GameState.PriceNow(vArticle, vInventory))
					throw new ServerError(ErrorIds.ShopChanged, "The shop has changed. Please look at it again.");
				string vKey = vCategory + "/" + vId;
				if (vInventory.Owned.Contains(vKey))
					throw new ServerError(ErrorIds.AlreadyOwned, "You already own this pack.");
				int vPrice = GameState.PriceNow(vArticle, vInventory);
				if (vAccount.Coins < vPrice)
					throw new ServerError(ErrorIds.NotEnoughCoins, "You do not have enough coins.");
				vAccount.Coins -= vPrice;
				if (vCategory == "powerups")
				{
					int vCount;
					vInventory.PowerUps.TryGetValue(vId, out vCount);
					vInventory.PowerUps[vId] = vCount + 1;
				}
				else
				{
					vInventory.Owned.Add(vKey);
				}
			}
			vAccount.Purchases++;
			return new Dictionary<string, object> { { "coins", vAccount.Coins }, { "category", vCategory }, { "id", vId } };
		}

		// pack_id (session) -> { pack_id, levels: [ { level_id, name, difficulty } ] } of a pack the player owns.
		object GetPackLevels(Params p)
		{
			Account vAccount = SessionAccount(p);
			string vId = p.Str("pack_id");
			ShopArticle vPack = m_State.FindArticle("levelpacks", vId);
			if (vPack == null || !m_State.InventoryOf(vAccount).Owned.Contains("levelpacks/" + vId))
				throw new ServerError(ErrorIds.PackNotOwned, "You do not own this level pack.");
			List<object> vLevels = new List<object>();
			for (int i = 0; i < vPack.Levels.Length; i++)
				vLevels.Add(new Dictionary<string, object> { { "level_id", vPack.Levels[i] }, { "name", vPack.Name + " " + (i + 1) }, { "difficulty", i } });
			return new Dictionary<string, object> { { "pack_id", vId }, { "levels", vLevels } };
		}
	}
}
