using UnityEngine;

/// <summary>
/// Cauldron state to inform the user to come back soon, but in this case, this is used for the
/// current rewards overview. This DOES NOT take care of the case when we're sold out. We handle
/// this by the CauldronSoldOutState object.
/// </summary>
public class BackSoSoonSpecializedState : BaseCauldronState {

    // Cauldron state constructor.
    public BackSoSoonSpecializedState(CauldronViewController controller, CauldronStateContext context) :
        base(controller, context) {
        Debug.Log(string.Format("Constructing BackSoSoonSpecializedState: Day ({0})  Cauldron ({1}): ",
            m_day, m_controller.GetCauldronName()));

        InitializeTilesAndPanels();
    }

    // Called when we enter this state
    public override void Enter() {
        Debug.Log("Entered BackSoSoonSpecializedState");
        base.Enter();

        PlayWitchIdleAnimation();
        PlayCauldronBubblingSound();
    }

    // Return the next state that we want to advance to
    public override IState Advance(double time) {
        if (!IsLoaded()) {
            return null;
        }

        return AdvanceToStateOnCooldownExpResponseReceived();
    }

    // Called when we exit this state
    public override void Exit() {
        Debug.Log("Exiting BackSoSoonSpecializedState");
        base.Exit();
    }

    // Do the one-time setup of the loaders and the panels they load them into.
    private void InitializeTilesAndPanels() {
        m_balloonPanel = new GameObject("BackSoSoonSpecializedBalloonPanel");
        m_balloonPanel.AddComponent<RectTransform>();

        CauldronXml.CauldronTile cauldronTileRewards =
            GetTile("Balloon", "BackSoSoonSpecialized");
        InitializeBalloonLoader(cauldronTileRewards);
    }

    // Set up our loaders.
    private void InitializeBalloonLoader(CauldronXml.CauldronTile tile) {
        m_handleProgressDelegateBalloon = new HandleProgressDelegate(HandleAssetProgressBalloon);
        m_loader = InitializeLoader(m_balloonPanel, tile, m_handleProgressDelegateBalloon,
            m_handleProgressDelegateBalloon);
        m_totalAssetCount += tile.Assets.Count;
        m_loader.Load(tile);
    }

    // Asset load handler.
    private void HandleAssetProgressBalloon(XmlAssetLoader.XmlAssetEventData e) {
        PrintDebugMessage("BackSoSoonSpecializedState.BackSoSoonSpecializedBalloon", m_loader);

        if (IsLoaderComplete(m_loader)) {                    
            m_isLoaded = true;
            m_loader.OnLoad.RemoveListener(HandleAssetProgressBalloon);
            m_loader.OnFail.RemoveListener(HandleAssetProgressBalloon);
            m_loader.UpdateTextToken("{BREW_TYPE}", m_controller.GetCauldronName(), false);
            m_controller.StartCoroutine( PopInPanel(m_loader, "BackSoSoonSpecializedBalloonPanel") );
        }
    }
}
