/*
 * Redeems completed Google Play purchases by unwrapping three nested JSON layers of the Unity IAP
 * receipt. It then posts the inner purchase JSON and its product id as a form to the redeem URL,
 * together with the environment and account name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

public class GooglePlayStore : MobileStore
{
    public GooglePlayStore(MonoBehaviour context, string redeemURL, string enviornment)
        : base(context, redeemURL, enviornment)
    {
    }

    protected override IEnumerator RedeemProduct(Product product)
    {
        WWWForm form = new WWWForm();

        string receipt = string.Empty;
        string productId = string.Empty;
        if(product.hasReceipt)
        {
            MobileStoreReceiptData receiptData = JsonUtility.FromJson<MobileStoreReceiptData>(product.receipt);
            // The Payload string is itself JSON holding json and signature, and json in turn is
            // the purchase data whose productId names the product. Only that inner json string is
            // posted as the receipt; the signature is not sent.
            GooglePlayStoreReceiptData googleReceipt = JsonUtility.FromJson<GooglePlayStoreReceiptData>(receiptData.Payload);
            GooglePlayStoreJsonData googleJson = JsonUtility.FromJson<GooglePlayStoreJsonData>(googleReceipt.json);

            receipt = googleReceipt.json;

            // The product id is taken from the purchase data, not from the product definition.
            // Without a receipt, both fields stay empty.
            if (!string.IsNullOrEmpty(googleJson.productId))
            {
                productId = googleJson.productId;
            }
        }

        form.AddField("env", environment_);
        form.AddField("accountName", username_);
        form.AddField("productID", productId);
        form.AddField("receipt", receipt);

        Debug.LogFormat("Receipt: {0}", receipt);

        using (UnityWebRequest www = UnityWebRequest.Post(redeemURL_, form))
        {
            Debug.LogFormat("Submitting : {0}", Encoding.UTF8.GetString(form.data));
            yield return www.SendWebRequest();

            // The redeem result is only logged, because the purchase was already reported
            // complete.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.LogFormat("Redeem Result: {0}", www.downloadHandler.text);
            }
        }
    }
}

[Serializable]
public class GooglePlayStoreReceiptData
{
    /// <summary>
    /// JsonUtility fills these fields by exact key name, and absent keys leave a field null.
    /// </summary>
    public string json;
    public string signature;
    public string Payload;
}

[Serializable]
public class GooglePlayStoreJsonData
{
    public bool autoRenewing;
    public string orderId;
    public string packageName;
    public string productId;
    public int purchaseState;
    public string purchaseToken;
}
