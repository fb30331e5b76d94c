/*
 * Creates Home-scene popups as children of this object's RectTransform, using the prefab fields,
 * and hands most of them back to the caller after Show so callers can subscribe to their events.
 * Start waits for service initialization before it subscribes to promotion events and preloads the
 * shared click sound. OnDestroy removes that subscription, so the promotion handler only runs
 * between the two. Promotion popups are the only ones tracked: one instance is kept, and a new
 * promotion closes the previous one first. The help and rules popups reuse the inherited dialog
 * with localized text instead of a prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles generic popups and has specific popups for the Home scene.
/// Adding popups in this file is where they're instantiated and set up for the caller.
/// </summary>
public class HomeScenePopupController : UIController {
    public PromotionPopup promotionPopupPrefab;
    public AddFriendPopupController addFriendPanelPrefab;
    public DialogController scrollingPopupPrefab;
    public AcceptRankedPopupController acceptRankedPopupPrefab;
    public RankedBackInQueuePopupController rankedBackInQueuePopupPrefab;
    public RankedTimeoutPopupController rankedTimeoutPopupPrefab;
    public PartyGameModeSelectPopupController partyGameModeSelectPopupPrefab;
    public PartyInvitePopupController PartyInvitePopupPrefab;

    /// <summary>
    /// Holds the most recent promotion popup, kept so that the next promotion can close it.
    /// </summary>
    private PromotionPopup promotionPopupInstance;

    private IEnumerator Start() {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.PromotionsService.OnPromotionReceived += HandleOnPromotionReceived;

        // Preload any commonly used sounds in the popups
        PreloadSounds(new string[] { "Sound/Common/ClickSound" });
    }

    private void HandleOnPromotionReceived(IPromotionService.PromotionDetails promoDetails) {
        // A new promotion replaces the current popup rather than stacking a second one over it.
        if (this.promotionPopupInstance != null) {
            this.promotionPopupInstance.Close();
        }
        this.promotionPopupInstance = this.CreatePrefab<PromotionPopup>(this.promotionPopupPrefab, this.GetComponent<RectTransform>());
        this.promotionPopupInstance.ShowPromotion(promoDetails);
    }

    public void ShowAddFriendDialog() {
       this.CreatePrefab<AddFriendPopupController>(this.addFriendPanelPrefab, this.GetComponent<RectTransform>());
    }

    public AcceptRankedPopupController ShowAcceptRankedPopup() {
        var popup = this.CreatePrefab<AcceptRankedPopupController>(this.acceptRankedPopupPrefab, this.GetComponent<RectTransform>());
        // Unlike the other ranked and party popups, no AutoClose is chained here, so closing is
        // left to the popup or the caller.
        return popup.Show();
    }

    public RankedBackInQueuePopupController ShowRankedBackInQueuePopup() {
        var popup = this.CreatePrefab<RankedBackInQueuePopupController>(this.rankedBackInQueuePopupPrefab, this.GetComponent<RectTransform>());
        return popup.Show().AutoClose();
    }

    public RankedTimeoutPopupController ShowRankedTimeoutPopup(int secondsRemaining) {
        var popup = this.CreatePrefab<RankedTimeoutPopupController>(this.rankedTimeoutPopupPrefab, this.GetComponent<RectTransform>());
        return popup.Show(secondsRemaining).AutoClose();
    }

    public PartyGameModeSelectPopupController ShowPartyGameModeSelectPopup(GameMode gameMode) {
        Debug.Log("Show Party Game Mode Select Popup");
        PlaySound("Sound/Common/ClickSound");
        // The click sound has already played when a null mode is rejected. Null is returned and no
        // popup is created, so callers must check the result.
        if (gameMode == null) {
            Debug.LogErrorFormat("GameMode passed in to ShowPartyGameModeSelectPopup was null.");
            return null;
        }

        var popup = this.CreatePrefab<PartyGameModeSelectPopupController>(this.partyGameModeSelectPopupPrefab, this.GetComponent<RectTransform>());
        return popup.Show(gameMode).AutoClose();
    }

    public PartyInvitePopupController ShowPartyInvitePopup() {
        Debug.Log("Show Party Invite Popup");
        PlaySound("Sound/Common/ClickSound");
        var popup = this.CreatePrefab<PartyInvitePopupController>(this.PartyInvitePopupPrefab, this.GetComponent<RectTransform>());
        return popup.Show().AutoClose();

    }

    public void ShowCauldronHelpPopup() {
        Debug.Log("Show Cauldron Help Popup");
        PlaySound("Sound/Common/ClickSound");
        // Uses the generic dialog with the OK preset, filled with localized help text.
        ShowDialog(l10n("CAULDRON_HELP"), DialogDetails.Preset.OK).AutoClose();
    }

    public void ShowGameRulesPopup() {
        Debug.Log("Show Game Rules Popup");
        PlaySound("Sound/Common/ClickSound");
        ShowDialog(l10n("GUI_GAME_RULES"), DialogDetails.Preset.OK).AutoClose();
    }

    private void OnDestroy() {
        GlobalServiceLocator.PromotionsService.OnPromotionReceived -= HandleOnPromotionReceived;
    }
}
