/*
 * Shows one GameObject from Views per Toggle. Start hooks each toggle to ShowTab with its own
 * index, then turns on the DefaultPanel toggle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Basic view controller that handles switching out a set of views according to
/// which tab/button is pressed
/// </summary>
public class TabViewController: MonoBehaviour
{
    public int DefaultPanel = 0;
    public Toggle[] ToggleButtons;
    public GameObject[] Views;
    public ToggleGroup toggleGroup;

	void Start ()
    {
        int count = Mathf.Min(ToggleButtons.Length, Views.Length);
        for(int i = 0; i < count; ++i)
        {
            // Copying i gives each listener its own index. ShowTab runs on every value change, on
            // or off, and activates only that view while deactivating all others in Views.
            int index = i;
            ToggleButtons[index].onValueChanged.AddListener((bool a) =>
            {
                ShowTab(index);
            });
        }

        if(ToggleButtons[DefaultPanel] != null)
        {
            ToggleButtons[DefaultPanel].isOn = true;
        }
    }

    void ShowTab(int viewIndex)
    {
        for (int i = 0; i < Views.Length; ++i)
        {
            Views[i].SetActive(i == viewIndex);
        }
    }

	void Update ()
    {
		
	}
}
