/*
 * Taunt picker in a drawer. A taunt chosen in the list is passed on through OnTauntSelected, which
 * defaults to a no-op so it can fire with no subscribers.
 */
using UnityEngine;
using UE = UnityEngine;

public class TauntMenuController : MonoBehaviour 
{
    public Drawer Drawer;
    public TauntMenuListController TauntList;

    public System.Action<TauntItem> OnTauntSelected = (t) => { };

    public void Start()
    {
        TauntList.OnItemChosen += (i, t) =>
        {
            OnTauntSelected(t);
        };
    }

    public void Refresh()
    {
    }

    public void Show()
    {
        Drawer.Show();
    }

    public void Hide()
    {
        Drawer.Hide();
    }
}
