/*
 * Keeps two on-screen point totals, merit and town, in step with the user service, and plays a
 * coin dazzle animation over a label whenever its total changes. Once services are ready, Start
 * subscribes to user-information changes, applies the current totals, then builds one hidden
 * dazzle animation per label. Change events flow through HandleOnUserInformationChanged into
 * UpdateCurrencyDisplay, which compares each total against the cached count, updates the cache,
 * plays the dazzle and rewrites the label text. OnEnable re-reads both totals into the cache and
 * labels without playing any dazzle.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class CurrencyPanelController : UIController
{
    private GameObject topDazzleMpLwfContainer;
    private GameObject topDazzleTpLwfContainer;
    public TextMeshProUGUI MeritPointLabel;
    public TextMeshProUGUI TownPointLabel;
    /// <summary>
    /// Last totals shown; a change only animates a label when the new total differs from these
    /// cached counts.
    /// </summary>
    private int tpCount;
    private int mpCount;

    // Local data objects
    private const string TOP_DAZZLE_MOVIEPATH = "ui/home/UICoinDazzle";
    private const string TOP_DAZZLE_NAME = "UICoinDazzle";

    public CurrencyPanelController()
    {
    }

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.UserService.OnUserInformationChanged += HandleOnUserInformationChanged;
        // Applies the current totals at once; the dazzle containers are still null at this point,
        // so a changed total updates its label without playing the animation.
        HandleOnUserInformationChanged(GlobalServiceLocator.UserService.UserInfo);

        topDazzleMpLwfContainer = InitializePointsDazzleAnimation(MeritPointLabel);
        topDazzleTpLwfContainer = InitializePointsDazzleAnimation(TownPointLabel);
    }

    private void OnDestroy()
    {
        GlobalServiceLocator.UserService.OnUserInformationChanged -= HandleOnUserInformationChanged;
    }

    private void OnEnable()
    {
        // Before services are ready there is no user info to read, and Start applies the totals
        // instead.
        if (GlobalServiceLocator.IsReady)
        {
            tpCount = GlobalServiceLocator.UserService.UserInfo.CurrencyTotal[CurrencyType.TownPoints];
            mpCount = GlobalServiceLocator.UserService.UserInfo.CurrencyTotal[CurrencyType.MeritPoints];

            SetCurrencyLabel(CurrencyType.TownPoints, tpCount);
            SetCurrencyLabel(CurrencyType.MeritPoints, mpCount);
        }
    }

    private void HandleOnUserInformationChanged(UserInformation info)
    {
        // TP and MP value changed
        if (mpCount != info.CurrencyTotal[CurrencyType.MeritPoints])
        {
            UpdateCurrencyDisplay(CurrencyType.MeritPoints, info.CurrencyTotal[CurrencyType.MeritPoints]);
            mpCount = info.CurrencyTotal[CurrencyType.MeritPoints];
        }

        if (tpCount != info.CurrencyTotal[CurrencyType.TownPoints])
        {
            UpdateCurrencyDisplay(CurrencyType.TownPoints, info.CurrencyTotal[CurrencyType.TownPoints]);
            tpCount = info.CurrencyTotal[CurrencyType.TownPoints];
        }
    }

    /// <summary>
    /// For example, with mpCount 100 and a MeritPoints total of 120, the cache becomes 120, the
    /// dazzle plays and the label reads 120; a second call with 120 changes nothing.
    /// </summary>
    public void UpdateCurrencyDisplay(CurrencyType currencyType, int currencyTotal)
    {
        switch (currencyType)
        {
            case CurrencyType.MeritPoints:
                if (mpCount != currencyTotal)
                {
                    mpCount = currencyTotal;
                    PlayTopCoinDazzle(CurrencyType.MeritPoints);
                    SetCurrencyLabel(currencyType, currencyTotal);
                }
                break;
            
            case CurrencyType.TownPoints:
                if (tpCount != currencyTotal)
                {
                    tpCount = currencyTotal;
                    PlayTopCoinDazzle(CurrencyType.TownPoints);
                    SetCurrencyLabel(currencyType, currencyTotal);
                }
                break;

            default:
                Debug.LogFormat("Unrecognized currency type: {0}", currencyType);
                break;
        }
    }

    private void SetCurrencyLabel(CurrencyType currencyType, int currencyTotal)
    {
        switch (currencyType)
        {
            case CurrencyType.MeritPoints:
                MeritPointLabel.text = currencyTotal.ToString();
                break;

            case CurrencyType.TownPoints:
                TownPointLabel.text = currencyTotal.ToString();
                break;

            default:
                Debug.LogFormat("Unrecognized currency type: {0}", currencyType);
                break;
        }
    }

    public void PlayTopCoinDazzle(CurrencyType currencyType)
    {
        switch (currencyType)
        {
            case CurrencyType.MeritPoints:
                if (topDazzleMpLwfContainer != null)
                {
                    PlayDazzle(topDazzleMpLwfContainer);
                }
                break;
            case CurrencyType.TownPoints:
                if (topDazzleTpLwfContainer != null)
                {
                    PlayDazzle(topDazzleTpLwfContainer);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reactivates the container that was hidden after preloading and restarts its animation; a
    /// container without a SalemLWF component is left untouched, and if its lwf is not set yet the
    /// container is shown but nothing is played.
    /// </summary>
    private void PlayDazzle(GameObject lwfContainer)
    {
        if (lwfContainer != null)
        {
            SalemLWF LWF = lwfContainer.GetComponent<SalemLWF>();
            if (LWF != null)
            {
                Debug.LogFormat("Playing Point Dazzle animation: {0}", TOP_DAZZLE_NAME);

                if (!lwfContainer.activeSelf)
                {
                    lwfContainer.SetActive(true);
                }

                if (LWF.lwf != null)
                {
                    LWF.lwf.interceptByNotAllowOrDenyButtons = false;
                    LWF.Play(0, -1, 0, false);
                }

            }
        }
    }

    public GameObject InitializePointsDazzleAnimation(TextMeshProUGUI label)
    {
        Debug.Log("Preloading Point Dazzle animation");
        GameObject go = CreateCanvasSalemLWF(TOP_DAZZLE_MOVIEPATH, label.GetComponent<RectTransform>(), false, true);
        // Kept active while loading; the loader promise below hides it once loading completes, and
        // PlayDazzle shows it again.
        go.SetActive(true);
        SalemLWF LWF = go.GetComponent<SalemLWF>();
        if (LWF != null)
        {
            // Fill-fits the animation to the label's rectangle, so it covers the label whatever
            // the label's size.
            LWF.FitToTransform = label.GetComponent<RectTransform>();
            LWF.FitToTransformBehavior = SalemLWF.FitBehavior.Fill;
            // A CanvasGroup that neither blocks raycasts nor is interactable lets clicks pass
            // through the animation to the UI beneath it.
            CanvasGroup canvasGroup = go.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            go.GetComponent<LWFLoader>().GetPromise().Then(() =>
            {
                go.SetActive(false);
            });
        }

        // If the object has no SalemLWF component, it is returned still active and without
        // fitting.
        return go;
    }

    void Update()
    {   
    }
}
