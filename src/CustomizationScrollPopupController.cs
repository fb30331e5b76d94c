/*
 * Lets the player choose which scrolls to equip, with up to three slots. OnEnable copies the
 * user's scroll selections into equippedScrolls_, where NULL_ID marks an empty slot, and fills two
 * toggle grids: one for equipped scrolls and one for owned scrolls, with the equipped ones hidden.
 * Choosing a tile in either grid turns off the other grid's toggles and sets selectedId_, the
 * instruction text and the action button. The button then equips into the first empty slot or
 * unequips, writing the change to both equippedScrolls_ and the user's selections. A scroll can be
 * equipped only into an empty slot, and only if no equipped scroll shares its Role.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomizationScrollPopupController : UIController
{
    /// <summary>
    /// Marks an empty equip slot; a real scroll id must be 0 or more to be equipped.
    /// </summary>
    const int NULL_ID = -2;
    const int MAX_EQUIP_SCROLL_COUNT = 3;

    #region Group
    [Header("Group")]
    public AutoExpandGridLayoutGroup inventoryItemLayoutGroup = null;
    public AutoExpandGridLayoutGroup equippedItemLayoutGroup = null;
    public ToggleGroup inventoryToggleGroup = null;
    public ToggleGroup equippedToggleGroup = null;
    List<CustomizationSelectionListItem> ownedItems = new List<CustomizationSelectionListItem>();
    List<CustomizationSelectionListItem> equippedItems = new List<CustomizationSelectionListItem>();

    #endregion

    #region Grid Renderer
    [Header("Grid")]
    public CustomizationSelectionListItem gridRendererPrefab;
    public Scrollbar inventoryScrollbar;
    #endregion

    #region UI
    [Header("UI")]
    public Button actionButton;
    public TextMeshProUGUI buttonText;
    public TextMeshProUGUI instructionText;
    public GameObject noScrollsNoticePanel;
    #endregion

    #region Pop In
    [Header("Pop In")]
    public GameObject DialogPanel;
    #endregion

    #region Data
    UserInventory inventory_;
    UserSelections selections_;
    /// <summary>
    /// Maps owned scroll id to count; only entries with a count above zero get an inventory tile.
    /// </summary>
    Dictionary<int, int> inventoryItems_;
    /// <summary>
    /// Working copy of the user's selected scrolls, kept in slot order, with empty NULL_ID slots
    /// moved to the end after any unequip.
    /// </summary>
    List<int> equippedScrolls_;
    #endregion

    #region Properties
    int selectedId_;
    #endregion

    #region Events
    public System.Action OnScrollSelectionPopupClose = () => { };
    #endregion

    #region Unity
    public IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    void OnEnable()
    {
        // If services are not ready yet, nothing is read and the grids stay empty until the next
        // enable.
        if (!GlobalServiceLocator.IsReady)
            return;

        inventory_ = GlobalServiceLocator.UserService.Inventory;

        selections_ = GlobalServiceLocator.UserService.Selections;
        inventoryItems_ = inventory_[UserItemType.Scroll];
        equippedScrolls_ = new List<int>(selections_.scrolls);
        InvalidateView(isFullRebuild: true);
    }

    void OnDisable()
    {
        StopAllCoroutines();
        ClearInventoryGridItems();
        ClearEquippedGridItems();
    }

    public void ShowPopup()
    {
        gameObject.SetActive(true);
    }

    #endregion

    #region Render
    void OnValidate()
    {
        // Runs only while playing and after OnEnable has loaded the selections; it triggers a full
        // rebuild.
        if (Application.isPlaying && selections_ != null)
        {
            InvalidateView();
        }
    }

    /// <summary>
    /// A partial rebuild redraws only the equipped grid. Either way, the action button is hidden
    /// and the default instruction is restored, so any pending selection must be made again.
    /// </summary>
    void InvalidateView(bool isFullRebuild = true)
    {
        actionButton.gameObject.SetActive(false);
        if (inventoryItems_ != null)
        {
            Debug.Log("owned # items = " + inventoryItems_.Count);
            ShowEquippedScrolls();

            if (isFullRebuild)
            {
                BuildInventoryDisplay();
            }
        }

        instructionText.SetText(l10n("GUI_SCROLL_SELECTION_SELECT_SCROLL"));
    }

    void BuildInventoryDisplay()
    {
        noScrollsNoticePanel.SetActive(false);
        ClearInventoryGridItems();
        var areScrollsAvailable = false;
        foreach (KeyValuePair<int, int> pair in inventoryItems_)
        {
            if (pair.Value > 0)
            {
                var isEquipped = equippedScrolls_.Contains(pair.Key);
                CreateInventoryScrollRenderer(pair.Key, isEquipped);
                // The notice shows when no owned scroll is left unequipped, which includes the
                // case where none is owned.
                areScrollsAvailable = areScrollsAvailable || !isEquipped;
            }
        }

        inventoryScrollbar.value = 1;

        noScrollsNoticePanel.SetActive(!areScrollsAvailable);
    }

    /// <summary>
    /// After equipping, the scroll's inventory tile is hidden; after unequipping, it reappears and
    /// the inventory selection is cleared.
    /// </summary>
    void UpdateInventoryItemDisplay(int id)
    {
        var item = ownedItems.Find((f) => f.data.id == id);
        if (item != null)
        {
            var isEquipped = equippedScrolls_.Contains(id);
            item.gameObject.SetActive(!isEquipped);
            if (!isEquipped && inventoryToggleGroup.AnyTogglesOn())
            {
                inventoryToggleGroup.SetAllTogglesOff();
            }
        }
    }

    void ShowEquippedScrolls()
    {
        ClearEquippedGridItems();
        foreach (int scrollId in equippedScrolls_)
        {
            CreateEquippedScrollRenderer(scrollId);
        }
    }

    #endregion

    #region Grid Renderer
    void CreateInventoryScrollRenderer(int id, bool hideRenderer = false)
    {
        CustomizationSelectionListItem itemRenderer = Instantiate(gridRendererPrefab);
        itemRenderer.gameObject.SetActive(true);
        itemRenderer.transform.SetParent(inventoryItemLayoutGroup.transform, false);

        CustomizationScrollData data = GlobalServiceLocator.CustomizationService.GetScrollData(id);
        itemRenderer.data = data;
        itemRenderer.toggle.group = inventoryToggleGroup;
        // onValueChanged fires when a toggle turns on and when it turns off; the handlers act only
        // when it turns on.
        itemRenderer.toggle.onValueChanged.AddListener(a => OnInventoryToggleSelect(itemRenderer.toggle));
        itemRenderer.gameObject.SetActive(!hideRenderer);
        ownedItems.Add(itemRenderer);
    }

    void CreateEquippedScrollRenderer(int id)
    {
        CustomizationSelectionListItem itemRenderer = Instantiate(gridRendererPrefab);
        itemRenderer.gameObject.SetActive(true);
        itemRenderer.transform.SetParent(equippedItemLayoutGroup.transform, false);
        CustomizationScrollData data = GlobalServiceLocator.CustomizationService.GetScrollData(id);
        itemRenderer.data = data;
        itemRenderer.toggle.group = equippedToggleGroup;
        itemRenderer.toggle.onValueChanged.AddListener(a => OnEquippedToggleSelect(itemRenderer.toggle));
        equippedItems.Add(itemRenderer);
    }
    #endregion

    #region Event Handlers
    void OnInventoryToggleSelect(Toggle toggle)
    {
        if (toggle.isOn)
        {
            PlaySound("Sound/Common/ClickSound");
            var view = ownedItems.Find(f => f.toggle == toggle);
            if (view != null)
            {
                SelectInventoryData(view.data);
            }

            // Clearing the other group keeps a single selection across both grids.
            if (equippedToggleGroup.AnyTogglesOn())
            {
                equippedToggleGroup.SetAllTogglesOff();
            }
        }

    }

    void OnEquippedToggleSelect(Toggle toggle)
    {
        if (toggle.isOn)
        {
            PlaySound("Sound/Common/ClickSound");
            var view = equippedItems.Find(f => f.toggle == toggle);
            if (view != null)
            {
                SelectEquippedData(view.data);
            }

            if (inventoryToggleGroup.AnyTogglesOn())
            {
                inventoryToggleGroup.SetAllTogglesOff();
            }
        }

    }

    void SelectInventoryData(ICustomizationData data)
    {
        selectedId_ = data.id;

        // With no empty slot, the max-equipped message shows. Otherwise CanEquip decides, and a
        // rejection there (same role, or already equipped) shows the too-similar message.
        if (equippedScrolls_.Contains(NULL_ID))
        {
            var scrollData = GlobalServiceLocator.CustomizationService.GetScrollData(selectedId_);
            if (CanEquip(scrollData))
            {
                actionButton.gameObject.SetActive(true);
                instructionText.SetText(l10n("GUI_SCROLL_SELECTION_EQUIP_SCROLL").Replace("%scroll%", data.Name));
                buttonText.SetText(l10n("GUI_SCROLL_SELECTION_EQUIP_LABEL"));
            }
            else
            {
                actionButton.gameObject.SetActive(false);
                instructionText.SetText(l10n("GUI_SCROLL_SELECTION_TOO_SIMILAR_SCROLL").Replace("%scroll%", data.Name));
            }
        }
        else
        {
            actionButton.gameObject.SetActive(false);
            instructionText.SetText(l10n("GUI_SCROLL_SELECTION_MAX_EQUIPPED"));
        }
    }

    void SelectEquippedData(ICustomizationData data)
    {
        selectedId_ = data.id;

        // A tile whose data id is NULL_ID offers no action.
        if (data.id == NULL_ID)
        {
            actionButton.gameObject.SetActive(false);
            instructionText.SetText(l10n("GUI_SCROLL_SELECTION_SELECT_SCROLL"));
        }
        else
        {
            
            actionButton.gameObject.SetActive(true);
            instructionText.SetText(l10n("GUI_SCROLL_SELECTION_UNEQUIP_SCROLL").Replace("%scroll%", data.Name));
            buttonText.SetText(l10n("GUI_SCROLL_SELECTION_UNEQUIP_LABEL"));
        }
    }

    public void OnActionButtonClick()
    {
        PlaySound("Sound/Common/ClickSound");
        // Membership in equippedScrolls_ picks the action, so the same button unequips an equipped
        // selection and equips an inventory one.
        if (equippedScrolls_.Contains(selectedId_))
        {
            UnequipScroll();
        }
        else
        {
           
            EquipScroll();
        }

        // The inventory tile is updated before the partial redraw of the equipped grid.
        UpdateInventoryItemDisplay(selectedId_);
        InvalidateView(isFullRebuild: false);
    }

    void EquipScroll()
    {
        var scroll = GlobalServiceLocator.CustomizationService.GetScrollData(selectedId_);
        if (scroll != null && CanEquip(scroll))
        {
            // Assumes equippedScrolls_ holds at least MAX_EQUIP_SCROLL_COUNT entries. The first
            // empty slot receives the id in both the working list and selections_.scrolls.
            for (int i = 0; i < MAX_EQUIP_SCROLL_COUNT; i++)
            {
                if (equippedScrolls_[i] == NULL_ID)
                {
                    equippedScrolls_[i] = scroll.id;
                    selections_.scrolls[i] = scroll.id;
                    break;
                }
            }
        }
    }

    void UnequipScroll()
    {
        int index = equippedScrolls_.FindIndex((listItem) => listItem == selectedId_);
        if (index > -1)
        {
            // Removing the entry and appending NULL_ID shifts later scrolls forward: unequipping 5
            // from [5, 8, NULL_ID] gives [8, NULL_ID, NULL_ID]. Every slot is then copied back to
            // selections_.scrolls in order.
            equippedScrolls_.RemoveAt(index);
            equippedScrolls_.Add(NULL_ID);

            int i = 0;
            foreach (int id in equippedScrolls_)
            {
                selections_.scrolls[i] = id;
                i++;
            }
        }
    }

    /// <summary>
    /// Returns false for null data, when no slot is empty, for a negative id, for an id that is
    /// already equipped, or when an equipped scroll has the same Role. For example, with equipped
    /// roles 2 and 4 and one empty slot, a role-4 scroll is rejected and a role-3 scroll is
    /// accepted.
    /// </summary>
    bool CanEquip(CustomizationScrollData data)
    {
        var equipEligible = true;
        if (data == null)
        {
            equipEligible = false;
        }
        else
        {
            int toBeEquippedRole = data.Role;
            if (equippedScrolls_.Contains(NULL_ID) && data.id >= 0)
            {
                if (equippedScrolls_.Contains(data.id))
                {
                    equipEligible = false;
                }
                else
                {
                    var scrollService = GlobalServiceLocator.CustomizationService;
                    foreach (int id in equippedScrolls_)
                    {
                        if (id != NULL_ID)
                        {
                            var equippedScrollData = scrollService.GetScrollData(id);
                            int equippedRole = equippedScrollData.Role;

                            if (equippedRole == toBeEquippedRole)
                            {
                                equipEligible = false;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                equipEligible = false;
            }
        }

        return equipEligible;
    }

    public void OnClickClose()
    {
        PlaySound("Sound/Common/ClickSound");
        // The close callback runs before the popup object is destroyed.
        OnScrollSelectionPopupClose();
        Destroy(gameObject);
    }

    #endregion

    #region Helpers
    /// <summary>
    /// Destroys the tile objects and empties the tracking list, so a later rebuild starts from
    /// nothing.
    /// </summary>
    void ClearInventoryGridItems()
    {
        for (int i = 0; i < ownedItems.Count; i++)
        {
            Destroy(ownedItems[i].gameObject);
        }
        ownedItems.Clear();
    }
    void ClearEquippedGridItems()
    {
        for (int i = 0; i < equippedItems.Count; i++)
        {
            Destroy(equippedItems[i].gameObject);
        }
        equippedItems.Clear();
    }
    #endregion

    #region Temporary
    void Update()
    {
    }
    #endregion
}
