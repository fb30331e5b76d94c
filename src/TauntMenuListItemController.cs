/*
 * List row for one taunt. It shows the taunt's name, quantity and preview image, and on click it
 * plays a sound and raises item activation.
 */
using TMPro;
using UE = UnityEngine;
using UnityEngine.UI;

public class TauntMenuListItemController : ListItem<TauntItem>
{
    public ImageLoader TauntPreviewImage;
    public UE.UI.Button button;
    public TextMeshProUGUI NameLabel;
    public TextMeshProUGUI QuantityLabel;

    void Start()
    {
        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                PlaySound("Sound/Common/ClickSound");
                RaiseOnItemActivated();
            });
        }
    }

    protected override void OnDataSet(TauntItem taunt)
    {
        // The preview is loaded from Preview.png inside the taunt's data path.
        TauntPreviewImage.Load(taunt.data.Path + "/Preview.png");
        NameLabel.SetText(taunt.data.Name);
        QuantityLabel.SetText(taunt.quantity.ToString());
    }
}
