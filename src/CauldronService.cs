/*
 * Keeps the client's single cauldron state in step with the server and loads the cauldron tile
 * layout from XML. The constructor registers OnServerCauldronStatus for CauldronStatus messages.
 * Status requests, completions and potion purchases go out through the same network service. Each
 * status reply rewrites the one Cauldron object in place and then raises OnCauldronStatus, so
 * callers holding CurrentCauldron see later replies too. ResetCauldron wipes that object to
 * sentinel values, and CauldronXml stays null until Load runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Client.Home;
using Server;

public class CauldronService : ICauldronService
{
    //----------------------------------------------
    // Private Member Data
    //----------------------------------------------

    private INetworkService networkService_;
    /// <summary>
    /// Deserialized tile layout, set only by Load.
    /// </summary>
    private CauldronXml.CauldronTiles cauldronXml_;
    private Cauldron cauldron_;
    /// <summary>
    /// Seconds to the next free potion as last sent by the server; outside callers can also
    /// overwrite it through CooldownTimeRemaining.
    /// </summary>
    private float cooldownTimeRemaining_;
    private bool isTimerRunning_;

    //----------------------------------------------
    // Initialization
    //----------------------------------------------

    public CauldronService(INetworkService networkService)
    {
        networkService_ = networkService;
        networkService_.RegisterCallback(MessageType.CauldronStatus, OnServerCauldronStatus);
        cauldron_ = new Cauldron();
    }

    //----------------------------------------------------
    // Public Member Functions
    //----------------------------------------------------

    public override Cauldron CurrentCauldron
    {
        get { return cauldron_; }
    }

    public override float CooldownTimeRemaining
    {
        get { return cooldownTimeRemaining_; }
        set { cooldownTimeRemaining_ = value; }
    }

    public override bool IsTimerRunning
    {
        get { return isTimerRunning_; }
        set { isTimerRunning_ = value; }
    }

    //----------------------------------------------
    // ILoaded Implementation
    //----------------------------------------------

    public override void Load(XmlDocument xmlData)
    {
        cauldronXml_ = xmlData.Deserialize<CauldronXml.CauldronTiles>();
    }

    //----------------------------------------------
    // ICauldronService Implementation
    //----------------------------------------------

    public override CauldronXml.CauldronTiles CauldronXml
    {
        get { return cauldronXml_; }
    }

    //----------------------------------------------------
    // Protected Member Functions
    //----------------------------------------------------

    protected void OnServerCauldronStatus(BaseMessage baseMessage)
    {
        // The cast throws InvalidCastException if any other message type is routed here.
        CauldronStatusMessage cauldronStatusMessage = (CauldronStatusMessage)baseMessage;

        cauldron_.CauldronType = cauldronStatusMessage.CauldronType;
        cauldron_.Progress = cauldronStatusMessage.Progress;
        cauldron_.ProgressTarget = cauldronStatusMessage.ProgressTarget;
        // Worked example: a ProgressTarget of 5 and a Progress of 3 leave 2 daily potions.
        cauldron_.DailyPotionsRemaining = cauldron_.ProgressTarget - cauldron_.Progress;
        cauldron_.IsComplete = cauldronStatusMessage.IsCompleted;
        cauldron_.TimeToNextFreePotion = cauldronStatusMessage.CooldownSeconds;
        // When the target is reached but the cauldron is not yet completed, the free-potion timer
        // reads 0 instead of the server cooldown. For example, Progress 5 of 5 with IsCompleted
        // false gives 0 even if CooldownSeconds is 120.
        cauldron_.TimeToNextFreePotion = cauldron_.Progress == cauldron_.ProgressTarget && !cauldron_.IsComplete ? 0 : cauldron_.TimeToNextFreePotion;
        // Builds fresh lists from the message collections, so the Cauldron does not hold the
        // message's own collections.
        cauldron_.Potions = new List<int>(cauldronStatusMessage.AvailablePotions);
        cauldron_.Awards = new List<ProductItem>(cauldronStatusMessage.Awards);

        UnityEngine.Debug.LogFormat("Cauldron Type: {0} | Progress: {1} | Progress Target: {2} | Daily Potions Remaining: {3} | Is Cauldron Complete: {4} | Next Free Potion: {5}",
            cauldron_.CauldronType, cauldron_.Progress, cauldron_.ProgressTarget, cauldron_.DailyPotionsRemaining, cauldron_.IsComplete, cauldron_.TimeToNextFreePotion);

        UnityEngine.Debug.LogFormat("Potions Available for Purchase: {0}", cauldron_.Potions.Count);
        foreach (int potionId in cauldron_.Potions)
        {
            UnityEngine.Debug.LogFormat("  > Potion ID: {0}", potionId);
        }

        UnityEngine.Debug.LogFormat("Awards: {0}", cauldron_.Awards.Count);
        foreach (ProductItem item in cauldron_.Awards)
        {
            UnityEngine.Debug.LogFormat("  > Award Type ({0}) ID ({1}) Quantity ({2})", item.Type, item.Id, item.Quantity);
        }

        // Moves the cooldown handshake started by RequestCauldronStatus(true) forward; any other
        // flag value is left as it is.
        if(cauldron_.DataUpdatedByCooldownExpFlag == CauldronConstants.COOLDOWN_REQ_SENT)         // If data send was request WITH CooldownExpFlag = 1
            cauldron_.DataUpdatedByCooldownExpFlag = CauldronConstants.COOLDOWN_RESPONSE_RECEIVED;         // Update flag to WAIT for something 

        // Uses the raw CooldownSeconds, not the possibly zeroed TimeToNextFreePotion above, so the
        // two can differ once the target is reached.
        cooldownTimeRemaining_ = cauldronStatusMessage.CooldownSeconds;

        // Raised last, so subscribers see every field, including the cooldown flag, already
        // updated.
        RaiseOnCauldronStatus(cauldron_);
    }

    public override void CauldronComplete()
    {
        networkService_.SendMessage(new CauldronCompleteMessage());
    }

    public override void RequestCauldronStatus(bool isCooldownRequest = false)
    {
        // The flag is set before the request is sent, so it is in place when
        // OnServerCauldronStatus handles the reply and decides whether this was a cooldown-expiry
        // request.
        CurrentCauldron.DataUpdatedByCooldownExpFlag = isCooldownRequest ? CauldronConstants.COOLDOWN_REQ_SENT : CauldronConstants.COOLDOWN_UNSET;
        networkService_.SendMessage(new RequestCauldronStatusMessage());
    }

    public override void PurchasePotion(string eventData)
    {
        // Always asks for a quantity of 1 of the product named by eventData.
        networkService_.SendMessage(new PurchaseProductMessage(eventData, 1));
    }

    public override void ResetCauldron()
    {
        // -1 marks each numeric field as unset until the next status reply fills it. The cooldown
        // flag, cooldownTimeRemaining_ and isTimerRunning_ are not touched.
        cauldron_.CauldronType = -1;
        cauldron_.Progress = -1;
        cauldron_.ProgressTarget = -1;
        cauldron_.DailyPotionsRemaining = -1;
        cauldron_.IsComplete = false;
        cauldron_.TimeToNextFreePotion = -1;

        // Clear empties the existing list objects in place, so any code still holding a reference
        // to them sees them emptied too.
        if (cauldron_.Potions.Count > 0)
        {
            cauldron_.Potions.Clear();
        }

        if (cauldron_.Awards.Count > 0)
        {
            cauldron_.Awards.Clear();
        }
    }
}
