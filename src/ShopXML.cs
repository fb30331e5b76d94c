/*
 * Describes the shop XML layout as classes for XmlSerializer and reads a whole document into them.
 * Load runs the serializer over the XmlDocument through an XmlNodeReader and returns the root Shop
 * object. Shop holds the category list, one wrapper per item kind and the promotion ids. Each
 * wrapper holds an array of its item class, and every item class extends ShopItem with the fields
 * its kind adds. ShopService reads this tree in its Load and copies it into its own types.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// XML reader used to populate shop datatypes
/// </summary>
public class ShopXML : MonoBehaviour
{
	/// <summary>
	/// Deserialize throws InvalidOperationException when the document does not fit the Shop layout;
	/// the reader is disposed when the method returns.
	/// </summary>
	public static Shop Load(XmlDocument doc){
		var serializer = new XmlSerializer(typeof(Shop));
        using (var reader = new XmlNodeReader(doc)) {
            return serializer.Deserialize(reader) as Shop;
        }
	}


	[XmlRoot("Shop")]
	public class Shop
	{
		/// <summary>
		/// A Categories element that wraps repeated Category children.
		/// </summary>
		[XmlArray("Categories")]
		[XmlArrayItem("Category")]
		public List<ShopCategory> categories { get; set; }

		/// <summary>
		/// Each section is a single child element, and its property stays null when the element is
		/// absent.
		/// </summary>
		[XmlElement("ShopHouses")]
		public ShopHouses  shopHouses { get; set; }
		
		[XmlElement("ShopCharacters")]
		public ShopCharacters  shopCharacters { get; set; }

		[XmlElement("ShopBackgrounds")]
		public ShopBackgrounds  shopBackgrounds { get; set; }

		[XmlElement("ShopPacks")]
		public ShopPacks  shopPacks { get; set; }

		[XmlElement("ShopPets")]
		public ShopPets  shopPets { get; set; }

		[XmlElement("ShopLobbyIcons")]
		public ShopLobbyIcons shopLobbyIcons  { get; set; }

		[XmlElement("ShopDeathAnimations")]
		public ShopDeathAnimations  shopDeathAnimations { get; set; }

		[XmlElement("ShopScrolls")]
		public ShopScrolls  shopScrolls { get; set; }

		[XmlElement("ShopAccountItems")]
		public ShopAccountItems  shopAccountItems { get; set; }

		[XmlElement("ShopTaunts")]
        public ShopTaunts  shopTaunts { get; set; }
        
		[XmlElement("ShopPotions")]
        public ShopPotions shopPotions { get; set; }

		[XmlElement("ShopCurrencyItems")]
        public ShopCurrencyItems  shopCurrencyItems { get; set; }
        
		/// <summary>
		/// Read from a Promotions element that wraps Promotion strings; ShopService registers each
		/// one with the store.
		/// </summary>
		[XmlArray("Promotions")]
		[XmlArrayItem("Promotion")]
		public string[] PromotionIds;
	}

	public class ShopCategory
	{
		/// <summary>
		/// Numeric value that ShopService casts to Shop.CategoryType.
		/// </summary>
		[XmlAttribute("type")]
		public int   Type;
		
		[XmlAttribute("hideOnIOS")]
		public bool HideOnIOS;
		
		[XmlElement("Name")]
		public string Name;
		
		[XmlElement("MaxQuantity")]
		public int    MaxQuantity;

		/// <summary>
		/// Zero when the attribute is absent; ShopService then uses 5 columns, and likewise 2 rows
		/// for rows.
		/// </summary>
		[XmlAttribute("columns")]
        public int    Columns;
		
		[XmlAttribute("rows")]
        public int    Rows;

		/// <summary>
		/// Null until a value is set, and an unset value reads as false.
		/// </summary>
		private bool? manualSort_ = null;
		[XmlElement("ManualSort")]
        public bool  ManualSort
  		{
  			get {
  				if(manualSort_ == null){
  					manualSort_ = false;
  				}
  			 	return manualSort_.GetValueOrDefault();
  			}
  			set {
  				manualSort_ = value;
  			}    
        }

        /// <summary>
        /// Stays at 1 when the XML supplies no scale.
        /// </summary>
        public float ItemScale = 1f;
        [XmlElement("ItemScale")]
        private float itemScale_ { get { return ItemScale; } set { ItemScale = value; } }

        [XmlElement("FitBehavior")]
        public int FitBehavior { get; set; }
        
        [XmlElement("PreviewFitBehavior")]
        public int PreviewFitBehavior { get; set; }
    }

    /// <summary>
    /// Fields shared by every item kind; ShopService copies them into CommonItemData.
    /// </summary>
    public class ShopItem
    {
        [XmlElement("Name")]
		public string Name { get; set; }
		
		[XmlElement("id")]
		public int id { get; set; }
		
		[XmlElement("ManualSortId")]
		public int ManualSortId { get; set; }
		
		[XmlElement("FreeCurrency")]
		public int FreeCurrency { get; set; }
		
		[XmlElement("PaidCurrency")]
		public int PaidCurrency { get; set; }
		
		/// <summary>
		/// These ids decide routing in ShopService: a free or paid id sends the purchase to the
		/// server, and a USD id alone sends it to the platform store.
		/// </summary>
		[XmlElement("PaidProductId")]
		public string PaidProductId { get; set; } 
		
		[XmlElement("FreeProductId")]
		public string FreeProductId { get; set; } 
		
		[XmlElement("USD")]
		public float USD { get; set; } 
		
		[XmlElement("USDProductId")]
		public string USDProductId { get; set; }
	
		// Legacy, NEVER READ!
		[XmlElement("OnSale")]
		public bool OnSale { get; set; }

		[XmlElement("IsReferAFriend")]
		public bool IsReferAFriend { get; set; }

		[XmlElement("ReferralsNeeded")]
		public int ReferralsNeeded { get; set; }

		[XmlElement("IsPack")]
		public bool IsPack { get; set; }

		[XmlElement("PackId")]
		public int PackId { get; set; }

		/// <summary>
		/// Passed to the store only when the item's USD id is registered.
		/// </summary>
		[XmlElement("Consumable")]
		public bool Consumable = false;

		[XmlElement("PromotionalItemType")]
		public int PromotionalItemType { get; set; }
		
		// New image based shop items support
		[XmlElement(ElementName = "XmlAssetList")]
		public XmlAsset.AssetList XmlAssetList { get; set; }

		/// <summary>
		/// An unset value reads as true, so items apply the XML size and position unless the
		/// element says false.
		/// </summary>
		private bool? applyXmlSizeAndPositioning_ = null;

		[XmlElement(ElementName = "ApplyXmlSizeAndPositioning")]
		public bool ApplyXmlSizeAndPositioning {
			get {
				if(applyXmlSizeAndPositioning_ == null){
					applyXmlSizeAndPositioning_ = true;
				}
				return applyXmlSizeAndPositioning_.GetValueOrDefault();
			}
			set {
				applyXmlSizeAndPositioning_ = value;
			}
		}

		/// <summary>
		/// An unset value reads as false.
		/// </summary>
		private bool? isHorizontalLayout_ = null;

		[XmlElement(ElementName = "IsHorizontalLayout")]
		public bool IsHorizontalLayout {
			get {
				if(isHorizontalLayout_ == null){
					isHorizontalLayout_ = false;
				}
				return isHorizontalLayout_.GetValueOrDefault();
			}
			set {
				isHorizontalLayout_ = value;
			}
		}
	}

	[XmlRoot(ElementName = "Assets")]
	public class XmlAssetList : XmlAsset.AssetList
	{
	}

	public class ShopHouses
	{
		/// <summary>
		/// XmlElement on an array makes each House a direct child of ShopHouses, with no extra
		/// wrapper element.
		/// </summary>
		[XmlElement("House")]
		public House[] Houses { get; set; }
	}

	/// <summary>
	/// Same shape as House; ShopService stores DayFile then NightFile in Images.
	/// </summary>
	public class Background : ShopItem
	{
		[XmlElement("DayFile")]
		public string DayFile { get; set; }

		[XmlElement("NightFile")]
		public string NightFile { get; set; }
	}

	public class ShopCharacters
	{
		[XmlElement("Character")]
		public Character[] Characters { get; set; }
	}
	public class Character : ShopItem
	{
		[XmlElement("File")]
		public string File { get; set; }
	}

	public class ShopBackgrounds
	{
		[XmlElement("Background")]
		public Background[] Backgrounds { get; set; }
	}

	public class House : ShopItem
	{
		[XmlElement("DayFile")]
		public string DayFile { get; set; }

		[XmlElement("NightFile")]
		public string NightFile { get; set; }
	}

	public class ShopPacks
	{
		[XmlElement("Pack")]
		public Pack[] Packs { get; set; }
	}
	public class Pack : ShopItem
	{

	}

	public class ShopPets
	{
		[XmlElement("Pet")]
		public Pet[] Pets { get; set; }
	}
	public class Pet : ShopItem
	{
		[XmlElement("File")]
		public string File { get; set; }
	}

	public class ShopLobbyIcons
	{
		[XmlElement("LobbyIcon")]
		public LobbyIcon[] LobbyIcons { get; set; }
	}

	public class LobbyIcon : ShopItem
	{
        [XmlElement("File")]
        public string File { get; set; }
	}

	public class ShopDeathAnimations
	{
		[XmlElement("DeathAnimation")]
		public DeathAnimation[] DeathAnimations { get; set; }
	}

	/// <summary>
	/// DeathAnimationName becomes the animation played from File in both the preview and the full
	/// view.
	/// </summary>
	public class DeathAnimation : ShopItem
	{
		[XmlElement("File")]
		public string File { get; set; }

		[XmlElement("DeathAnimationName")]
		public string DeathAnimationName { get; set; }
	}

	public class ShopScrolls {
		[XmlElement("Scroll")]
		public Scroll[] Scrolls { get; set; }
	}

	public class Scroll : ShopItem
	{
		[XmlElement("File")]
		public string File { get; set; }
		
		[XmlElement("Description")]
		public string Description { get; set; }

		[XmlElement("PermissionLevel")]
		public int PermissionLevel { get; set;}
	}

	public class ShopAccountItems
	{
	    [XmlElement("AccountItem")]
	    public AccountItem[] AccountItems { get; set; }
	}

	public class AccountItem : ShopItem
	{

	}

	public class ShopTaunts
	{
	    [XmlElement("Taunt")]
	    public Taunt[] Taunts { get; set; }
	}
	public class Taunt : ShopItem
	{
        [XmlElement("File")]
		public string File { get; set; }

	    [XmlElement("TargetAllowed")]
	    public bool TargetAllowed { get; set; }
	}

	public class ShopPotions
	{
		/// <summary>
		/// The element name is ShopPotion, not Potion.
		/// </summary>
		[XmlElement("ShopPotion")]
		public Potion[] Potions { get; set; }
	}
	public class Potion : ShopItem
	{
		[XmlElement("File")]
		public string File { get; set; }
	}

	public class ShopCurrencyItems
	{
		/// <summary>
		/// The element name is ShopCurrencyItem, not CurrencyItem.
		/// </summary>
		[XmlElement("ShopCurrencyItem")]
        public CurrencyItem[] CurrencyItems {get; set;}
	}
	public class CurrencyItem : ShopItem
	{
		/// <summary>
		/// Copied to the item only by the currency loader.
		/// </summary>
		[XmlElement("PaidCurrencyValue")]
		public int PaidCurrencyValue { get; set; }
	}
}
