/*
 * Popup for sharing a win. Load sets the title and image from the winning group id, and sharing
 * disables the button and sends a link built from that id. Any of the three share callbacks
 * destroys the popup, and OnDestroy then removes the handlers that Start attached after services
 * were ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShareWinPopupController : UIController
{
    public Button ShareButton;

    // Text
    [Header("Text Labels")]
    public TextMeshProUGUI WinnerTitleText;

    // Image
    [Header("Image")]
    public Image WinnerImage;

    // Sprites
    public Sprite[] WinnerIcons;

    private int winningGroupId_;

    IEnumerator Start()
    {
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

    public void Load(int winningGroupId)
    {
        winningGroupId_ = winningGroupId;

        // set win text
        WinnerTitleText.SetText(l10n(string.Format("GUI_SHARE_WIN_{0}", winningGroupId_)));

        // set win image
        WinnerImage.sprite = WinnerIcons[winningGroupId_ - 1];
    }

    #region Listeners

    public void OnClickClose()
    {
        PlaySound("Sound/Common/ClickSound");
        Close();
    }

    public void OnClickShareButton()
    {
        PlaySound("Sound/Common/ClickSound");
        // The button stays disabled for the rest of the popup's life, since each share outcome
        // closes the popup.
        ShareButton.interactable = false;

        var url = string.Format("http://www.sharegame.example/Game/Facebook/ShareVictory{0}.html", winningGroupId_);
        GlobalServiceLocator.FacebookService.ShareLink(url);
    }

    #endregion

    #region Callbacks

    private void HandleOnFacebookShareLinkSucceeded(string data)
    {
        Debug.Log("User successfully shared Win to Facebook.");

        GlobalServiceLocator.UserService.NotifySharedWinToFacebook();

        Close();
    }

    private void HandleOnFacebookShareLinkCancelled(string data)
    {
        Debug.Log("User cancelled Facebook Share Win.");

        Close();
    }

    private void HandleOnFacebookShareLinkFailed(string data)
    {
        // The callback data is treated as a localization key; its text is appended after the
        // GUI_FACEBOOK_SHARE_FAILED text with a space.
        string error = l10n(data);
        Debug.LogErrorFormat("Facebook Share Win failed: {0}", error);

        // show dialog alert the user this feature won't work
        var title = l10n("GUI_ERROR");
        var message = l10n("GUI_FACEBOOK_SHARE_FAILED");
        message = message + " " + error;
        ShowDialog(title, message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();

        Close();
    }

    private void Close()
    {
        // Destroying triggers OnDestroy, which unsubscribes the share handlers.
        Destroy(gameObject);
    }
    #endregion
}
