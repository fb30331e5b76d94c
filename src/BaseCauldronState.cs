/*
 * Base state for the cauldron screen's state machine. The constructor takes the service's current
 * cauldron, the controller and the shared context, and works out the day flags from the cauldron's
 * progress. Subclasses build a balloon GameObject and pass it to InitializeLoader. They mark
 * themselves loaded once that loader has settled every asset, and they return their successor from
 * Advance, where null means stay. Movies play through PlayClip, while the pop coroutines tween
 * named panels in and out. Balloon clicks return through HandleXmlAssetActivation to the purchase
 * and collect handlers, and Exit removes the loader's assets and the balloon panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

using static SalemLWF;
using LWF;

using Shop;
using static CauldronXml;

using System.Linq;

/// <summary>
/// ========================
/// BaseCauldronState
/// ========================
/// </summary>
public class BaseCauldronState : IState
{
	/// <summary>
	/// Interrupt compares the ToString() of whatever payload it receives against this token to
	/// decide on shutdown.
	/// </summary>
	public static readonly string KILL_CAULDRON_TOKEN = "KillCauldron";

	/// <summary>
	/// Potion movie frames that PlayPotionSoundsWhenReady matches by exact equality to fire each
	/// sound.
	/// </summary>
	protected enum PotionFrames
	{
		POTION_APPEAR = 2,
		POTION_OPEN = 25,
		POTION_POURING = 45,
		POTION_CLOSE = 67,
		SPINNING_COIN_SOUND = 88
	}

	/// <summary>
	/// Witch movie frames. START/END pairs are passed to PlayWitchAnimation as start, end and loop
	/// frames, and single values are compared against the current frame in frame handlers.
	/// SUMMON_POTION_SUBSEQ_END and AWARD_FINISHED_START share 390, which C# enums allow.
	/// </summary>
	protected enum WitchFrames
	{
		CAULDRON_EMPTY_IDLE_START = 0,
		CAULDRON_EMPTY_IDLE_END = 80,
		SUMMON_POTION_START = 81,
		FINGERSNAP_SOUND = 110,
		FILL_CAULDRON_START = 112,
		CAULDRON_FIRE_SOUND = 115,
		CAULDRON_BUBBLING_START = 190,
		SUMMON_POTION_END = 208,
		STIRRING_START = 209,
		STIRRING_END = 308,
		SUMMON_POTION_SUBSEQ_START = 309,
		SUBSEQ_FINGERSNAP_SOUND = 338,
		SUMMON_POTION_SUBSEQ_END = 390,
		AWARD_FINISHED_START = 390,
		DRAIN_CAULDRON_START = 391,
		DRAIN_CAULDRON_END = 434
	}

	protected enum CauldronAwardFrames
	{
		SMOKE_SOUND = 1,
		SHOW_AWARD = 55,
		FANFARE = 70
	}

	protected enum DailyAwardFrames
	{
		SHOW_MP_BIG_DISPLAY = 70,
		UPDATE_MP = 88,
		DING_SOUND = 88
	}

	protected CauldronViewController m_controller;
	protected CauldronStateContext m_context;
	protected Cauldron m_cauldron;
	protected StateMachine m_FSM;

	protected GameObject m_innerPanel;
	/// <summary>
	/// Successor built ahead of time by a subclass, so Advance can wait on its IsLoaded before
	/// handing it over.
	/// </summary>
	protected IState m_nextState;

	// Loaders
	protected GameObject m_balloonPanel;

	/// <summary>
	/// Kept in a field so that one delegate instance serves as both the load and the fail callback
	/// passed to InitializeLoader.
	/// </summary>
	protected HandleProgressDelegate m_handleProgressDelegateBalloon;

	protected delegate void HandleProgressDelegate(XmlAssetLoader.XmlAssetEventData e);

	/// <summary>
	/// The state's single balloon loader. Exit cleans it up through RemoveLoaders.
	/// </summary>
	protected XmlAssetLoader m_loader;

	// Constants
	protected const string ROOT = "_root.";
	/// <summary>
	/// Evaluates to "_root.CauldronEmptyIdle".
	/// </summary>
	protected const string WITCH_MOVIE_INSTANCE = ROOT + "CauldronEmptyIdle";

	// Properties
	protected int m_day;
	/// <summary>
	/// Running sum of asset counts for the tiles handed to this state's loaders.
	/// </summary>
	protected int m_totalAssetCount;

	/// <summary>
	/// Subclasses set this once their loader has settled. Their Advance returns null until then,
	/// and other states poll it through IsLoaded before switching.
	/// </summary>
	protected bool m_isLoaded;
	protected bool m_isReadyToMoveToNextState;
	protected bool m_isNewCauldron;
	protected bool m_isLastDay;
	protected bool m_isReadyToCollect;
	protected bool m_isAnimFinished;

	// Constructor
	public BaseCauldronState(CauldronViewController controller, CauldronStateContext context)
	{
		m_cauldron = GlobalServiceLocator.CauldronService.CurrentCauldron;
		m_controller = controller;
		m_context = context;
		m_FSM = m_controller.cauldronFSM;
		m_innerPanel = m_controller.innerPanel;
		// Progress is converted to a 1-based day. Progress 0 gives day 1, which is a new cauldron.
		// Progress 6 gives day 7, the last day. Progress 7 gives day 8, which is past 7, so the
		// cauldron is ready to collect.
		m_day = m_cauldron.Progress + 1;
		m_isNewCauldron = (m_day == 1);
		m_isLastDay = (m_day == 7);
		m_isReadyToCollect = (m_day > 7);
	}

	// Enter
	public virtual void Enter()
	{
		Reset();
	}

    public virtual IState Advance(double time)
    {
        return null;
    }

    /// <summary>
    /// Method for handling the rare case where the cooldown has ended, but the game 
    /// was not running when the response was received. Can use a Boolean parameter to
    /// determine whether or not the flag that determines the state from the previous 
    /// session should be reset.
    /// </summary>
    /// <param name="resetCooldownFlag"></param>
    /// <returns>WarmupState || null </returns>
    protected IState AdvanceToStateOnCooldownExpResponseReceived(bool resetCooldownFlag = false)
    {
        // Both conditions must hold: no cooldown time left, and the cauldron flagged as having
        // received the cooldown-expiry response. If either fails, the method returns null and the
        // caller stays put.
        if (GlobalServiceLocator.CauldronService.CooldownTimeRemaining <= 0f && m_cauldron.DataUpdatedByCooldownExpFlag == CauldronConstants.COOLDOWN_RESPONSE_RECEIVED)
        {
            GlobalServiceLocator.CauldronService.CurrentCauldron.DataUpdatedByCooldownExpFlag = CauldronConstants.COOLDOWN_UNSET;
            // This stops coroutines hosted on the controller, such as pop-outs and delay waits.
            // Tween-ins started on a panel's own pop controller are hosted there and are not
            // stopped by this call.
            m_controller.StopAllCoroutines();
            IState nextState = new WarmupState(m_controller, m_context);
            UnityEngine.Debug.LogFormat("Cauldron Cooldown Expired - advancing to {0}", GetStateName(nextState));

            if (resetCooldownFlag)
            {
                m_cauldron.DataUpdatedByCooldownExpFlag = CauldronConstants.COOLDOWN_UNSET;
            }

            return nextState;
        }

        return null;
    }

	/// <summary>
	/// Any payload whose ToString() equals KILL_CAULDRON_TOKEN moves to ShutdownState. Every other
	/// payload returns null, which leaves the current state in place.
	/// </summary>
	public virtual IState Interrupt<T>(T interruptData)
	{
		if (interruptData.ToString() == KILL_CAULDRON_TOKEN)
		{
			IState nextState = new ShutdownState(m_controller, m_context);
			return nextState;
		}

		return null;
	}

	// Exit
	public virtual void Exit()
	{
        // m_loader may be null or already destroyed here. CleanupLoader skips it in either case.
        RemoveLoaders(new XmlAssetLoader[] { m_loader });
        DestroyObjects(m_balloonPanel);
    }

    public virtual bool IsLoaded()
	{
		return m_isLoaded;
    }

 	protected void Reset()
	{
	}
	
	public virtual string GetStateName(IState state)
	{
		return state.GetType().Name;
	}

	/// <summary>
	/// An empty id returns null. With a filter, the definitions with this id are narrowed to the
	/// last one whose filter matches. Without a filter, the last definition with the id wins. In
	/// both cases, later definitions override earlier duplicates.
	/// </summary>
	protected CauldronTile GetTile(string id, string filter = "")
	{
		if (id.Length < 1)
		{
			return null;
		}
		if (filter.Length > 0)
		{
			return m_context.Tiles.CauldronTileDefinition.FindAll(a => ((CauldronTileDefinition)a).Id == id).FindLast(a => ((CauldronTileDefinition)a).Filter == filter).CauldronTile;
		}
		else
		{
			return m_context.Tiles.CauldronTileDefinition.FindLast(a => ((CauldronTileDefinition)a).Id == id).CauldronTile;
		}
	}

	protected SalemLWF GetMovieClipFromLoader (XmlAssetLoader loader)
	{
		// The true argument includes inactive children, so the movie is found even while its
		// object is hidden.
		return loader.targetTransform.gameObject.GetComponentInChildren<SalemLWF>(true);
	}

	/// <summary>
	/// Reactivates the target if HideAnimation switched it off, shows the loader's assets, then
	/// plays its movie once with PlayClip's default frames.
	/// </summary>
	protected virtual void PlayOneShotAnimation(XmlAssetLoader loader)
	{
		if (!loader.targetTransform.gameObject.activeInHierarchy)
		{
			loader.targetTransform.gameObject.SetActive(true);
		}

		loader.ShowAllAssets();

		SalemLWF lwf = GetMovieClipFromLoader(loader);
		PlayClip(lwf);
	}

	/// <summary>
	/// Same activation steps as PlayOneShotAnimation, but the movie loops over the given frame
	/// range.
	/// </summary>
	protected virtual void PlayLoopingAnimation(XmlAssetLoader loader, int startFrame = 0, int endFrame = -1, int loopFrame = 0)
	{
		if (!loader.targetTransform.gameObject.activeInHierarchy)
		{
			loader.targetTransform.gameObject.SetActive(true);
		}

		loader.ShowAllAssets();

		SalemLWF lwf = GetMovieClipFromLoader(loader);
		PlayClip(lwf, startFrame, endFrame, loopFrame, true);
	}

	/// <summary>
	/// Only the witch loader's target is reactivated here. The witch movie itself comes from the
	/// context rather than from a loader lookup.
	/// </summary>
	protected virtual void PlayWitchAnimation (int startFrame, int endFrame, int loopFrame, bool looping)
	{
		Debug.LogFormat("Playing Witch Animation: startFrame({0}) endFrame({1}) loopFrame({2}) looping({3})", startFrame, endFrame, loopFrame, looping);

		if (!m_context.XmlAssetLoaderWitch.targetTransform.gameObject.activeInHierarchy)
		{
			m_context.XmlAssetLoaderWitch.targetTransform.gameObject.SetActive(true);
		}

		PlayClip(m_context.WitchLwf, startFrame, endFrame, loopFrame, looping);
	}

	/// <summary>
	/// An empty cauldron is shown on day 1 or after completion. Otherwise the stirring range plays,
	/// frames 209 to 308, looping back to 209.
	/// </summary>
	protected virtual void PlayWitchIdleAnimation()
	{
		if (m_isNewCauldron || m_cauldron.IsComplete)
		{
			PlayWitchEmptyIdleAnimation();
		}
		else
		{
			Debug.Log("Playing Witch Idle animation subsequent day");
			PlayWitchAnimation((int)WitchFrames.STIRRING_START, (int)WitchFrames.STIRRING_END, (int)WitchFrames.STIRRING_START, true);
		}
	}

	protected virtual void PlayWitchEmptyIdleAnimation()
	{
		Debug.Log("Playing Witch Idle animation empty cauldron");
		PlayWitchAnimation (
			(int)WitchFrames.CAULDRON_EMPTY_IDLE_START,
			(int)WitchFrames.CAULDRON_EMPTY_IDLE_END,
			(int)WitchFrames.CAULDRON_EMPTY_IDLE_START,
			true
		);
	}

	/// <summary>
	/// Plays frames 309 to 390 once, without looping.
	/// </summary>
	protected virtual void PlayWitchSummoningWhileStirringAnimation()
	{
		Debug.Log("Playing witch summoning while stirring animation");
		
		PlayWitchAnimation (
			(int)WitchFrames.SUMMON_POTION_SUBSEQ_START,
			(int)WitchFrames.SUMMON_POTION_SUBSEQ_END,
			0,
			false
		);
	}

	/// <summary>
	/// Must be paired with StopDazzleAnimation. The appear sound is started as looping music, so it
	/// keeps playing until StopMusic is called with the same path.
	/// </summary>
	protected void PlayDazzleAnimation()
	{
		Debug.Log("Playing wait dazzle animation");		
		PlayLoopingAnimation(m_context.XmlAssetLoaderPresummonDazzle);
		Debug.Log("Playing dazzle sound looping");
		m_controller.PlayMusic("Sound/Cauldron/PotionAppear");
	}

	protected void StopDazzleAnimation()
	{
		Debug.Log("Stopping wait dazzle animation");
		HideAnimation(m_context.XmlAssetLoaderPresummonDazzle);
		Debug.Log("Stopping dazzle sound looping");
		m_controller.StopMusic("Sound/Cauldron/PotionAppear");
	}

	/// <summary>
	/// A null movie is ignored without logging, so callers can pass a context movie that has not
	/// been resolved.
	/// </summary>
	protected void PlayClip(SalemLWF lwf, int startFrame = 0, int endFrame = -1, int loopFrame = 0, bool looping = false)
	{
		if (lwf != null)
		{
            Debug.LogFormat("Playing clip: {0} | startFrame({1}) endFrame({2}) loopFrame({3}) looping({4})", lwf.name, startFrame, endFrame, loopFrame, looping);
            lwf.Play(startFrame, endFrame, loopFrame, looping);
		}
	}

	/// <summary>
	/// Meant to run on every frame of the potion movie. A sound fires only on the exact frame
	/// listed, and SPINNING_COIN_SOUND is not matched here.
	/// </summary>
	protected void PlayPotionSoundsWhenReady(LWF.Movie movieClip)
	{
		if (movieClip.currentFrame == (int)PotionFrames.POTION_APPEAR)
		{
			Debug.Log("Playing potion appearing sound");
			m_controller.PlaySound("Sound/Cauldron/PotionAppear");
		}
		else if (movieClip.currentFrame == (int)PotionFrames.POTION_OPEN)
		{
			Debug.Log("Playing potion opening sound");
			m_controller.PlaySound("Sound/Cauldron/PotionOpen");
		}
		else if (movieClip.currentFrame == (int)PotionFrames.POTION_POURING)
		{
			Debug.Log("Playing potion pouring sound");
			m_controller.PlaySound("Sound/Cauldron/PotionPouring");
		}
		else if (movieClip.currentFrame == (int)PotionFrames.POTION_CLOSE)
		{
			Debug.Log("Playing potion closing sound");
			m_controller.PlaySound("Sound/Cauldron/PotionClose");
		}
	}

	protected void PlayCauldronBubblingSound()
	{
		Debug.Log("Playing cauldron bubbling sound");
		m_controller.PlayMusic("Sound/Cauldron/CauldronBubbling");
	}

	/// <summary>
	/// Only deactivates the target. Its assets stay loaded, and the Play methods switch it back on.
	/// </summary>
	protected virtual void HideAnimation(XmlAssetLoader  loader)
	{
		loader.targetTransform.gameObject.SetActive(false);
	}

    /// <summary>
    /// Finds the named child panel and adds a pop controller if it lacks one. It then shows the
    /// loader's assets, plays the optional sound and waits for the tween-in. The NaN default means
    /// no trailing wait, so passing 1.5 adds a 1.5-second wait after the tween. If no child has
    /// that name, nothing is shown or played.
    /// </summary>
    public IEnumerator PopInPanel(XmlAssetLoader loader, string panelName, float lerpTime = 0.2f, float delayTimeAtEnd = Single.NaN, string sound = "")
    {
        Transform panel = loader.gameObject.transform.Find(panelName);
        if (panel != null)
        {

            CauldronBalloonPopController popController;
            if (panel.gameObject.GetComponent<CauldronBalloonPopController>() == null)
            {
                popController = panel.gameObject.AddComponent<CauldronBalloonPopController>();
            }
            else
            {
                popController = panel.gameObject.GetComponent<CauldronBalloonPopController>();
            }

            loader.ShowAllAssets();

            if (sound.Length > 0)
            {
                Debug.LogFormat("Playing sound {0}", sound);
                m_controller.PlaySound(sound);
            }

            // The tween-in is hosted on the pop controller, while the trailing delay is hosted on
            // the view controller. Because of this, the controller's StopAllCoroutines cancels
            // only the delay.
            yield return popController.StartCoroutine(popController.TweenIn(panelName, lerpTime));

            if (!Single.IsNaN(delayTimeAtEnd))
            {
                yield return m_controller.StartCoroutine(popController.TweenDelay(delayTimeAtEnd));
            }
        }

        yield break;
    }

    /// <summary>
    /// Unlike PopInPanel, this does not add a pop controller. A panel that never popped in still
    /// plays the sound but has no tween and no delay.
    /// </summary>
    public IEnumerator PopOutPanel(XmlAssetLoader loader, string panelName, float lerpTime = 0.3f, float delayTimeAtEnd = Single.NaN, string sound = "")
    {

        Transform panel = loader.gameObject.transform.Find(panelName);
        if (panel != null)
        {

            if (sound.Length > 0)
            {
                Debug.LogFormat("Playing sound {0}", sound);
                m_controller.PlaySound(sound);
            }

            CauldronBalloonPopController popController = panel.gameObject.GetComponent<CauldronBalloonPopController>();
            if (popController != null)
            {
                yield return m_controller.StartCoroutine(popController.TweenOut(panelName, lerpTime));

                if (!Single.IsNaN(delayTimeAtEnd))
                {
                    yield return m_controller.StartCoroutine(popController.TweenDelay(delayTimeAtEnd));
                }
            }
        }
    }

    /// <summary>
    /// Adds a pop controller if needed, only so it can supply TweenDelay. The wait is hosted on the
    /// view controller, and a missing panel ends the wait immediately.
    /// </summary>
    public IEnumerator Delay(XmlAssetLoader loader, string panelName, float delay = 0.3f)
    {
        Transform panel = loader.gameObject.transform.Find(panelName);
        if (panel != null)
        {
            CauldronBalloonPopController popController;
            if (panel.gameObject.GetComponent<CauldronBalloonPopController>() == null)
            {
                popController = panel.gameObject.AddComponent<CauldronBalloonPopController>();
            }
            else
            {
                popController = panel.gameObject.GetComponent<CauldronBalloonPopController>();
            }

            if (popController != null)
            {
                yield return m_controller.StartCoroutine(popController.TweenDelay(delay));
            }
        }
    }

    /// <summary>
    /// Works on a Transform directly. It activates the panel's GameObject instead of calling
    /// ShowAllAssets and uses the panel's own name as the tween key.
    /// </summary>
    public IEnumerator PopInPrefab(Transform panel, float lerpTime = 0.2f, float delayTimeAtEnd = Single.NaN, string sound = "")
	{
		if (panel != null)
		{
			CauldronBalloonPopController popController;
			if (panel.gameObject.GetComponent<CauldronBalloonPopController>() == null)
			{
				popController = panel.gameObject.AddComponent<CauldronBalloonPopController>();
			}
			else
			{
				popController = panel.gameObject.GetComponent<CauldronBalloonPopController>();
			}

			panel.gameObject.SetActive(true);

			if (sound.Length > 0)
			{
				Debug.LogFormat("Playing sound {0}", sound);
				m_controller.PlaySound(sound);
			}

			yield return popController.StartCoroutine(popController.TweenIn(panel.name, lerpTime));

			if (!Single.IsNaN(delayTimeAtEnd))
			{
				yield return m_controller.StartCoroutine(popController.TweenDelay(delayTimeAtEnd));
			}
		}

		yield break;
	}

    /// <summary>
    /// Mirror of PopOutPanel for a Transform. With no pop controller on the panel, only the sound
    /// plays.
    /// </summary>
    public IEnumerator PopOutPrefab(Transform panel, float lerpTime = 0.2f, float delayTimeAtEnd = Single.NaN, string sound = "")
	{
		if (panel != null)
		{
			if (sound.Length > 0)
			{
				Debug.LogFormat("Playing sound {0}", sound);
				m_controller.PlaySound(sound);
			}

			CauldronBalloonPopController popController = panel.gameObject.GetComponent<CauldronBalloonPopController>();
			if (popController != null)
			{
				yield return m_controller.StartCoroutine(popController.TweenOut(panel.name, lerpTime));

				if (!Single.IsNaN(delayTimeAtEnd))
				{
					yield return m_controller.StartCoroutine(popController.TweenDelay(delayTimeAtEnd));
				}
			}
		}
	}

	public void HandleXmlAssetActivation(XmlAssetLoader.XmlAssetEventData eventData)
	{
		// Each activation carries an action name and a data string. Actions not listed below are
		// ignored.
		string action = eventData.assetEvent.action;
		string data = eventData.assetEvent.data;
		Debug.LogFormat("Cauldron : Handle event '{0}'", action);

		switch (action)
		{
			// Balloons
			case "PurchasePotion":
				onPurchasePotionClick(data);
				break;
			case "PurchasePotionConfirmation":
				onPurchasePotionConfirmationClick(data);
				break;
			case "PurchasePotionConfirmationCancel":
				onPurchasePotionConfirmationCancelClick(data);
				break;
			case "Collect":
				onCollectClick(data);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// eventData holds "productId,potionId,bucketId" separated by commas. For example, "p,3,b"
	/// gives product "p", potion "3" and bucket "b". An empty whole string, potion field or bucket
	/// field ends the click with a log.
	/// </summary>
	public void onPurchasePotionClick(string eventData)
	{
		Debug.Log("onPurchasePotionClick eventData: " + eventData);

		if (eventData.Length < 1)
		{
			Debug.Log("Bad data in eventData passed to onPurchasePotionClick()");
			return;
		}

		string[]    separator = eventData.Split(',');
		string      productId = separator[0];
		string      potionId = separator[1];
		string      bucketId = separator[2];

		if (potionId.Length < 1)
		{
			Debug.LogWarning("Bad PotionId in eventData passed to onPurchasePotionClick()");
			return;
		}

		if (bucketId.Length < 1)
		{
			Debug.LogWarning("Bad BucketId in eventData passed to onPurchasePotionClick()");
			return;
		}

		// Any potion id other than the string "5" must appear in the current cauldron's Potions
		// list. If it does not, an error sound and an auto-closing warning dialog end the click
		// before any purchase.
		if (potionId != Convert.ToString(5U) && !GlobalServiceLocator.CauldronService.CurrentCauldron.Potions.Contains(Convert.ToInt32(potionId)))
		{
			m_controller.PlaySound("Sound/Common/Error");
			string  errmsg = m_controller.l10n("GUI_CAULDRON_ALREADY_OWNED");
			m_controller.ShowDialog(errmsg, DialogDetails.IconType.WARNING, DialogDetails.Preset.OK).AutoClose();
			return;
		}

		m_controller.PlaySound("Sound/Common/ClickSound2");

		// Free product: a non-premium user is shown an ad first, and then the purchase is
		// requested straight away.
		if (productId == CauldronConstants.FREE_POTION_PRODUCT_ID)
		{
			// check to see if the user is premium. if they are, pay no ransom!
			if (!GlobalServiceLocator.UserService.IsPremiumUser())
			{
				// give 'em some ads
				Advertisement.Show();
			}

			GlobalServiceLocator.CauldronService.PurchasePotion(productId);
		}
		else
		{
			// Paid product: nothing is bought here. The three ids are stored on the current
			// cauldron to await a confirmation click.
			GlobalServiceLocator.CauldronService.CurrentCauldron.PurchaseConfirmationProductId = productId;
			GlobalServiceLocator.CauldronService.CurrentCauldron.PurchaseConfirmationPotionId = potionId;
			GlobalServiceLocator.CauldronService.CurrentCauldron.PurchaseConfirmationBucketId = bucketId;
		}
	}

	public void onPurchasePotionConfirmationClick(string eventData)
	{
		m_controller.PlaySound("Sound/Common/ClickSound2");
		if (eventData.Length < 1)
		{
			Debug.LogError("Missing data in eventData passed to onPurchasePotionConfirmationClick()");
			return;
		}

		// Here eventData is the product id itself, not the comma list used by
		// onPurchasePotionClick.
		string productId = eventData;
		int temppotionId = -1;

		Dictionary<int, CommonItemData> potions = GlobalServiceLocator.ShopService.GetCommonData(CategoryType.Potion);
		
		// Loop through all potions looking at the PaidProductId
		foreach (CommonItemData potion in potions.Values)
		{

			if (potion.PaidProductId == productId)
			{
				temppotionId = potion.id;
				break;
			}
		}

		if (temppotionId == -1)
		{
			Debug.LogErrorFormat("Unable to find a matching potion in Shop for product ID: {0}", productId);
			return;
		}

		CommonItemData potionToPurchase = GlobalServiceLocator.ShopService.GetCommonData(CategoryType.Potion).GetValue(temppotionId, null);
		// The purchase goes ahead only if the user can pay in TownPoints. Otherwise a YES_NO
		// dialog opens, and its button value 3 sends the player to the shop.
		if (GlobalServiceLocator.UserService.HasEnoughCurrencyForPurchase(potionToPurchase, CurrencyType.TownPoints))
		{
			GlobalServiceLocator.CauldronService.PurchasePotion(productId);
		}
		else
		{
			DialogController dialog = m_controller.ShowDialog(
					m_controller.l10n("GUI_NOT_ENOUGH_TOWN_POINTS"),
					m_controller.l10n("GUI_NOT_ENOUGH_TOWN_POINTS_EXT"),
					DialogDetails.IconType.DEFAULT,
					DialogDetails.Preset.YES_NO
					).AutoClose();

			dialog.OnButtonActivated += delegate(int button) {

				if (button == 3)
				{
					this.m_controller.NavigateToShop();
				}
			};
		}
	}
	
	public void onPurchasePotionConfirmationCancelClick(string eventData)
	{
		m_controller.PlaySound("Sound/Common/ClickSound2");
		// Writing the literal "Cancel" as the product id is how cancellation is recorded on the
		// cauldron.
		GlobalServiceLocator.CauldronService.CurrentCauldron.PurchaseConfirmationProductId = "Cancel";
	}

	public void onCollectClick(string eventData)
	{
		m_controller.PlaySound("Sound/Common/ClickSound2");
		GlobalServiceLocator.CauldronService.CauldronComplete();
	}

	/// <summary>
	/// The loader component is added to the shared Background object, so every state's loaders sit
	/// side by side on that one GameObject. The given GameObject is scaled and positioned from the
	/// tile and becomes the loader's target.
	/// </summary>
	protected XmlAssetLoader InitializeLoader(
		GameObject go,
		CauldronTile tile,
		HandleProgressDelegate onLoad,
		HandleProgressDelegate onFail)
	{
		XmlAssetLoader loader = m_context.Background.gameObject.AddComponent<XmlAssetLoader>();
		loader.referenceTransform = m_context.Background;
		RectTransform bt = m_controller.ScaleAndPositionInParent(go, tile);
		loader.targetTransform = bt;

		// Fresh event objects for each loader ensure that listeners from another loader are never
		// shared. Activation always routes to this state's HandleXmlAssetActivation.
		loader.OnLoad = new XmlAssetLoader.AssetEvent();
		loader.OnFail = new XmlAssetLoader.AssetEvent();
		loader.OnActivate = new XmlAssetLoader.AssetEvent();

		loader.OnLoad.AddListener(delegate(XmlAssetLoader.XmlAssetEventData e) {
			onLoad(e);
		});

		loader.OnFail.AddListener(delegate(XmlAssetLoader.XmlAssetEventData e) {
			onFail(e);
		});

		loader.OnActivate.AddListener(HandleXmlAssetActivation);

		return loader;
	}
	
	protected virtual bool IsLoaderComplete(XmlAssetLoader loader)
	{
		// Failed assets count toward completion. With 3 total, 2 loaded and 1 failed, 2 + 1 = 3
		// and the loader counts as complete.
		return ((loader.LoadedCount + loader.FailedCount) == loader.TotalCount);
	}

    protected virtual void RemoveLoaders(params XmlAssetLoader[] loaders)
    {
        // Walks the array from the last entry to the first. Null entries are passed on, and
        // CleanupLoader tolerates them.
        int     index = loaders.Length;

        while (--index >= 0)
        {
            CleanupLoader(loaders[index]);
        }
    }

    protected virtual void CleanupLoader(XmlAssetLoader loader)
    {
        // Unity's overloaded bool test is false for both null and destroyed components. The
        // component itself is left on Background; only its coroutines and assets are cleared.
        if (!loader) return;

        loader.StopAllCoroutines();
        loader.DestroyAllAssets();
    }

	protected virtual void DestroyObjects(params GameObject[] gos)
	{
        int index = gos.Length;
        while (--index >= 0)
        {
            // Null or already-destroyed entries are skipped. Unity defers the actual destruction
            // to the end of the current frame.
            if(gos[index])
                UnityEngine.GameObject.Destroy(gos[index]);
        }
	}

	protected virtual void PrintDebugMessage(string loaderName, XmlAssetLoader loader)
	{
		Debug.LogFormat(
			"{0} Loaded {1} of {2} assets ({3} Failed)",
			loaderName,
			loader.LoadedCount,
			loader.TotalCount,
			loader.FailedCount);
	}
}
