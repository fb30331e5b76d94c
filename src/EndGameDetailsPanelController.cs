/*
 * Switches an end-of-game details view between a stats panel and a players panel using two
 * toggles. Each time the view is enabled it resets to the stats panel with the results toggle on.
 * Each toggle handler plays a click sound, shows its own panel and hides the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class EndGameDetailsPanelController : UIController
{
    public GameObject playersPanel;
    public GameObject endGameStatsPanel;
    public Toggle resultsToggle;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    void OnEnable()
    {
        playersPanel.SetActive(false);
        endGameStatsPanel.SetActive(true);
        resultsToggle.isOn = true;
    }

    public void OnToggleResultsValueChanged(bool value)
    {
        // Turning a toggle off does nothing here, so a switch runs once, from the toggle that
        // turned on.
        if (value)
        {
            PlaySound("Sound/Common/ClickSound");

            endGameStatsPanel.SetActive(value);
            playersPanel.SetActive(!value);
        }
    }
    public void OnTogglePlayersListValueChanged(bool value)
    {
        if (value)
        {
            PlaySound("Sound/Common/ClickSound");

            playersPanel.SetActive(value);
            endGameStatsPanel.SetActive(!value);
        }
    }
}
