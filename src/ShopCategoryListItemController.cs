/*
 * List item showing a shop category's name on a toggle. Turning the toggle on plays a click and
 * raises item activation. Selection changes coming from the list are copied onto the toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopCategoryListItemController : ListItem<Shop.Category>
{
    #region Editor Variables
    public TextMeshProUGUI categoryName;
    public Toggle button;
    public ToggleGroup group;
    #endregion

    void Start()
    {
        if (this.button != null)
        {
            this.button.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    PlaySound("Sound/Common/ClickSound");
                    base.RaiseOnItemActivated();
                }
            });
        }

        if (this.group != null)
        {
            this.button.group = this.group;
        }
    }

    protected override void OnSelectedStateChanged()
    {
        // Setting isOn fires the toggle's value-changed event when the value changes, so selecting
        // from code also runs the listener added in Start.
        this.button.isOn = base.Selected;
    }

    protected override void OnDataSet(Shop.Category category)
    {
        this.categoryName.SetText(category.Name);
    }
}
