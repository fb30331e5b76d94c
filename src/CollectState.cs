/*
 * Shows the collect balloon while the brew waits to be collected, then moves to AwardState after
 * the cauldron reports complete. The constructor starts loading the "Balloon" tile filtered by
 * "Collect". When the loader settles, the state is marked loaded, the {BREW_TYPE} token becomes
 * the cauldron name and the panel pops in.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using static SalemLWF;
using LWF;

using Shop;
using static CauldronXml;

/// <summary>
/// ========================
/// CollectState
/// ========================
/// </summary>
public class CollectState : BaseCauldronState
{
	/// <summary>
	/// When true, Enter starts the witch idle movie and the bubbling music itself.
	/// </summary>
	private bool m_isInitializingNew;
	/// <summary>
	/// Set when the pop-in starts and cleared only after PopOutCollectBalloon finishes. Advance
	/// will not hand over while it is set.
	/// </summary>
	private bool m_isBalloonDisplayed;

	public CollectState(CauldronViewController controller, CauldronStateContext context, bool isInitializingNew = false) : base(controller, context)
	{
		Debug.Log(string.Format("Constructing CollectState: Day ({0})  Cauldron ({1}): ", m_day, m_controller.GetCauldronName()));
		m_isInitializingNew = isInitializingNew;
		InitializeTilesAndPanels();
	}

	public override void Enter()
	{
		Debug.Log("Entered CollectState");
		base.Enter();

        if (m_isInitializingNew)
        {
            PlayWitchIdleAnimation();
            PlayCauldronBubblingSound();
        }
	}

	public override IState Advance(double time)
	{
		if (!IsLoaded())
		{
			return null;
		}

		// Completion takes several ticks. This tick only raises the flag. The next tick builds
		// AwardState and starts the pop-out. A later tick returns AwardState once it has loaded
		// and the balloon is gone.
		if (m_cauldron.IsComplete && !m_isReadyToMoveToNextState)
		{
			Debug.Log("CollectState.Advance CauldronIsComplete");
			m_isReadyToMoveToNextState = true;
		}
		else if (m_isReadyToMoveToNextState)
		{
			Debug.Log("CollectState.Advance ReadyToMoveToNextState");
			// This check stops AwardState and the pop-out from being created again on later ticks.
			if (m_nextState == null)
			{
                if (m_cauldron.IsComplete)
                {
                    m_nextState = new AwardState(m_controller, m_context);
                }
                m_controller.StartCoroutine(PopOutCollectBalloon());
			}

			if (m_nextState.IsLoaded() && !m_isBalloonDisplayed)
			{
			    return m_nextState;
			}
		}

		return null;
	}

    public IEnumerator PopOutCollectBalloon()
    {
        yield return m_controller.StartCoroutine(PopOutPanel(m_loader, "CollectBalloonPanel", 0.3f));
        m_isBalloonDisplayed = false;
    }

	public override void Exit()
	{
		Debug.Log("Exiting CollectState");
		base.Exit();
	}
	
	private void InitializeTilesAndPanels()
	{
		m_balloonPanel = new GameObject("CollectBalloonPanel");
		m_balloonPanel.AddComponent<RectTransform>();
		CauldronTile balloonTile = GetTile("Balloon", "Collect");
		InitializeBalloonLoader(balloonTile);
	}

	private void InitializeBalloonLoader(CauldronTile tile)
	{
		m_handleProgressDelegateBalloon = (XmlAssetLoader.XmlAssetEventData e) => HandleAssetProgressBalloon(e);
		m_loader = InitializeLoader(m_balloonPanel, tile, m_handleProgressDelegateBalloon, m_handleProgressDelegateBalloon);

		m_totalAssetCount += tile.Assets.Count;

		m_loader.Load(tile);
	}

	private void HandleAssetProgressBalloon(XmlAssetLoader.XmlAssetEventData e)
	{
		PrintDebugMessage("CollectState.collectBalloon", m_loader);
		
		if (IsLoaderComplete(m_loader))
		{
			m_isLoaded = true;
			m_loader.OnLoad.RemoveListener(HandleAssetProgressBalloon);
			m_loader.OnFail.RemoveListener(HandleAssetProgressBalloon);
			// The name is filled in before the pop-in starts, so it is already correct as the
			// balloon appears.
			m_loader.UpdateTextToken("{BREW_TYPE}", m_controller.GetCauldronName());
			m_controller.StartCoroutine(PopInPanel(m_loader, "CollectBalloonPanel"));
			m_isBalloonDisplayed = true;
		}
	}
	
}
