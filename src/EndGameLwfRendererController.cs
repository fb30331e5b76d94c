/*
 * Shows one animated LWF figure, of a character or a pet, inside a background rect, and replaces
 * any figure shown before it. Both load methods follow the same steps. They warn if
 * backgroundTransform is missing, destroy the previous figure, and create a new one from a preview
 * or pose file. They then fit it to the rect, stop it from taking input, and activate it once its
 * loader's promise resolves.
 */
using UnityEngine;

public class EndGameLwfRendererController : UIController
{
    /// <summary>
    /// Holds the figure currently shown; each load destroys it before creating the next, so this
    /// controller keeps at most one.
    /// </summary>
    private GameObject lwfObject;
    public RectTransform backgroundTransform;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void LoadCharacterLwf (CustomizationCharacterData characterData, bool showDeathPose=false)
    {
        if (backgroundTransform == null)
        {
            Debug.LogWarning("backgroundTransform in EndGameLwfRenderer is null. You need to set the backgroundTransform in the Editor.");
        }

        if (lwfObject != null)
        {
            Destroy(lwfObject);
        }
        
        // showDeathPose picks the death pose file over the preview file; the warning above does
        // not return, so creation still runs.
        lwfObject = CreateCanvasSalemLWF(showDeathPose ? characterData.DeathPoseFile : characterData.PreviewFile, backgroundTransform, false, true);
        
        SalemLWF salemLwfScript = lwfObject.GetComponent<SalemLWF>();
        if (salemLwfScript != null)
        {
            salemLwfScript.FitToTransform = backgroundTransform;
            salemLwfScript.FitToTransformBehavior = SalemLWF.FitBehavior.Fit;

            // The added CanvasGroup lets clicks pass through the figure to the UI beneath it.
            CanvasGroup newCompGroup = lwfObject.AddComponent<CanvasGroup>();
            newCompGroup.blocksRaycasts = false;
            newCompGroup.interactable = false;

            // If the object has no SalemLWF component, none of the fitting, input setup or
            // activation happens.
            lwfObject.GetComponent<LWFLoader>().GetPromise().Then( () => { lwfObject.SetActive(true); });
        }
    }

    public void LoadPetLwf(CustomizationPetData petData, bool showMourningPose = false)
    {
        if (backgroundTransform == null)
        {
            Debug.LogWarning("backgroundTransform in EndGameLwfRenderer is null. You need to set the backgroundTransform in the Editor.");
        }

        if (lwfObject != null)
        {
            Destroy(lwfObject);
        }
        
        // Same flow as LoadCharacterLwf, with showMourningPose choosing the mourning pose file
        // over the preview file.
        lwfObject = CreateCanvasSalemLWF(showMourningPose ? petData.MourningPoseFile : petData.PreviewFile, backgroundTransform, false, true);
        
        SalemLWF salemLwfScript = lwfObject.GetComponent<SalemLWF>();
        if (salemLwfScript != null)
        {
            salemLwfScript.FitToTransform = backgroundTransform;
            salemLwfScript.FitToTransformBehavior = SalemLWF.FitBehavior.Fit;

            CanvasGroup newCompGroup = lwfObject.AddComponent<CanvasGroup>();
            newCompGroup.blocksRaycasts = false;
            newCompGroup.interactable = false;

            lwfObject.GetComponent<LWFLoader>().GetPromise().Then( () => { lwfObject.SetActive(true); });
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
