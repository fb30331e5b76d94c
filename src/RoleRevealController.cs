/*
 * Drives the role reveal screen. It shows the chosen role's name, localized description and icon,
 * and fills a list with one lot entry per role. It shows up to one scroll slot per ScrollImage
 * element, each with the player's lots and the total lots for the scroll's role, and it picks a
 * random localized tip. Wheel actions are passed on to WaterWheelController. SetRoleLotInfo has to
 * run before AddScroll, because AddScroll looks up lots in the dictionary that SetRoleLotInfo
 * stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UE = UnityEngine;

public class RoleRevealController : UIController
{
	public WaterWheelController WaterWheelController;
	public TextMeshProUGUI RoleName;
	public TextMeshProUGUI RoleDescription;
    public TextMeshProUGUI TipLabel;
    public TimedBehavior Timer;
    public UE.U2D.SpriteAtlas RoleIconAtlas;

    public Drawer RoleInfoListPanel;


    public RectTransform RoleLotEntryContainer;
    public RoleLotEntryController RoleLotEntryPrefab;

    public Image[] RoleImages;

    public ImageLoader[] ScrollImage;
    public TextMeshProUGUI[] ScrollNameLabel;
    public TextMeshProUGUI[] ScrollYourLotsLabel;
    public TextMeshProUGUI[] ScrollTotalLotsLabel;
    public GameObject[] ScrollContainers;
    public GameObject[] SimpleViewComponents;
    public GameObject[] DetailViewComponents;

    /// <summary>
    /// Index of the next free scroll slot, which is also the count of scrolls shown; scrolls past
    /// ScrollImage.Length are ignored.
    /// </summary>
    private int scrollCount = 0;
    private List<CustomizationScrollData> scrolls = new List<CustomizationScrollData>();

    private Dictionary<Role, RoleLotInfo> roleLotInfo_;

    public void SetRole(Role role)
	{
		RoleName.SetText(role.Name);
		RoleDescription.SetText(l10n("GUI_ROLE_SELECTED_DESC_" + role.Id));
		WaterWheelController.SetSelectedRole(role);
	}

	public void SetRoleLotInfo(Dictionary<Role, RoleLotInfo> roleLotInfo)
	{
        roleLotInfo_ = roleLotInfo;

		WaterWheelController.SetRoleLotInfo(roleLotInfo);

        // Each call instantiates one entry per dictionary pair under RoleLotEntryContainer and
        // does not remove entries from earlier calls.
        foreach (var item in roleLotInfo)
        {
            var entryController = Instantiate(RoleLotEntryPrefab);
            // Passing false to SetParent keeps the prefab's local layout instead of preserving its
            // world position.
            entryController.GetComponent<RectTransform>().SetParent(RoleLotEntryContainer, false);
            entryController.SetData(item.Key, item.Value);
        }
	}

	public void SetSelectedRole(Role role)
	{
		RoleName.SetText(role.Name);
		RoleName.color = role.Color;
		RoleDescription.SetText(l10n("GUI_ROLE_SELECTED_DESC_" + role.Id));

        // The sprite named by the role's "main" icon key is put on every image in RoleImages.
        var sprite = RoleIconAtlas.GetSprite(role.Icons["main"]);
        foreach (var image in RoleImages)
        {
            image.sprite = sprite;
        }

        WaterWheelController.SetSelectedRole(role);
    }

    public void AddScroll(CustomizationScrollData scrollData)
	{
        // One index addresses all the scroll arrays, so they must be at least as long as
        // ScrollImage; with three images, for example, a fourth AddScroll call does nothing.
        if (scrollCount < ScrollImage.Length)
        {
            scrolls.Add(scrollData);
            ScrollContainers[scrollCount].SetActive(true);
            ScrollNameLabel[scrollCount].SetText(scrollData.Name);
            ScrollImage[scrollCount].gameObject.SetActive(true);
            ScrollImage[scrollCount].Load(scrollData.TileFile);

            // Finds the role whose Id equals the scroll's Role; if no role matches, the two lot
            // labels keep their previous text.
            foreach (var role in roleLotInfo_)
            {
                if (role.Key.Id == scrollData.Role)
                {
                    ScrollYourLotsLabel[scrollCount].SetText(role.Value.Lots.ToString());
                    ScrollTotalLotsLabel[scrollCount].SetText(role.Value.TotalLots.ToString());
                    break;
                }
            }
            scrollCount++;
        }
	}

	public void SetConsumedScroll(CustomizationScrollData scrollData)
	{
		WaterWheelController.SetScrollConsumed(scrollData);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		TipLabel.SetText(GetRandomTip());
	}

	public void SpinRoleWheel()
	{
		WaterWheelController.Spin();
	}

	public void Hide()
	{
		WaterWheelController.Hide();
	}

    public void HandleOnDetailViewToggle(bool isOn)
    {
        foreach(var component in SimpleViewComponents)
        {
            component.SetActive(!isOn);
        }

        foreach (var component in DetailViewComponents)
        {
            component.SetActive(isOn);
        }
    }

    public void HandleMoreInfoToggle()
    {
        RoleInfoListPanel.Toggle();
    }

    private string GetRandomTip()
    {
        var tipCount = 0;
        var i = 0;
        // Counts tips by probing GUI_TIP0, GUI_TIP1 and so on up to the first missing key, so a
        // gap ends the count: with keys 0, 1 and 3 present, tipCount is 2.
        while (true)
        {
            var key = string.Format("GUI_TIP{0}", i);
            if (GlobalServiceLocator.LocalizationService.StringExists(key))
            {
                tipCount++;
            }
            else
            {
                break;
            }
            i++;
        }

        // Reseeds Unity's global random state from the current second (0-59), which also affects
        // any other code that uses UE.Random.
        UE.Random.InitState(System.DateTime.Now.Second);
        // The int overload of Range excludes its max, so a tipCount of 2 yields 0 or 1; with no
        // tips it yields 0 and the empty string is returned.
        var randomTip = UE.Random.Range(0, tipCount);
        var newTip = tipCount > 0 ? l10n(string.Format("GUI_TIP{0}", randomTip)) : string.Empty;

        return newTip;
    }
}
