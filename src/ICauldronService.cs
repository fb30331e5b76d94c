/*
 * Abstract contract for the XML-loaded cauldron service: cauldron state, server requests and a
 * status event.
 */
using System;
using System.Xml;

/// <summary>
/// Cauldron Interface 
/// </summary>
public abstract class ICauldronService : ILoaded<XmlDocument>
{
    /// <summary>
    /// The empty default delegate lets RaiseOnCauldronStatus run with no subscribers and no null
    /// check.
    /// </summary>
    public event Action<Cauldron> OnCauldronStatus = delegate { };

    public abstract Cauldron CurrentCauldron { get; }
    public abstract void Load(XmlDocument xmlData);
    
    public abstract void CauldronComplete();

    public abstract void RequestCauldronStatus(bool isCooldownRequest = false);
    public abstract void PurchasePotion(string eventData);

    public void RaiseOnCauldronStatus(Cauldron cauldron)
    {
        OnCauldronStatus(cauldron);
    }

    public abstract CauldronXml.CauldronTiles CauldronXml { get; }

    public abstract void ResetCauldron();

    public abstract float CooldownTimeRemaining { get; set; }
    public abstract bool IsTimerRunning { get; set; }
}
