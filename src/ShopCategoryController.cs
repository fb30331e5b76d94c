/*
 * Abstract base for a paged shop category grid. Subclasses supply the layout, loading, page
 * loading and filtering, while this class holds the sort order, owned-item hiding, text filter and
 * a current page that starts at 1. Changing Sorting, HideOwned or Filter reruns ApplyFilter and
 * returns to page 1. Every page change goes through SetPage, which loads the page and then raises
 * OnPageChanged.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class ShopCategoryController : UIController
{
    #region Inspector Variables
    public Shop.Category Category;
    public bool HasPages = true;
    /// <summary>
    /// Both page delegates start empty so they can be invoked with no subscribers.
    /// </summary>
    public System.Action<int> OnPageChanged = delegate { };
    public System.Action<int> OnPageCountChanged = delegate { };
    public int Columns = 4;
    public int Rows = 2;
    #endregion

    [System.Serializable]
    public class OnItemSelectedEvent : UnityEvent<Shop.CategoryType, int> { }

    #region Internal Declarations
    [HideInInspector]
    public OnItemSelectedEvent OnItemSelected = new OnItemSelectedEvent();

    public enum SortOrder {
        Alphabetical = 1,
        Chronological,
    }
    #endregion

    #region Fields
    private SortOrder sortingOrder_ = SortOrder.Chronological;
    private int totalPages_;
    private bool hideOwned_ = true;
    private string filter_ = string.Empty;
    private int page_ = 1;
    #endregion

    #region Properties
    public SortOrder Sorting { 
        get { return this.sortingOrder_; } 
        set { 
            if (value != this.sortingOrder_) {
                this.sortingOrder_ = value;
                ApplyFilter();
                SetPage(1);
            }
        } 
    }

    public bool HideOwned {
        get { return this.hideOwned_; }
        set {
            if (value != this.hideOwned_) {
                this.hideOwned_ = value;
                ApplyFilter();
                SetPage(1);
            }
        }
    }

    public int TotalPages {
        get { return this.totalPages_; }
        // Subclasses set this; OnPageCountChanged is raised only when the count actually changes.
        protected set {
            if (this.totalPages_ != value) {
                this.totalPages_ = value;
                this.OnPageCountChanged(this.totalPages_);
            }
        }
    }

    public string Filter {
        get { return this.filter_; }
        set {
            if (this.filter_ != value) {
                this.filter_ = value;
                ApplyFilter();
                SetPage(1);
            }
        }
    }

    public int CurrentPage {
        get { return this.page_; }
        set {
            if (this.page_ != value) {
                SetPage(value);
            }
        }
    }

    #endregion

    #region Public Functions
    /// <summary>
    /// Writes the filter and hide flag without calling ApplyFilter or SetPage, so the grid keeps
    /// showing its old results until something reloads it.
    /// </summary>
    public void SetFilterAndHiddenStatusWithoutRefresh(string filter, bool hideOwned) {
        if (this.filter_ != filter)
        {
            this.filter_ = filter;
        }

        if (this.hideOwned_!= hideOwned)
        {
            this.hideOwned_ = hideOwned;
        }
    }

    /// <summary>
    /// NextPage and PreviousPage keep the page between 1 and TotalPages; on page 3 of 3, NextPage
    /// does nothing.
    /// </summary>
    public void NextPage() {
        if (this.CurrentPage < this.TotalPages)
            this.CurrentPage++;
    }

    public void PreviousPage() {
        if (this.CurrentPage > 1)
            this.CurrentPage--;
    }
    #endregion

    #region Methods
    public abstract void LayoutGrid();
    public abstract void Load(Shop.Category category, int page = 1);

    protected abstract void LoadPage(int page);
    protected abstract void ApplyFilter();

    /// <summary>
    /// Unlike the CurrentPage setter, this always reloads even when the page is unchanged, which
    /// the filter setters rely on to refresh page 1.
    /// </summary>
    protected void SetPage(int page) {
        this.page_ = page;
        LoadPage(this.page_);
        this.OnPageChanged(this.page_);
    }
    #endregion
}
