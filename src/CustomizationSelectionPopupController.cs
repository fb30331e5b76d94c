/*
 * A paged popup that lists the user's owned customization items of one category and records which
 * one the user picks. ShowPopup sets the category and calls InvalidateView, which starts
 * ShowInventory. That coroutine builds filteredData_ from the inventory, applies the text filter
 * and sort, appends special entries, builds page pips, waits a frame for layout, sizes the grid
 * cells and creates an inactive cell for every item. LoadPage then activates one page's cells,
 * reached through pip toggles or the next and previous buttons. Turning on a cell's toggle writes
 * the id into the user's selections and raises OnSelectCustomizationItem, and changing Sorting or
 * FilterText rebuilds the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Customization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationSelectionPopupController : UIController {

  /// <summary>
  /// Colors for the page arrows: fully transparent when a direction is unavailable, opaque
  /// otherwise.
  /// </summary>
  private Color TRANSPARENT = new Color(1.0f, 1.0f, 1.0f, 0.0f);
  private Color OPAQUE = new Color(1.0f, 1.0f, 1.0f, 1.0f);

  public enum SortOrder {
    Alphabetical = 1,
    Chronological = 2
  }

  /// <summary>
  /// Preferred grid shape. CalculateGridSize may lower Columns to fit the container, and Columns *
  /// Rows gives the items per page (8 with these defaults).
  /// </summary>
  public int Columns = 4;
  public int Rows = 2;
  public float PreferredWidth = 368;
  [Header("Customization")]
  public RectTransform filterPanel;
  public TMP_InputField filterTextInput;
  public ToggleGroup toggleGroup;
  public RectTransform gridContainer;
  public CustomizationSelectionListItem gridRendererPrefab;
  public TMP_Text headerText;
  public GridLayoutGroup grid;
  /// <summary>
  /// Called after each selection with the category and chosen id; it starts as an empty delegate,
  /// so invoking it needs no null check.
  /// </summary>
  public Action<Customization.CustomizationType, int> OnSelectCustomizationItem = delegate { };

  [Header("Paging")]
  public RectTransform PagingContainer;
  public RectTransform PipContainer;
  public ToggleCustomClick PipPrefab;
  public Button PipLeft;
  public Button PipRight;

  private Customization.CustomizationType customizationType_;
  private ICustomizationService customizationService_;
  private IUserService userService_;
  private UserInventory inventory_;
  private UserSelections selections_;

  private float gridWidth;
  private float gridHeight;
  /// <summary>
  /// Holds cells for every filtered item across all pages; LoadPage indexes it by the same
  /// positions as filteredData_.
  /// </summary>
  private List<CustomizationSelectionListItem> gridItems = new List<CustomizationSelectionListItem>();
  private List<ToggleCustomClick> pips_ = new List<ToggleCustomClick>();
  /// <summary>
  /// One-based page number, while pips_ is zero-based, so page n maps to pips_[n - 1].
  /// </summary>
  private int currentPage = 1;
  /// <summary>
  /// Id of the selected item as the popup sees it, set from selections when cells are built and
  /// from clicks in SelectData.
  /// </summary>
  private int selectedId_ = 0;
  private int totalPages = 0;
  public SortOrder Sorting
  {
    get
    {
      return sortingOrder_;
    }
    set
    {
      // Only a changed value rebuilds the view.
      if (value != sortingOrder_)
      {
        sortingOrder_ = value;
        InvalidateView();
      }
    }
  }
  private List<ICustomizationData> filteredData_ = new List<ICustomizationData>();
  private SortOrder sortingOrder_ = SortOrder.Chronological;

  public string FilterText
  {
    get
    {
      return filterText_;
    }
    set
    {
      bool isNewValue = filterText_ != value;
      if (isNewValue)
      {
        filterText_ = value;
        InvalidateView();
      }
    }
  }
  string filterText_ = string.Empty;

  public IEnumerator Start() {
    yield return new WaitForServiceInitialization();
  }

  private void Update()
  {}

  /// <summary>
  /// Caches the services and the user's inventory and selections. If services are not ready yet
  /// these stay null, and InvalidateView reads selections_.
  /// </summary>
  void OnEnable() {

    if(!GlobalServiceLocator.IsReady) {
      return;
    }

    customizationService_ = GlobalServiceLocator.CustomizationService;
    userService_ = GlobalServiceLocator.UserService;
    inventory_ = userService_.Inventory;
    selections_ = userService_.Selections;
  }

  /// <summary>
  /// Stops any pending ShowInventory and destroys all cells, so every open rebuilds from scratch.
  /// </summary>
  void OnDisable() {
    StopAllCoroutines();
    RemoveAllGridItems();
  }

  // View flow
  public void ShowPopup(Customization.CustomizationType customizationType)
  {
    customizationType_ = customizationType;
    ClearFilterText();
    // Activation runs OnEnable, which fills the services that InvalidateView reads, and allows
    // coroutines to start on this object.
    gameObject.SetActive(true);
    filterPanel.gameObject.SetActive(false);
    InvalidateView();
  }

  /// <summary>
  /// Clears the filter text.
  /// </summary>
  private void ClearFilterText()
  {
    // Clears the input field as well as the stored text; giving FilterText a new value rebuilds
    // the view.
    if (FilterText != string.Empty)
    {
      filterTextInput.text = string.Empty;
      FilterText = string.Empty;
    }
  }

  private void OnValidate()
  {
    // Inspector edits during play rebuild the view, but only after OnEnable has cached selections.
    if (Application.isPlaying && selections_ != null)
    {
      InvalidateView();
    }
  }

  void ShowHeader(string guiEnglishPath) {
    headerText.text = GlobalServiceLocator.LocalizationService.GetLocalizedString(guiEnglishPath);
  }

  void InvalidateView() {

    ShowHeader(customizationType_.GuiTag());

    // Scroll and Name have no case here; they only log a warning, and no grid is built.
    switch (customizationType_)
    {
    case Customization.CustomizationType.Character:
      StartCoroutine (ShowInventory (UserItemType.Character, selections_.character, CreateCharacterRenderer));
      break;
    case Customization.CustomizationType.Pet:
      StartCoroutine(ShowInventory(UserItemType.Pet, selections_.pet, CreatePetRenderer));
      break;
    case Customization.CustomizationType.DeathAnimation:
      StartCoroutine(ShowInventory(UserItemType.DeathAnimation, selections_.deathAnimation, CreateDeathAnimationRenderer));
      break;
    case Customization.CustomizationType.Background:
      StartCoroutine(ShowInventory(UserItemType.Background, selections_.background, CreateBackgroundRenderer));
      break;
    case Customization.CustomizationType.House:
      StartCoroutine(ShowInventory(UserItemType.House, selections_.house, CreateHouseRenderer));
      break;
    case Customization.CustomizationType.LobbyIcon:
      StartCoroutine (ShowInventory (UserItemType.LobbyIcon, selections_.lobbyIcon, CreateLobbyIconRenderer));
      break;
    default:
      Debug.LogWarningFormat("Unrecognized customization type: {0}", customizationType_);
      break;
    }
  }
  
  /// <summary>
  /// Builds the grid for one category; each renderer action uses the current selection to switch on
  /// the matching cell's toggle.
  /// </summary>
  IEnumerator ShowInventory(UserItemType type, int selectedIdx, Action<int> createRendererAction) {

    // Clears old cells before filtering, so totalPages and the cells describe the same list.
    RemoveAllGridItems();
    FilterData(type, selectedIdx);

    if(totalPages > 0) {
      SetPips(totalPages);
    } else {
      SetPips(0);
    }

    yield return null; // need to wait a frame here to actually get layout properly

    RemoveAllGridItems();

    // Sized after the frame wait, so gridContainer reports its laid-out rect.
    CalculateGridSize();

    foreach(var filteredData in filteredData_)
    {
      createRendererAction(filteredData.id);
    }

    // With several pages, turning on the first pip runs its listener, which loads page 1 and sets
    // the arrows; with one page or none, page 1 is loaded directly.
    if(totalPages > 1) {
      SetPip(0);
    } else {
      LoadPage(1);
    }
  }

  /// <summary>
  /// Hides every cell, then shows the slice for the given one-based page: with 8 per page, page 2
  /// shows indices 8 through 15, stopping early at the end of filteredData_. With no pages all
  /// cells stay hidden, and a page beyond totalPages changes only currentPage.
  /// </summary>
  protected void LoadPage(int page) {
    int pageCount = Columns * Rows;
    currentPage = page;

    if(totalPages == 0) {
      foreach(var gridItem in gridItems) {
        gridItem.gameObject.SetActive(false);
      }
      return;
    }

    if(page <= totalPages) {
      int currPageStart = (page - 1) * pageCount;
      int currPageEnd = currPageStart + pageCount;

      for(int i = 0; i < gridItems.Count; i++) {
        gridItems[i].gameObject.SetActive(false);
      }

      for(int i = currPageStart; i < currPageEnd; i++) {
        if(i < filteredData_.Count) {
          gridItems[i].gameObject.SetActive(true);

          // disable for toggle transitions in grid if toggle is on
          // and it is not the selected data            
          if(gridItems[i].toggle.isOn && gridItems[i].data.id != selectedId_) {
            gridItems[i].toggleImage.canvasRenderer.SetAlpha(0.0f);
          }
        }
      }
    }
  }

  /// <summary>
  /// Unity destroys the cell objects at the end of the frame, while the list is emptied at once.
  /// </summary>
  private void RemoveAllGridItems()
  {
    for (int i = 0; i < gridItems.Count; ++i)
    {
      Destroy(gridItems[i].gameObject);
    }
    gridItems.Clear();
  }

  /// <summary>
  /// Sets the grid cell size from the container's rect. If the preferred column count gives cells
  /// narrower than PreferredWidth, Columns drops to as many as fit, at least 1: a 1000-wide
  /// container with 4 columns gives 250, so Columns becomes floor(1000 / 368) = 2. Spacing and
  /// padding are then subtracted and the rest split evenly. Rows below 1 keeps the prefab cell
  /// height, and non-positive sizes are not applied.
  /// </summary>
  private void CalculateGridSize()
  {
    if (grid != null)
    {
      gridWidth = gridContainer.rect.width;
      gridHeight = gridContainer.rect.height;

      float cellWidth = gridWidth / Columns;
      float cellHeight = grid.cellSize.y;

      Debug.LogFormat("Container Size (width/height) = {0}x{1}", gridWidth, gridHeight);
      if(cellWidth < PreferredWidth) {
        Debug.LogFormat("Cannot fit preferred amount of columns {0} into renderer at preferred width {1}", Columns, PreferredWidth);
        Columns = Mathf.Max(1, Mathf.FloorToInt(gridWidth / PreferredWidth));
      }

      float remainingWidth = gridWidth - (Columns - 1) * grid.spacing.x - grid.padding.left - grid.padding.right;
      float remainingHeight = gridHeight - (Rows - 1) * grid.spacing.y - grid.padding.top - grid.padding.bottom;

      if(Rows == 1) {
        cellHeight = remainingHeight;
      } else if (Rows > 1) {
        cellHeight = remainingHeight / Rows;
      }

      cellWidth = remainingWidth / Columns;
      Debug.LogFormat("Recalculated width/height of Customization Selection Popup cells to: {0}x{1}", cellWidth, cellHeight);
      if(cellWidth > 0.0f && cellHeight > 0.0f) {
        grid.cellSize = new Vector2(cellWidth, cellHeight);
      }
    }

  }

  /// <summary>
  /// Maps a toggle back to its cell; a toggle not yet in gridItems finds no cell and selects
  /// nothing.
  /// </summary>
  private void OnToggleSelect(Toggle toggle)
  {
    if (toggle.isOn)
    {
      var target = gridItems.Find(f=>f.toggle==toggle);
      if (target!=null)
        SelectData(target.data);
    }
  }

  /// <summary>
  /// Fetches catalog data by category; here death animations are looked up with 0 as the second
  /// argument, while the renderer passes the selected character.
  /// </summary>
  ICustomizationData GetItemData(UserItemType type, int id) 
  {
    switch (type)
    {
    case UserItemType.Character:
      return customizationService_.GetCharacterData(id);
    case UserItemType.Pet:
      return customizationService_.GetPetData(id);
    case UserItemType.DeathAnimation:
      return customizationService_.GetDeathAnimationData(id, 0);
    case UserItemType.House:
      return customizationService_.GetHouseData(id);
    case UserItemType.Background:
      return customizationService_.GetBackgroundData(id);
    case UserItemType.LobbyIcon:
      return customizationService_.GetLobbyIconData(id);
    default:
      Debug.LogWarningFormat("Unhandled UserItemType: {0}", type);
      return null;
    }
  }

  /// <summary>
  /// Writes the id to the selection field for the current category, then plays the click sound,
  /// records selectedId_ and raises the callback. An unhandled category returns before any of
  /// these.
  /// </summary>
  private void SelectData(ICustomizationData data)
  {
    switch (customizationType_)
    {
    case Customization.CustomizationType.Character:
      selections_.character = data.id;
      break;
    case Customization.CustomizationType.Pet:
      selections_.pet = data.id;
      break;
    case Customization.CustomizationType.DeathAnimation:
      selections_.deathAnimation = data.id;
      break;
    case Customization.CustomizationType.Background:
      selections_.background = data.id;
      break;
    case Customization.CustomizationType.House:
      selections_.house = data.id;
      break;
    case Customization.CustomizationType.LobbyIcon:
      selections_.lobbyIcon = data.id;
      break;
    default:
      Debug.LogWarningFormat("Unhandled customization type: {0}", customizationType_);
      return;
    }

    PlaySound("Sound/Common/ClickSound");

    selectedId_ = data.id;
    OnSelectCustomizationItem(customizationType_, data.id);
  }

  void CreateCharacterRenderer(int id)
  {
    CreateRenderer(customizationService_.GetCharacterData(id), selections_.character);
  }

  void CreatePetRenderer(int id)
  {
    CreateRenderer(customizationService_.GetPetData(id), selections_.pet);
  }

  /// <summary>
  /// Death animation data is looked up with the selected character id as the second argument.
  /// </summary>
  void CreateDeathAnimationRenderer(int id)
  {
    int swfId = selections_.character;
    CreateRenderer(customizationService_.GetDeathAnimationData(id, swfId), selections_.deathAnimation);
  }

  void CreateHouseRenderer(int id)
  {
    CreateRenderer(customizationService_.GetHouseData(id), selections_.house);
  }

  void CreateBackgroundRenderer(int id)
  {
    CreateRenderer(customizationService_.GetBackgroundData(id), selections_.background); 
  }

  void CreateLobbyIconRenderer(int id)
  {
    CreateRenderer(customizationService_.GetLobbyIconData(id), selections_.lobbyIcon);
  }

  /// <summary>
  /// Instantiates a cell, joins it to the shared toggle group and wires its toggle to
  /// OnToggleSelect. The selected item's toggle is switched on before the cell is added to
  /// gridItems, so that listener's lookup misses and the initial state does not count as a new
  /// selection. Cells are left inactive for LoadPage to show.
  /// </summary>
  private void CreateRenderer(ICustomizationData data, int selectedId)
  {
    CustomizationSelectionListItem itemRenderer = Instantiate(gridRendererPrefab);
    itemRenderer.gameObject.SetActive(true);
    itemRenderer.transform.SetParent(grid.transform, false);
    itemRenderer.data = data;
    itemRenderer.toggle.group = toggleGroup;
    itemRenderer.toggle.onValueChanged.AddListener(delegate(bool isOn)
      {
        if (isOn)
          OnToggleSelect(itemRenderer.toggle);
      });

    if (data.id == selectedId)
    {
      itemRenderer.toggle.isOn = true;
      selectedId_ = selectedId;
    }

    itemRenderer.gameObject.SetActive(false);
    gridItems.Add(itemRenderer);
  }

  /// <summary>
  /// Rebuilds filteredData_ from inventory entries with a quantity above zero whose catalog data
  /// exists. It then filters, sorts, appends special entries and computes totalPages.
  /// </summary>
  void FilterData(UserItemType type, int selectedIdx) {

    Debug.Log("selected idx = " + selectedIdx);

    int pageCount = Columns * Rows;
    Dictionary<int, int> ownedData = inventory_[type];
    Debug.Log("owned # items = " + ownedData.Count);

    filteredData_.Clear();

    List<ICustomizationData> unfilteredData = new List<ICustomizationData>();

    foreach (var kvp in ownedData) {
      if (kvp.Value > 0) {
        ICustomizationData data = GetItemData(type, kvp.Key);
        if (data != null) {
          unfilteredData.Add(data);
        }
      }
    }

    // Case-insensitive substring match in the current culture; items with an empty name always
    // pass.
    if (!string.IsNullOrEmpty(filterText_))
    {
      filteredData_ = unfilteredData.FindAll(delegate(ICustomizationData data) {
        if (string.IsNullOrEmpty(data.Name))
          return true;
        int foundIndex = data.Name.IndexOf(filterText_, StringComparison.CurrentCultureIgnoreCase);
        return foundIndex >= 0;
      });
    }
    else
    {
      filteredData_ = unfilteredData;
    }

    if (Sorting == SortOrder.Chronological)
    {
      // Newest first by descending id: ids 3, 7, 5 become 7, 5, 3.
      filteredData_.Sort(delegate(ICustomizationData a, ICustomizationData b) {
        return b.id.CompareTo(a.id);
      });
    }
    else if (Sorting == SortOrder.Alphabetical)
    {
      filteredData_.Sort(delegate(ICustomizationData a, ICustomizationData b)
        {
        // Case-insensitive name order, with ties broken by ascending id.
        int nameSort = string.Compare(a.Name, b.Name, true);
          if (nameSort != 0)
          {
            return nameSort;
          }
          return a.id - b.id;
        });
    }

    // Special entries are appended after sorting, so they always sit at the end. The ownership
    // test counts every inventory entry, including ones with zero quantity, and pets always get
    // the -2 entry.
    switch (type) {

    case UserItemType.Character:
      if(ownedData.Count > 1) {
        ICustomizationData randomSelection = GetItemData(UserItemType.Character, -3);
        filteredData_.Add(randomSelection);
      }
      break;

    case UserItemType.Pet:
      ICustomizationData noPet = GetItemData(UserItemType.Pet, -2);
      filteredData_.Add(noPet);
      if(ownedData.Count > 1) {
        ICustomizationData randomPet = GetItemData(UserItemType.Pet, -3);
        filteredData_.Add(randomPet);
      }
      break;
    
    case UserItemType.House:
      if(ownedData.Count > 1) {
        ICustomizationData randomHouse = GetItemData(UserItemType.House, -3);
        filteredData_.Add(randomHouse);
      }
      break;

    default:
      break;
    }

    // Rounds up: 11 entries at 8 per page gives 2 pages, and an empty list gives 0.
    totalPages = Mathf.CeilToInt(((float)filteredData_.Count) / pageCount);
  }

  public void HandleOnButtonClearFilterClick()
  {
    PlaySound("Sound/Common/ClickSound");
    ClearFilterText();
  }

  public void HandleToggleFilter()
  {
    PlaySound("Sound/Common/ClickSound");
    filterPanel.gameObject.SetActive(!filterPanel.gameObject.activeSelf);
  }

  public void HandleToggleSortTypeChronological(bool isSet)
  {
    PlaySound("Sound/Common/ClickSound");
    if (isSet)
    {
      Sorting = SortOrder.Chronological;
    }
  }

  public void HandleToggleSortTypeAlphabetical(bool isSet)
  {
    PlaySound("Sound/Common/ClickSound");
    if (isSet)
    {
      Sorting = SortOrder.Alphabetical;
    }
  }

  /// <summary>
  /// Turning on the page's pip runs its listener, which loads the page; with one pip or none, only
  /// the arrows update.
  /// </summary>
  protected void SwitchPage(int page) {

    if(pips_.Count > 1) {
      pips_[page-1].isOn = true;
    }

    SetNavButtons(page);
  }

  /// <summary>
  /// Arrows show and respond only where a neighbouring page exists: with 3 pages on page 1, left is
  /// hidden and right is active.
  /// </summary>
  private void SetNavButtons(int page) {
    if (totalPages > 1) {
      PipLeft.image.color = page > 1 ? OPAQUE : TRANSPARENT;
      PipRight.image.color = page < totalPages ? OPAQUE : TRANSPARENT;
      PipLeft.interactable = (page > 1);
      PipRight.interactable = (page < totalPages);
    } else {
      PipLeft.image.color = TRANSPARENT;
      PipRight.image.color = TRANSPARENT;
      PipLeft.interactable = false;
      PipRight.interactable = false;
    }
  }

  /// <summary>
  /// Replaces all pips with count new ones, each in the container's toggle group. Each listener
  /// captures its own pageNum, so the third pip loads page 3. One page or none creates no pips and
  /// hides the paging bar.
  /// </summary>
  protected void SetPips(int count)
  {
    foreach(Transform go in PipContainer)
      Destroy(go.gameObject);

    pips_.Clear();

    if(count > 1) {
      for(int i=0; i<count; i++)
      {
        ToggleCustomClick pip = Instantiate(PipPrefab) as ToggleCustomClick;
        pip.GetComponent<RectTransform>().SetParent(PipContainer, false);
        pip.group = PipContainer.GetComponent<ToggleGroup>();
        int pageNum = i + 1;
        pip.OnToggleClicked += OnToggleClick;
        pip.onValueChanged.AddListener(delegate(bool isOn)
          {
            if (isOn)
            {
              LoadPage(pageNum);
              SetNavButtons(pageNum);
            }
          });
        pips_.Add(pip);
      }
    }

    PagingContainer.gameObject.SetActive(count > 1);
  }

  private void SetPip(int pipIndex) {
    Debug.LogFormat("SetPip: {0}", pipIndex);
    if(pips_[pipIndex] != null) {
      pips_[pipIndex].isOn = true;
    }
  }

  /// <summary>
  /// pips_[currentPage] is the pip for the next page, since pips are zero-based: from page 1 it
  /// checks pips_[1], increments to 2 and switches to that page.
  /// </summary>
  public void HandleClickNextPage() {
    PlaySound("Sound/Common/ClickSound");
    if(pips_[currentPage] != null) {
      SwitchPage(currentPage += 1);
    }
  }

  public void HandleClickPreviousPage() {
    PlaySound("Sound/Common/ClickSound");
    // pips_[currentPage - 2] is the previous page's pip: from page 3 it checks pips_[1] and moves
    // to page 2.
    if(pips_[currentPage-2] != null) {
      SwitchPage(currentPage -= 1);
    }
  }

  public void OnToggleClick(ToggleCustomClick toggle) {
    PlaySound("Sound/Common/ClickSound");
  }

  public void OnClickClose() {
    PlaySound("Sound/Common/ClickSound");
    // Destroys the whole popup object, which also runs OnDisable and so destroys the cells.
    Destroy(gameObject);
  }
}
