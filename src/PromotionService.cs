/*
 * Load parses the promotions XML and subscribes to PresentPromotion messages from the network
 * service. Each such message is copied into a PromotionDetails and raised through
 * OnPromotionReceived. The lookup methods read the parsed list, so Load must run before
 * GetPromotionInfo or GetPromotions; until then promotionsXml_ is null.
 */
using Server;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class PromotionService : IPromotionService
{
    private INetworkService networkService_;
    private PromotionsXml.Promotions promotionsXml_;

    public PromotionService(INetworkService networkService)
    {
        this.networkService_ = networkService;
    }

    public override void Load(XmlDocument doc)
    {
        this.promotionsXml_ = doc.Deserialize<PromotionsXml.Promotions>();
        // Registration happens inside Load, so this service handles no offers until Load has run.
        this.networkService_.RegisterCallback(MessageType.PresentPromotion, new Action<BaseMessage>(this.HandlePresentPromotion));
    }

    protected void HandlePresentPromotion(BaseMessage msg)
    {
        // The hard cast relies on this handler being registered only for PresentPromotion; any
        // other message type would throw InvalidCastException.
        PresentPromotionMessage presentPromotionMessage = (PresentPromotionMessage)msg;
        this.RaiseOnPromotionReceived(new IPromotionService.PromotionDetails
        {
            PromotionId = presentPromotionMessage.PromotionId,
            PromotionInstanceId = presentPromotionMessage.PromotionInstanceId,
            ProductId = presentPromotionMessage.ProductId,
            Discount = presentPromotionMessage.Discount,
            DurationSeconds = presentPromotionMessage.DurationSeconds
        });
    }

    public override IPromotionService.PromotionInfo GetPromotionInfo(int id)
    {
        // Searches linearly: with duplicate ids the first in document order wins, and an unknown
        // id returns null. Each call builds a fresh PromotionInfo, so callers cannot alter the
        // parsed data.
        foreach (PromotionsXml.Promotion promotion in this.promotionsXml_.promotions)
        {
            if (promotion.id == id)
            {
                return new IPromotionService.PromotionInfo
                {
                    id = promotion.id,
                    name = promotion.name,
                    file = promotion.file
                };
            }
        }
        return null;
    }

    public override List<IPromotionService.PromotionInfo> GetPromotions()
    {
        // Copies every promotion, in document order, into new PromotionInfo objects.
        List<IPromotionService.PromotionInfo> list = new List<IPromotionService.PromotionInfo>();
        foreach (PromotionsXml.Promotion promotion in this.promotionsXml_.promotions)
        {
            list.Add(new IPromotionService.PromotionInfo
            {
                id = promotion.id,
                name = promotion.name,
                file = promotion.file
            });
        }
        return list;
    }
}
