/*
 * Ends the cauldron cycle on screen. Once entered, it follows the witch movie frame by frame. When
 * the stirring loop reaches either edge, it plays the drain range and swaps the bubbling music for
 * a pouring sound. It then returns to empty idle and pops in the come-back balloon. After the
 * balloon loader settles, Advance moves to WarmupState only once the cooldown-expiry response has
 * been flagged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using static SalemLWF;
using LWF;

using Shop;
using static CauldronXml;

/// <summary>
/// ========================
/// ComeBackAllDoneState
/// ========================
/// </summary>
public class ComeBackAllDoneState : BaseCauldronState 
{
	public ComeBackAllDoneState(CauldronViewController controller, CauldronStateContext context) : base(controller, context)
	{
		Debug.Log("Constructing ComeBackAllDoneState");
		InitializeTilesAndPanels();
	}

	public override void Enter()
	{
		Debug.Log("Entered ComeBackAllDoneState");
		base.Enter();
		// Attached on Enter rather than in the constructor, so frame events only drive this state
		// after it is active.
		AttachWitchFrameHandler();
	}

	public override IState Advance(double time)
	{
		if (!IsLoaded())
		{
			return null;
		}

        return AdvanceToStateOnCooldownExpResponseReceived();
	}

	public override void Exit()
	{
		Debug.Log("Exiting ComeBackAllDoneState");
		base.Exit();
	}

	private void InitializeTilesAndPanels()
	{
		m_balloonPanel = new GameObject("ComeBackAllDoneBalloonPanel");
		m_balloonPanel.AddComponent<RectTransform>();
		CauldronTile comebackTile = GetTile("Balloon", "ComeBackAllDone");
		InitializeBalloonLoader(comebackTile);
	}

	private void AttachWitchFrameHandler()
	{
		Debug.Log("Attaching Witch Movie Frame Handler");
		if (m_context.WitchLwf != null)
		{
			m_context.WitchLwf.OnMovieFrame += OnWitchMovieFrame;
		}
	}

	private void DetachWitchMovieFrameHandler()
	{
		Debug.Log("Removing Witch Movie Frame Handler");
		if (m_context.WitchLwf != null)
		{
			m_context.WitchLwf.OnMovieFrame -= OnWitchMovieFrame;
		}
	}

	private void OnWitchMovieFrame(LWF.Movie movieClip)
	{
		// Stirring loops from 209 to 308 and back to 209. Draining therefore starts at whichever
		// loop edge is reached first.
		if (movieClip.currentFrame == (int)WitchFrames.STIRRING_END || movieClip.currentFrame == (int)WitchFrames.STIRRING_START)
		{
			Debug.Log("Witch is done stirring. Ready to empty cauldron");
			PlayDrainCauldronAnimation();
		}
		// 115 + 288 = 403, which lies inside the drain range of 391 to 434. The pouring sound
		// therefore starts partway through draining.
		if (movieClip.currentFrame == (int)WitchFrames.CAULDRON_FIRE_SOUND + 288)
		{
            m_controller.StopMusic("Sound/Cauldron/CauldronBubbling");
			Debug.Log("Playing cauldron emptying sound");
			m_controller.PlaySound("Sound/Cauldron/PotionPouring");
		}
		// At frame 434 the drain is over, so the empty idle loop starts and the balloon pops in.
		if (movieClip.currentFrame == (int)WitchFrames.DRAIN_CAULDRON_END)
		{
			PlayWitchEmptyIdleAnimation();
			m_controller.StartCoroutine(PopInPanel(m_loader, "ComeBackAllDoneBalloonPanel"));
		}
		// Frame 80 is the end of the empty idle loop started at frame 434. The handler therefore
		// detaches after that idle has played through once.
		if (movieClip.currentFrame == (int)WitchFrames.CAULDRON_EMPTY_IDLE_END)
		{
			DetachWitchMovieFrameHandler();
		}
	}

	private void PlayDrainCauldronAnimation()
	{
		Debug.Log("Playing drain the cauldron animation");
		PlayWitchAnimation(
			(int)WitchFrames.DRAIN_CAULDRON_START,
			(int)WitchFrames.DRAIN_CAULDRON_END,
			0,
			false
		);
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
		PrintDebugMessage("ComeBackAllDoneState.ComeBackAllDoneBalloon", m_loader);
		
		// Loading only marks the state as loaded. The balloon is popped in later, when draining
		// ends.
		if (IsLoaderComplete(m_loader))
		{
			m_isLoaded = true;
			m_loader.OnLoad.RemoveListener(HandleAssetProgressBalloon);
			m_loader.OnFail.RemoveListener(HandleAssetProgressBalloon);
		}
	}
}
