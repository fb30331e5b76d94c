/*
 * Shows the idle witch with a single balloon tile. The constructor builds the panel and starts its
 * load, and the progress handler pops the balloon in as soon as the loader completes. Advance
 * waits on m_isLoaded, which that handler sets, before handing off to the shared cooldown response
 * check.
 */
using UnityEngine;
using LWF;

// This state represents all the assets, logic and animations associated
// with a cauldron when all cauldrons and dailies are complete.
//
// Description: This is the idle animation with a balloon that appears when the
// current cauldron is complete.
//
// Exit Conditions: Once loaded, the state advances when the cooldown expiry
// response is received.

public class WelcomeAllDoneState : BaseCauldronState
{
    public WelcomeAllDoneState(
        CauldronViewController controller,
        CauldronStateContext context
    ) : base(controller, context)
    {
        Debug.Log("Constructing WelcomeAllDoneState");
        InitializeTilesAndPanels();
    }

    public override void Enter()
    {
        Debug.Log("Entered WelcomeAllDoneState");
        base.Enter();
        PlayWitchIdleAnimation();
    }

    public override IState Advance(double time)
    {
        if (!IsLoaded())
        {
            return null;
        }
 
        return AdvanceToStateOnCooldownExpResponseReceived(false);
    }

    public override void Exit()
    {
	    Debug.Log("Exiting WelcomeAllDoneState");
        base.Exit();
    }

    private void InitializeTilesAndPanels()
    {   
        // The panel, loader and delegate fields are inherited from BaseCauldronState rather than
        // declared here.
        m_balloonPanel = new GameObject("WelcomeAllDoneBalloonPanel");
        m_balloonPanel.AddComponent<RectTransform>();

        CauldronXml.CauldronTile tileWelcomeAllDoneBalloon = 
            GetTile(
                "Balloon", 
                "WelcomeAllDone");

        InitializeBalloonLoader(tileWelcomeAllDoneBalloon);
    }

    // Initialize the asset loaders and register handlers for each one.
    private void InitializeBalloonLoader(CauldronXml.CauldronTile tile) 
    {   
        m_handleProgressDelegateBalloon =
            new HandleProgressDelegate(
                HandleAssetProgressBalloon);
        
         // The same handler is registered for both load and fail events, so it also runs for
         // assets that fail.
         m_loader = 
            InitializeLoader(
                m_balloonPanel, 
                tile, 
                m_handleProgressDelegateBalloon,
                m_handleProgressDelegateBalloon);
        
        // No preload bar is shown here; the count is only added to m_totalAssetCount.
        m_totalAssetCount += tile.Assets.Count;
        
        m_loader.Load(tile);
    }

    // XML Tiled Asset Loaders.
    private void HandleAssetProgressBalloon(XmlAssetLoader.XmlAssetEventData e) 
    {
        PrintDebugMessage("WelcomeAllDoneState.WelcomeAllDoneBalloon", m_loader);

        if (IsLoaderComplete(m_loader))
        {
            m_isLoaded = true;

            m_loader.OnLoad.RemoveListener(
                HandleAssetProgressBalloon);

            m_loader.OnFail.RemoveListener(
                HandleAssetProgressBalloon);
                      
            // The pop-in starts when loading completes rather than from Advance. Because
            // WarmupState waits for IsLoaded before switching, the balloon can appear before Enter
            // runs.
            m_controller.StartCoroutine(
                PopInPanel(
                    m_loader, 
                    "WelcomeAllDoneBalloonPanel",
                    0.2f,
                    float.NaN,
                    string.Empty)
            );
        }
    }
}
