using System;
using UnityEngine;

[Serializable]
public class AuxAbilityMenu 
{
    public string Name; // A unique name used to identify this menu
    public GameObject Prefab; // A reference to the GameObject's prefab to display when this menu is shown.
}
public class AuxAbilityMenuController : UIController
{
    public bool HasCustomChatFeedback; // Determines whether this menu class wants a custom chat feedback message telling the new target who changed them.
    public GameState ActiveGameState;

    [HideInInspector] public bool HadPreviousTarget;

    protected bool isShown;

    public Action<string> OnChatFeedback = (string a) => { return; };
    public Action OnCanceled = () => { return; };
    public Action<Player> OnConfirmed = (Player a) => { return; };

    protected void RaiseChatFeedback(string feedback)
    {
        OnChatFeedback(feedback);
    }
    protected void RaiseOnCanceled()
    {
        OnCanceled();
    }
    protected void RaiseOnConfirmed(Player player)
    {
        OnConfirmed(player);
    }

    public virtual void Show()
    {
        if(!isShown)
        {
            gameObject.SetActive(true);
            isShown = true;
        }
    }
    public virtual void Hide()
    {
        if (isShown)
        {
            gameObject.SetActive(false);
            isShown = false;
        }
    }

    public virtual void SetTarget(Player player)
    {
    }
}
