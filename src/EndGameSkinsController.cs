/*
 * Shows the local player's character, and their pet if they have one, each time the end-game scene
 * switches to the game-results view. It subscribes to the scene controller's view-change event
 * while enabled and unsubscribes on disable and on destroy. Both renderers load their data from
 * the customization service, using the ids in the active game state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndGameSkinsController : UIController
{
    [SerializeField] public EndGameSceneController endGameSceneController;
    [SerializeField] public EndGameLwfRendererController lwfCharacterRenderer;
    [SerializeField] public EndGameLwfRendererController lwfPetRenderer;
    [SerializeField] public GameObject characterPanel;
    [SerializeField] public GameObject petPanel;

    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    private void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a disabled controller gets no view
        // changes.
        endGameSceneController.OnEndGameViewChanged += HandleOnEndGameViewChanged;
    }

    private void OnDisable()
    {
        RemoveListeners();
    }

    private void OnDestroy()
    {
        RemoveListeners();
    }

    private void RemoveListeners()
    {
        endGameSceneController.OnEndGameViewChanged -= HandleOnEndGameViewChanged;
    }

    void HandleOnEndGameViewChanged(EndGameView view)
    {
        // Reacts only to GameResults. This is the view in which SetActiveView turns the character
        // and pet panels on.
        if (view == EndGameView.GameResults)
            DisplayCharacterAndPet();
    }

    void DisplayCharacterAndPet()
    {
        int characterId = GlobalServiceLocator.GameService.ActiveGameState.Me.CharacterId;
        CustomizationCharacterData characterData = GlobalServiceLocator.CustomizationService.GetCharacterData(characterId);
        Debug.LogFormat("End Game Screen loading '{0}'", characterData.PreviewFile);
        
        bool isAlive = GlobalServiceLocator.GameService.ActiveGameState.Me.IsAlive;
        // The second argument is true when the player is not alive at the end of the game.
        lwfCharacterRenderer.LoadCharacterLwf(characterData, !isAlive);

        int petId = GlobalServiceLocator.GameService.ActiveGameState.Me.PetId;
        // A negative pet id means there is no pet, so the pet panel is hidden and not loaded.
        if (petId > -1)
        {
            CustomizationPetData petData = GlobalServiceLocator.CustomizationService.GetPetData(petId);
            Debug.LogFormat("End Game Screen loading '{0}'", petData.PreviewFile);
            // The pet takes its mourning pose only when the player died and that pet's data allows
            // the pose.
            bool isPetMourning = !isAlive && petData.UseEndGameMourningPose;
            lwfPetRenderer.LoadPetLwf(petData, isPetMourning);
        }
        else
        {
            petPanel.SetActive(false);
        }
    }
}
