/*
 * A popup whose content is an XML asset list (text, images, LWF movies) laid out by the
 * XmlAssetLoader on the same object. ShowPopup loads and localizes the XML file, builds its
 * assets, puts the given values into their {TOKEN}s and shows them once every asset has loaded
 * or failed. A click on an asset with an event raises OnXmlAssetAction with the event's action
 * and data (e.g. "close", "navigateToUrl"); the caller decides what each action does.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class XmlAssetPopup : UIController
{
    /// <summary>
    /// A popup file: its asset list under a UI root element.
    /// </summary>
    [XmlRoot("UI")]
    public class PopupXml : XmlAsset.AssetList
    {
    }

    public event Action<string, string> OnXmlAssetAction = (action, data) => { };

    private XmlAssetLoader loader_;
    private List<Tuple<string, string>> textTokens_;
    private Action onShown_;

    /// <summary>
    /// textTokens pairs a token name, written in the XML as {NAME}, with its text; onShown is
    /// called once the assets are shown.
    /// </summary>
    public void ShowPopup(string xmlPath, List<Tuple<string, string>> textTokens = null, Action onShown = null)
    {
        textTokens_ = textTokens;
        onShown_ = onShown;
        gameObject.SetActive(true);

        GetText(xmlPath).Then((string xml) =>
        {
            if (this != null)
            {
                HandleXmlLoaded(xml);
            }
        });
    }

    private void HandleXmlLoaded(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        GlobalServiceLocator.LocalizationService.LocalizeXML(doc);
        XmlAsset.AssetList assetList = doc.Deserialize<PopupXml>();

        loader_ = GetComponent<XmlAssetLoader>();
        if (loader_ == null)
        {
            loader_ = gameObject.AddComponent<XmlAssetLoader>();
        }

        loader_.OnLoad = new XmlAssetLoader.AssetEvent();
        loader_.OnFail = new XmlAssetLoader.AssetEvent();
        loader_.OnActivate = new XmlAssetLoader.AssetEvent();
        loader_.OnLoad.AddListener(HandleOnAssetProgress);
        loader_.OnFail.AddListener(HandleOnAssetProgress);
        loader_.OnActivate.AddListener(HandleOnAssetActivated);

        loader_.Load(assetList);
        if (loader_.TotalCount == 0)
        {
            ShowAssets();
        }
    }

    private void HandleOnAssetProgress(XmlAssetLoader.XmlAssetEventData eventData)
    {
        if (loader_.LoadedCount + loader_.FailedCount == loader_.TotalCount)
        {
            ShowAssets();
        }
    }

    private void ShowAssets()
    {
        if (textTokens_ != null)
        {
            foreach (Tuple<string, string> token in textTokens_)
            {
                loader_.UpdateTextToken("{" + token.Item1 + "}", token.Item2, false);
            }
        }

        loader_.ShowAllAssets();

        if (onShown_ != null)
        {
            onShown_();
        }
    }

    private void HandleOnAssetActivated(XmlAssetLoader.XmlAssetEventData eventData)
    {
        if (eventData.assetEvent != null)
        {
            OnXmlAssetAction(eventData.assetEvent.action, eventData.assetEvent.data);
        }
    }
}
