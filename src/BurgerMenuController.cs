/*
 * The in-game menu: its leave button raises OnLeaveGame, which the game scene answers by
 * asking whether to leave, or by leaving once the game has ended.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BurgerMenuController : UIController
{
    public Button LeaveGameButton;

    public UnityEvent OnLeaveGame = new UnityEvent();

    void Start()
    {
        if (LeaveGameButton != null)
        {
            LeaveGameButton.onClick.AddListener(HandleClickLeaveGame);
        }
    }

    public void HandleClickLeaveGame()
    {
        OnLeaveGame.Invoke();
    }
}
