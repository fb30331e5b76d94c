/*
 * Maps the Store, TransactionID and Payload keys of a Unity IAP receipt.
 */
using System;

[Serializable]
public class MobileStoreReceiptData
{
    public string Store;
    public string TransactionID;
    public string Payload;
}
