/*
 * Defines the promotion service contract: loading promotion data from XML, looking promotions up
 * by id, and an event that implementations raise when the server presents a promotion offer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public abstract class IPromotionService : ILoaded<XmlDocument>
{
    /// <summary>
    /// Starts with an empty delegate, so raising it with no subscribers never hits a null event.
    /// </summary>
    public event Action<IPromotionService.PromotionDetails> OnPromotionReceived = delegate { };

    public void RaiseOnPromotionReceived(IPromotionService.PromotionDetails promotion)
    {
        this.OnPromotionReceived(promotion);
    }

    public abstract void Load(XmlDocument xmlData);

    public abstract IPromotionService.PromotionInfo GetPromotionInfo(int id);

    public abstract List<IPromotionService.PromotionInfo> GetPromotions();

    public class PromotionInfo
    {
        public string name { get; set; }

        public string file { get; set; }

        public int id { get; set; }
    }

    public class PromotionDetails
    {
        public int PromotionId;

        public int PromotionInstanceId;
        
        public float Discount;

        public int DurationSeconds;

        public string ProductId;
    }
}
