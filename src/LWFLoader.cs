/*
 * Loads an LWF movie onto this object: Load adds the SalemLWF player at once (so callers can set
 * it up while the data loads), asks the asset service for the movie's data and hands it to the
 * player. GetPromise gives the promise of the latest Load, resolved once the movie is loaded, or
 * rejected when its data can't be loaded.
 */
using RSG;
using UnityEngine;

public class LWFLoader : MonoBehaviour
{
    private Promise promise_ = new Promise();
    private SalemLWF lwf_;

    public SalemLWF LWF
    {
        get
        {
            if (lwf_ == null)
            {
                lwf_ = GetComponent<SalemLWF>();
                if (lwf_ == null)
                {
                    lwf_ = gameObject.AddComponent<SalemLWF>();
                }
            }

            return lwf_;
        }
    }

    public void Load(string lwfName, LWFObject.RendererType rendererType, bool playOnLoad)
    {
        Load(lwfName, rendererType, false, true, playOnLoad);
    }

    public void Load(string lwfName, LWFObject.RendererType rendererType, bool useStencilShader, bool isRaycastTarget, bool playOnLoad)
    {
        Promise promise = new Promise();
        promise_ = promise;

        SalemLWF lwf = LWF;
        lwf.rendererType = rendererType;

        GlobalServiceLocator.AssetService.GetLWFData(lwfName, this).Then(data =>
        {
            // A later Load replaces this one.
            if (this == null || promise != promise_)
            {
                return;
            }

            lwf.LoadLWF(lwfName, data, useStencilShader, isRaycastTarget, playOnLoad);
            promise.Resolve();
        }).Catch(e =>
        {
            Debug.LogWarningFormat("Unable to load LWF {0}: {1}", lwfName, e.Message);
            promise.Reject(e);
        });
    }

    public Promise GetPromise()
    {
        return promise_;
    }
}
