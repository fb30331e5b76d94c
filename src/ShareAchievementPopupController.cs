/*
 * Shows a popup for one achievement and lets the user share it through FacebookService. Load fills
 * the title, description and icon from the achievement id. The share button sends a link built
 * from that id, and the popup then waits for one of three share callbacks. Every callback ends by
 * destroying the popup, and OnDestroy removes the handlers that Start added once services were
 * ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Achievements;

public class ShareAchievementPopupController : UIController
{
    public Button ShareButton;

    // Text
    [Header("Text Labels")]
    public TextMeshProUGUI AchievementTitleText;
    public TextMeshProUGUI AchievementDescriptionText;

    // Image
    [Header("Image")]
    public Image AchievementImage;

    // Sprites
    public UnityEngine.U2D.SpriteAtlas AchievementAtlas;

    private int achievementId_;

    IEnumerator Start()
    {
        // Nothing is subscribed until this wait completes.
        yield return new WaitForServiceInitialization();

        // listen for successful Facebook share
        GlobalServiceLocator.FacebookService.OnFacebookShareLinkSucceeded += HandleOnFacebookShareLinkSucceeded;

        // listen for the Facebook share to fail
        GlobalServiceLocator.FacebookService.OnFacebookShareLinkFailed += HandleOnFacebookShareLinkFailed;

        // listen for the Facebook share to be cancelled
        GlobalServiceLocator.FacebookService.OnFacebookShareLinkCancelled += HandleOnFacebookShareLinkCancelled;
    }

    void OnDestroy()
    {
        GlobalServiceLocator.FacebookService.OnFacebookShareLinkSucceeded -= HandleOnFacebookShareLinkSucceeded;
        GlobalServiceLocator.FacebookService.OnFacebookShareLinkFailed -= HandleOnFacebookShareLinkFailed;
        GlobalServiceLocator.FacebookService.OnFacebookShareLinkCancelled -= HandleOnFacebookShareLinkCancelled;
    }

    public void Load(int achievementId)
    {
        achievementId_ = achievementId;

        // set Achievement text
        AchievementTitleText.SetText(l10n(string.Format("GUI_ACHIEVEMENT_TITLE{0}", achievementId_)));
        AchievementDescriptionText.SetText(l10n(string.Format("GUI_ACHIEVEMENT_DESC{0}", achievementId_)));
        
        // set Achievement image
        Achievement achievement = GlobalServiceLocator.AchievementService.GetAchievement(achievementId_);
        // The image is replaced only when the achievement, the atlas and the sprite are all found;
        // otherwise the image set in the prefab stays.
        if (achievement != null && AchievementAtlas != null)
        {
            Sprite sprite = AchievementAtlas.GetSprite(achievement.icon);
            if (sprite != null)
            {
                AchievementImage.sprite = sprite;
            }
        }
    }

    #region Listeners

    public void OnClickShareButton()
    {
        PlaySound("Sound/Common/ClickSound");
        // The button stays disabled from here on; every share callback closes the popup instead of
        // re-enabling it.
        ShareButton.interactable = false;

        var url = string.Format("http://www.sharegame.example/Game/Facebook/Achievement{0}.html", achievementId_);
        GlobalServiceLocator.FacebookService.ShareLink(url);
    }

    public void OnClickClose()
    {
        PlaySound("Sound/Common/ClickSound");
        Close();
    }

    #endregion

    #region Callbacks

    private void HandleOnFacebookShareLinkSucceeded(string data)
    {
        Debug.Log("User successfully shared Achievement to Facebook.");

        GlobalServiceLocator.UserService.NotifySharedAchievementToFacebook();

        Close();
    }

    private void HandleOnFacebookShareLinkCancelled(string data)
    {
        Debug.Log("User cancelled Facebook Share Achievement.");

        Close();
    }

    private void HandleOnFacebookShareLinkFailed(string data)
    {
        // The failure data is passed through l10n as a key, and the result is appended after the
        // generic failure text with a space.
        string error = l10n(data);
        Debug.LogErrorFormat("Facebook Share Achievement failed: {0}", error);

        // show dialog alert the user this feature won't work
        var title = l10n("GUI_ERROR");
        var message = l10n("GUI_FACEBOOK_SHARE_FAILED");
        message = message + " " + error;
        ShowDialog(title, message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();

        Close();
    }

    private void Close()
    {
        // Destroying the object triggers OnDestroy, which removes this popup's share handlers.
        Destroy(gameObject);
    }
    #endregion
}
