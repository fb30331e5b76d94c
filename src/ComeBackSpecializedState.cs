/*
 * Shows the come-back-tomorrow balloon for an already specialized brew and then waits. Once the
 * balloon assets load, the handler fills in the brew name and pops the balloon in. Advance returns
 * null until the loader is done and Progress differs from ProgressTarget, then defers to the base
 * class's cooldown handling.
 */
using UnityEngine;

using System;

public class ComeBackSpecializedState : BaseCauldronState
{
    /// <summary>
    /// When true, Enter starts the witch idle animation and bubbling sound itself.
    /// </summary>
    bool m_isInitializingNew;

    public ComeBackSpecializedState(CauldronViewController controller, CauldronStateContext context, bool isInitializingNew = false)
        : base(controller, context)
    {
        Debug.Log(
            string.Format(
                "Constructing ComeBackSpecializedState: Day ({0})  Cauldron ({1}): ",
                m_day,
                m_controller.GetCauldronName()
            )
        );

        m_isInitializingNew = isInitializingNew;

        InitializeTilesAndPanels();
    }

    public override void Enter()
    {
        Debug.Log("Entered ComeBackSpecializedState");

        base.Enter();

        if(m_isInitializingNew)
        {
            PlayWitchIdleAnimation();
            PlayCauldronBubblingSound();
        }
    }

    public override IState Advance(double time)
    {
        if(!IsLoaded())
        {
            return null;
        }

        // Nothing happens while progress equals its target. A change is handed to the shared
        // cooldown handling.
        if (m_cauldron.Progress != m_cauldron.ProgressTarget)
        {
            return AdvanceToStateOnCooldownExpResponseReceived();
        }

        return null;
    }

    public override void Exit()
    {
        Debug.Log("Exiting ComeBackSpecializedState");
        // Cleanup of the balloon panel and loader is left to the base state.
        base.Exit();
    }

    private void InitializeTilesAndPanels()
    {
        m_balloonPanel = new GameObject("ComeBackSpecializedBalloonPanel");
        m_balloonPanel.AddComponent<RectTransform>();

        CauldronXml.CauldronTile tileBalloon = GetTile("Balloon", "ComeBackTomorrowSpecialized");

        InitializeBalloonLoader(tileBalloon);
    }

    private void InitializeBalloonLoader(CauldronXml.CauldronTile tile)
    {
        m_handleProgressDelegateBalloon = new HandleProgressDelegate(HandleAssetProgressBalloon);
        m_loader = InitializeLoader(
            m_balloonPanel,
            tile,
            m_handleProgressDelegateBalloon,
            m_handleProgressDelegateBalloon
            );

        // This single loader decides when the state counts as loaded.
        m_totalAssetCount += tile.Assets.Count;
        m_loader.Load(tile);
    }

    private void HandleAssetProgressBalloon(XmlAssetLoader.XmlAssetEventData e)
    {
        PrintDebugMessage("ComeBackSpecializedState.comeBackSpecializedBalloon", m_loader);

        // On completion the handler unsubscribes from both events, fills {BREW_TYPE}, then pops
        // the balloon in, so the balloon appears only with its text already set.
        if (IsLoaderComplete(m_loader))
        {
            m_isLoaded = true;
            m_loader.OnLoad.RemoveListener(HandleAssetProgressBalloon);
            m_loader.OnFail.RemoveListener(HandleAssetProgressBalloon);

            m_loader.UpdateTextToken("{BREW_TYPE}", m_controller.GetCauldronName());

            m_controller.StartCoroutine(PopInPanel(m_loader, "ComeBackSpecializedBalloonPanel"));
        }
    }
}
