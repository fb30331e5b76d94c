// Stands in for the game server: the roles, modes, timings, shop prices, promotions and achievements it reads from the client's own XML data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace StandInServer
{
	public class RoleInfo
	{
		public int Id;
		public string Name;
		public int Faction;
		public int Attack;
		public string Behavior;
	}

	public class ModeInfo
	{
		public int Id;
		public string Name;
		public int MinimumPlayers;
		public int MaximumPlayers;
		public bool IsRanked;
		public bool IsCustom;
		public string RoleListId;
		public string CatalogId;
		public string TimingProfileId;
		public int TrialCount;
	}

	public class ShopProduct
	{
		public string ProductId;
		public int ItemType;
		public int ItemId;
		public int Price;
		public bool PaysWithMerit;
		public bool RealMoney;
		public bool Consumable;
		public int CurrencyValue;
	}

	public class Rules
	{
		public readonly Dictionary<int, RoleInfo> Roles = new Dictionary<int, RoleInfo>();
		public readonly Dictionary<string, List<int>> RoleLists = new Dictionary<string, List<int>>();
		public readonly Dictionary<string, List<int>> Catalogs = new Dictionary<string, List<int>>();
		public readonly SortedDictionary<int, ModeInfo> Modes = new SortedDictionary<int, ModeInfo>();
		public readonly Dictionary<string, Dictionary<string, int>> TimingProfiles = new Dictionary<string, Dictionary<string, int>>();
		public readonly Dictionary<string, int> WinningGroups = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, ShopProduct> Products = new Dictionary<string, ShopProduct>();
		public readonly Dictionary<int, List<int>> FreeItems = new Dictionary<int, List<int>>();
		/// <summary>Shop.xml's refer-a-friend items, (item type, id), with the referrals each needs.</summary>
		public readonly Dictionary<Tuple<int, int>, int> ReferralsNeeded = new Dictionary<Tuple<int, int>, int>();
		/// <summary>Promotions.xml's ids, each with the store product of Shop.xml's promotion list at the same place ("" if none).</summary>
		public readonly Dictionary<int, string> Promotions = new Dictionary<int, string>();
		/// <summary>The achievement a first win earns (Achievements.xml's AchievementFirstWin); -1 if none.</summary>
		public int FirstWinAchievement = -1;

		// Shop.xml section -> the item type number ProductItem uses.
		static readonly Dictionary<string, int> sectionTypes_ = new Dictionary<string, int>
		{
			{ "ShopCharacters", 1 }, { "ShopHouses", 2 }, { "ShopBackgrounds", 3 }, { "ShopPets", 4 },
			{ "ShopPacks", 5 }, { "ShopLobbyIcons", 8 }, { "ShopDeathAnimations", 9 }, { "ShopScrolls", 16 },
			{ "ShopAccountItems", 23 }, { "ShopCurrencyItems", 24 }, { "ShopTaunts", 25 }, { "ShopPotions", 26 },
		};

		public static Rules Load(string xmlDirectory)
		{
			Rules rules = new Rules();
			rules.LoadGameRules(XDocument.Load(Path.Combine(xmlDirectory, "GameRules.xml")).Root);
			string shop = Path.Combine(xmlDirectory, "Shop.xml");
			if (File.Exists(shop)) rules.LoadShop(XDocument.Load(shop).Root);
			string promotions = Path.Combine(xmlDirectory, "Promotions.xml");
			if (File.Exists(promotions))
			{
				List<string> products = File.Exists(shop) ? XDocument.Load(shop).Root.Elements("Promotions").Elements("Promotion").Select(e => e.Value.Trim()).ToList() : new List<string>();
				int i = 0;
				foreach (XElement e in XDocument.Load(promotions).Root.Elements("Promotion")) rules.Promotions[Int(e.Element("id"), -1)] = i < products.Count ? products[i++] : "";
			}
			string achievements = Path.Combine(xmlDirectory, "Achievements.xml");
			if (File.Exists(achievements))
			{
				XElement firstWin = XDocument.Load(achievements).Root.Elements("Achievement").FirstOrDefault(e => ((string)e.Element("icon") ?? "").Trim() == "AchievementFirstWin");
				if (firstWin != null) rules.FirstWinAchievement = Int(firstWin.Element("id"), -1);
			}
			return rules;
		}

		static int Int(XElement e, int fallback = 0)
		{
			int value;
			return e != null && int.TryParse(e.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		static int IntAttr(XElement e, string name, int fallback = 0)
		{
			int value;
			XAttribute a = e == null ? null : e.Attribute(name);
			return a != null && int.TryParse(a.Value, out value) ? value : fallback;
		}

		static string Attr(XElement e, string name)
		{
			XAttribute a = e == null ? null : e.Attribute(name);
			return a == null ? null : a.Value;
		}

		void LoadGameRules(XElement root)
		{
			foreach (XElement r in root.Elements("Roles").Elements("Role"))
			{
				XElement behavior = r.Elements("TargetBehavior").FirstOrDefault();
				RoleInfo role = new RoleInfo
				{
					Id = IntAttr(r, "id"),
					Name = (string)r.Element("Name") ?? "",
					Faction = Int(r.Element("Faction")),
					Attack = Int(r.Element("Attack")),
					Behavior = behavior == null ? "" : behavior.Value.Trim(),
				};
				Roles[role.Id] = role;
			}
			foreach (XElement list in root.Elements("RoleLists").Elements("RoleList"))
			{
				RoleLists[Attr(list, "id") ?? ""] = list.Elements("Role").Select(e => IntAttr(e, "id")).ToList();
			}
			foreach (XElement catalog in root.Elements("Catalogs").Elements("Catalog"))
			{
				Catalogs[Attr(catalog, "id") ?? ""] = catalog.Descendants("Role").Select(e => IntAttr(e, "id")).Distinct().ToList();
			}
			foreach (XElement profile in root.Elements("TimingProfiles").Elements("TimingProfile"))
			{
				Dictionary<string, int> timings = new Dictionary<string, int>();
				foreach (XElement t in profile.Elements("Timing")) timings[Attr(t, "id") ?? ""] = IntAttr(t, "value");
				TimingProfiles[Attr(profile, "id") ?? ""] = timings;
			}
			foreach (XElement m in root.Elements("Modes").Elements("Mode"))
			{
				ModeInfo mode = new ModeInfo
				{
					Id = IntAttr(m, "id"),
					Name = (string)m.Element("Name") ?? "",
					MinimumPlayers = Math.Max(1, Int(m.Element("MinimumPlayers"), 7)),
					MaximumPlayers = Math.Min(15, Int(m.Element("MaximumPlayers"), 15)),
					IsRanked = m.Descendants("Flag").Any(f => f.Value.Trim() == "RankedPlay"),
					IsCustom = ((string)m.Element("LobbyType") ?? "").Trim() == "Custom",
					RoleListId = Attr(m.Element("RoleList"), "id"),
					CatalogId = Attr(m.Element("Catalog"), "id"),
					TimingProfileId = Attr(m.Element("TimingProfile"), "id") ?? "default",
					TrialCount = Int(m.Element("TrialCount"), 3),
				};
				Modes[mode.Id] = mode;
			}
			foreach (XElement g in root.Elements("WinningGroups").Elements("WinningGroup"))
			{
				WinningGroups[((string)g.Element("Name") ?? "").Trim()] = IntAttr(g, "id");
			}
		}

		void LoadShop(XElement root)
		{
			foreach (XElement section in root.Elements())
			{
				int itemType;
				if (!sectionTypes_.TryGetValue(section.Name.LocalName, out itemType)) continue;
				foreach (XElement item in section.Elements())
				{
					int id = Int(item.Element("id"));
					int free = Int(item.Element("FreeCurrency"));
					int paid = Int(item.Element("PaidCurrency"));
					string usd = ((string)item.Element("USDProductId") ?? "").Trim();
					bool consumable = ((string)item.Element("Consumable") ?? "").Trim() == "true";
					int currencyValue = Int(item.Element("PaidCurrencyValue"));
					string freeId = ((string)item.Element("FreeProductId") ?? "").Trim();
					string paidId = ((string)item.Element("PaidProductId") ?? "").Trim();
					bool referAFriend = ((string)item.Element("IsReferAFriend") ?? "").Trim() == "true";
					if (free == 0 && paid == 0 && usd.Length == 0 && !consumable && !referAFriend)
					{
						if (!FreeItems.ContainsKey(itemType)) FreeItems[itemType] = new List<int>();
						FreeItems[itemType].Add(id);
					}
					if (referAFriend) ReferralsNeeded[Tuple.Create(itemType, id)] = Int(item.Element("ReferralsNeeded"));
					if (freeId.Length > 0) Add(new ShopProduct { ProductId = freeId, ItemType = itemType, ItemId = id, Price = free, PaysWithMerit = true, Consumable = consumable, CurrencyValue = currencyValue });
					if (paidId.Length > 0) Add(new ShopProduct { ProductId = paidId, ItemType = itemType, ItemId = id, Price = paid, Consumable = consumable, CurrencyValue = currencyValue });
					if (usd.Length > 0) Add(new ShopProduct { ProductId = usd, ItemType = itemType, ItemId = id, RealMoney = true, Consumable = consumable, CurrencyValue = currencyValue });
				}
			}
		}

		void Add(ShopProduct product)
		{
			if (!Products.ContainsKey(product.ProductId)) Products[product.ProductId] = product;
		}

		public RoleInfo Role(int id)
		{
			RoleInfo role;
			return Roles.TryGetValue(id, out role) ? role : new RoleInfo { Id = id, Name = "Role " + id, Faction = 1 };
		}

		public int Timing(ModeInfo mode, string id, int fallback)
		{
			Dictionary<string, int> profile;
			int value;
			if (TimingProfiles.TryGetValue(mode.TimingProfileId ?? "default", out profile) && profile.TryGetValue(id, out value)) return value;
			return fallback;
		}

		/// <summary>
		/// The side a role plays for: its faction's winning group for Town, Mafia, Coven and Vampires, its
		/// own winning group for a neutral that attacks, 0 for a neutral that doesn't (it blocks no win).
		/// </summary>
		public int Team(RoleInfo role)
		{
			if (role.Faction >= 1 && role.Faction <= 4) return role.Faction;
			int group;
			if (role.Attack > 0 && WinningGroups.TryGetValue(role.Name, out group)) return group;
			return 0;
		}

		/// <summary>Roles for the seats: the mode's list (or the custom one), padded from the catalog or the classic list.</summary>
		public List<int> RolesFor(ModeInfo mode, List<int> customRoles, int seats)
		{
			List<int> source = new List<int>();
			if (customRoles != null) source.AddRange(customRoles);
			List<int> list;
			if (mode.RoleListId != null && RoleLists.TryGetValue(mode.RoleListId, out list)) source.AddRange(list);
			if (RoleLists.TryGetValue("classic", out list)) source.AddRange(list);
			if (source.Count == 0) source.AddRange(Roles.Keys);
			List<int> roles = new List<int>();
			for (int i = 0; roles.Count < seats; i++) roles.Add(source[i % source.Count]);
			return roles;
		}
	}
}
