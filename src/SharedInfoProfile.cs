/*
 * Serializable asset holding shared settings for the game server connection, asset loading,
 * network logging, the shop, bug reporting and purchase redemption; other systems read its public
 * fields after it is created from the asset menu.
 */
using UnityEngine;
using BMG;
using System;

/// <summary>
/// Holds the common data that many systems need access to, such as our version, routes, etc.
/// </summary>
[CreateAssetMenu]
public class SharedInfoProfile : ScriptableObject
{
	//Fields
	[Header("Game Server")]
	public bool RuntimeConfigurable;
	public string Host;
	/// <summary>
	/// Field initializers only seed a newly created asset; values saved in an existing asset
	/// replace them when it loads.
	/// </summary>
	public int TCPPort = 3600;
	public int WebsocketPort = 3700;

	[Header("AssetsService")]
	public bool AssetDebugEnabled;
	public string AssetURL;
	public bool SecureXMLEnabled;
	public bool AssetCacheEnabled = true;

	[Header("NetworkService")]
	public bool NetworkDebugMessages;
	public int NetworkLogLevel;

	[Header("ShopService")]
	public bool ShopDebugEnabled;

	[Header("Bug Reporting")]
	public bool AutoBugReportingEnabled;

	[Header("IAP")]
	public string Environment;

	public string AppleStoreRedeemURL = "https://games.example/TownOfSalem/scripts/mobileIAP/iap/apple_iap_v2.php";
	public string GooglePlayStoreRedeemURL = "https://games.example/TownOfSalem/scripts/mobileIAP/iap/google_iap_v2.php";

	[Header("Facebook")]
	public string FacebookAppURL = "https://www.facebook.com/pages/Example-Page/100000000000000";
}
