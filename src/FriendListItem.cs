/*
 * Displays one friend as a list row: name, status text and color, a status toggle, a coven badge,
 * a notification bubble, and a golden frame shown while the row is selected. Clicking the row's
 * button plays a sound and raises the list item's activation event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendListItem : ListItem<Friend>
{
    
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI statusText;
    public Button friendButton;

	public Image ownsCovenImage;

    public Toggle offlineToggle;
    public Toggle onlineToggle;
    public Toggle afkToggle;
    public Toggle inLobbyToggle;
    public Toggle inGameToggle;
	public Image GoldenFrameImage;
    

    public NotificationBubble bubble;
    

    /// <summary>
    /// Passes straight through to the bubble; the row stores no value of its own.
    /// </summary>
    public int NotificationCount
    {
        get { return bubble.Amount; }
        set { bubble.Amount = value; }
    }

	void Start()
	{
		if(friendButton != null)
		{
        	friendButton.onClick.AddListener(OnFriendButtonClicked);
		}
	}

    void OnDestroy()
    {

    }


    void OnFriendButtonClicked()
    {
        PlaySound("Sound/Common/ClickSound");
        RaiseOnItemActivated();
    }

	protected override void OnSelectedStateChanged ()
	{
		base.OnSelectedStateChanged ();
		// The frame follows the Selected state each time it changes.
		SetGoldenFrameEnabled (Selected);
	}

	private void SetGoldenFrameEnabled(bool enable)
	{
		GoldenFrameImage.gameObject.SetActive (enable);
	}

    protected override void OnDataSet(Friend friend)
    {
        // Offline rows are grey; every other status gets the gold name color and white status
        // text.
        if (friend.Status == ActivityStatus.Offline)
        {
            nameText.color = statusText.color = statusText.color = Color.gray;
        }
        else
        {
            nameText.color = "#FDBF2DFF".ParseColor();
            statusText.color = Color.white;
        }

		switch (friend.Status)
		{
		case ActivityStatus.Offline:
			offlineToggle.isOn = true;
			break;
		case ActivityStatus.Online:
		// Online and Active share one toggle. A status outside these cases only logs a warning and
		// leaves every toggle as it was.
		case ActivityStatus.Active:
			onlineToggle.isOn = true;
			break;
		case ActivityStatus.AFK:
			afkToggle.isOn = true;
			break;
		case ActivityStatus.InGame:
			inGameToggle.isOn = true;
			break;
		case ActivityStatus.InLobby:
			inLobbyToggle.isOn = true;
			break;
		default:
			Debug.LogWarningFormat("Invalid status '{0}' on Friend '{1}'",(int)friend.Status,friend.UserName);
			break;
		}

		ownsCovenImage.gameObject.SetActive(friend.OwnsCoven);

        this.nameText.text = friend.UserName;
		this.statusText.text = friend.Status.ToString();
    }

}
