/*
 * Redeems completed Apple purchases. It unpacks the receipt Payload from Unity IAP's receipt JSON
 * and posts it as a form to the redeem URL, together with the environment, account name and
 * product id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using System.Text;

public class AppleStore : MobileStore
{
    public AppleStore(MonoBehaviour context, string redeemURL, string enviornment)
        : base(context, redeemURL, enviornment)
    {
    }

    protected override IEnumerator RedeemProduct(Product product)
    {
        WWWForm form = new WWWForm();

        string receipt = string.Empty;
        if(product.hasReceipt)
        {
            MobileStoreReceiptData receiptData = JsonUtility.FromJson<MobileStoreReceiptData>(product.receipt);
            // Only the Payload of the receipt wrapper is sent, and every plus sign in it becomes
            // the text %2B. Without a receipt, an empty receipt field is posted.
            receipt = receiptData.Payload.Replace("+", "%2B");
        }

        string productId = string.Empty;
        if(!string.IsNullOrEmpty(product.definition.id))
        {
            // The product id comes from the product definition, unlike the Google Play path.
            productId = product.definition.id;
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

            // Failure and success are only logged; nothing retries or reports the outcome back to
            // the purchase flow.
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

/// <summary>
/// JsonUtility matches public field names to JSON keys exactly, so these names must stay as they
/// are.
/// </summary>
[Serializable]
public class AppleStoreReceiptData
{
    public string Store;
    public string TransactionID;
    public string Payload;
}
