/*
 * Shows the winning faction's localized banner and, when WinIcons has a sprite for the winner,
 * puts that sprite on both side icons.
 */
using UnityEngine;
using UE = UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SomeoneHasWonController : UIController
{
    public Image LeftIcon;
    public Image RightIcon;
    public TextMeshProUGUI WinnerLabel;

    public UE.Sprite[] WinIcons;

    public void SetWinner(int winnerId)
    {
        WinnerLabel.SetText(l10n("GUI_FACTION_WINS_" + winnerId));

        // Winner ids start at 1, so winner 2 uses WinIcons[1].
        if(WinIcons.Length >= winnerId && WinIcons[winnerId-1] != null)
        {
            LeftIcon.sprite = WinIcons[winnerId - 1];
            RightIcon.sprite = WinIcons[winnerId - 1];
        }
    }
}
