/*
 * Shows a friend who can be invited to the party, with a marker visible only when the friend owns
 * Coven, and turns a click on the row's Button into an item-activated event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PartyMemberInviteableListItem : ListItem<Friend> {
    public TextMeshProUGUI PlayerName;
    public Image OwnsCovenImage;

    private void Start() {
        Button button = this.GetComponent<Button>();
        // A row without a Button component still displays but never raises activation.
        if (button != null) {
            button.onClick.AddListener(() => {
                PlaySound("Sound/Common/ClickSound");
                RaiseOnItemActivated();
            });
        }

    }

    protected override void OnDataSet(Friend data) {
        this.PlayerName.text = data.UserName;
        this.OwnsCovenImage.enabled = data.OwnsCoven;
    }
}
