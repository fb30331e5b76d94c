/*
 * Shows a picture file on this object's Image: Load asks the asset service for the texture,
 * makes a sprite of it and puts it on the Image (added when missing). GetPromise gives the
 * promise of the latest Load, resolved once the sprite is shown, or rejected when the file
 * can't be loaded.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class ImageLoader : MonoBehaviour
{
    private Promise promise_ = new Promise();

    public void Load(string filename)
    {
        Promise promise = new Promise();
        promise_ = promise;

        Image image = GetComponent<Image>();
        if (image == null)
        {
            image = gameObject.AddComponent<Image>();
        }

        GlobalServiceLocator.AssetService.GetTexture2D(filename, this).Then(texture =>
        {
            // A later Load replaces this one.
            if (this == null || promise != promise_)
            {
                return;
            }

            if (texture != null)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                sprite.name = filename;
                image.sprite = sprite;
            }

            promise.Resolve();
        }).Catch(e =>
        {
            Debug.LogWarningFormat("Unable to load image {0}: {1}", filename, e.Message);
            promise.Reject(e);
        });
    }

    public Promise GetPromise()
    {
        return promise_;
    }
}
