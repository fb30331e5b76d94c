/*
 * Loads two large textures by path and cuts them into four sprites that tile a 3000 by 1600 pixel
 * background centred on the world origin. When both loads succeed, OnTexturesReady creates one
 * child SpriteRenderer per piece and adds it to renderers. The color, sortingLayerName and
 * sortingOrder properties store their value and push it to every renderer. OnTexturesReady
 * reapplies the stored values, so settings made before loading finishes still take effect.
 */
using RSG;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StitchedBackground : MonoBehaviour 
{
    private string MainImagePath;
    private string SecondaryImagePath;

    private Texture2D mainTexture;
    private Texture2D secondaryTexture;

    /// <summary>
    /// At kPPI pixels per unit the full background is 30 by 16 world units: a 2048-pixel-wide left
    /// area plus a 952-pixel column on the right.
    /// </summary>
    private const float kTotalWidth = 3000;
    private const float kTotalHeight = 1600;
    private const float kMainTextureSize = 2048;
    private const float kSecondaryTextureSize = 1024;
    private const float kMainTextureBottomOffset = 448;
    private const float kMainTextureRightOffset = 952;
    private const float kSecondaryTextureHeight = 704;
    private const float kSecondaryTextureWidth = 952;
    private const float kPPI = 100;

    private int sortingOrder_ = 0;
    /// <summary>
    /// Each completed load adds four renderers; earlier pieces are kept and still receive property
    /// changes.
    /// </summary>
    private List<SpriteRenderer> renderers = new List<SpriteRenderer>();
    private string sortingLayerName_ = "Default";
    private Color color_ = Color.white;

    public int sortingOrder
    {
        get
        {
            return sortingOrder_;
        }
        set
        {
            sortingOrder_ = value;
            foreach(var s in renderers)
            {
                s.sortingOrder = sortingOrder_;
            }
        }
    }

    public string sortingLayerName
    {
        get
        {
            return sortingLayerName_;
        }
        set
        {
            sortingLayerName_ = value;
            foreach (var s in renderers)
            {
                s.sortingLayerName = sortingLayerName_;
            }
        }
    }

    public Color color
    {
        get
        {
            return color_;
        }
        set
        {
            color_ = value;
            foreach (var s in renderers)
            {
                s.color = color_;
            }
        }
    }

    //----------------------------------------------------------------------------------------------------------


    IEnumerator Start ()
    {
        yield return new WaitForServiceInitialization();
    }
	

	public void SetBackgroundActive(bool active)
    {
        foreach (var s in renderers)
        {
            s.gameObject.SetActive(active);
        }
    }

    public void LoadBackground(string main, string secondary)
    {
        if(string.IsNullOrEmpty(main))
        {
            return;         // no default as of this time 4-15-18
        }

        if(string.IsNullOrEmpty(secondary))
        {
            return;         // no default as of this time 4-15-18
        }

        MainImagePath = main;
        SecondaryImagePath = secondary;

        List<IPromise<Texture2D>> promises_ = new List<IPromise<Texture2D>>();
        var mainPromise = GlobalServiceLocator.AssetService.GetNativeTexture2D(MainImagePath, this);
        var secondaryPromise = GlobalServiceLocator.AssetService.GetNativeTexture2D(SecondaryImagePath, this);

        // OnTexturesReady cuts its sprites from mainTexture and secondaryTexture, which these
        // handlers set.
        mainPromise.Then(t => {
            mainTexture = t;
            mainTexture.filterMode = FilterMode.Point;
        }).Catch(e => {
            Debug.LogWarningFormat("Failed to load asset: {0}, {1}", main, e.Message);
        });

        secondaryPromise.Then(t => {
            secondaryTexture = t;
            secondaryTexture.filterMode = FilterMode.Point;
        }).Catch(e => {
            Debug.LogWarningFormat("Failed to load asset: {0}", secondary);
        });

        promises_.Add(mainPromise);
        promises_.Add(secondaryPromise);

        // If either load is rejected, the combined promise is rejected too and no pieces are
        // created; the Catch handlers above only log.
        var allPromise = Promise<Texture2D>.All(promises_);
        allPromise.Then((textures) =>
        {
            OnTexturesReady(textures);
        });
    }

    private void OnTexturesReady(IEnumerable<Texture2D> a)
    {
        // Each piece is placed by world position with its sprite pivot at the bottom-left, so
        // every position is the piece's lower-left corner in world units.
        var topRight = new GameObject("TopRight");
        topRight.transform.SetParent(transform, false);
        var trRenderer = topRight.AddComponent<SpriteRenderer>();
        // Top-right uses main texture pixels x 0 to 952 and y 0 to 448, which is 9.52 by 4.48
        // units spanning y 3.52 to 8.0.
        trRenderer.sprite = Sprite.Create(mainTexture, new Rect(0, 0, kMainTextureRightOffset, kMainTextureBottomOffset), Vector2.zero, kPPI);
        topRight.transform.SetParent(transform, false);
        topRight.transform.position = new Vector3(5.48f, 3.52f, 0.0f);

        var middleRight = new GameObject("MiddleRight");
        middleRight.transform.SetParent(transform, false);
        var mrRenderer = middleRight.AddComponent<SpriteRenderer>();
        // Middle-right uses the next 952 pixels along the bottom of the main texture and spans y
        // -0.96 to 3.52.
        mrRenderer.sprite = Sprite.Create(mainTexture, new Rect(kMainTextureRightOffset, 0, kMainTextureRightOffset, kMainTextureBottomOffset), Vector2.zero, kPPI);
        middleRight.transform.SetParent(transform, false);
        middleRight.transform.position = new Vector3(5.48f, -0.96f, 0.0f);

        var bottomRight = new GameObject("BottomRight");
        bottomRight.transform.SetParent(transform, false);
        var brRenderer = bottomRight.AddComponent<SpriteRenderer>();
        // Bottom-right uses the top 704 rows of the secondary texture, starting at y 1024 - 704 =
        // 320; it is 7.04 units tall and spans y -8.0 to -0.96.
        var brRect = new Rect(0, kSecondaryTextureSize - kSecondaryTextureHeight, kSecondaryTextureWidth, kSecondaryTextureHeight);
        brRenderer.sprite = Sprite.Create(secondaryTexture, brRect, Vector2.zero, kPPI);
        bottomRight.transform.SetParent(transform, false);
        bottomRight.transform.position = new Vector3(5.48f, -8.0f, 0.0f);

        var left = new GameObject("Left");
        left.transform.SetParent(transform, false);
        var leftRenderer = left.AddComponent<SpriteRenderer>();
        // Left uses main texture rows 448 to 2048, which is 20.48 by 16 units spanning x -15 to
        // 5.48, where the right column starts; that column ends at 15.
        var lRect = new Rect(0, kMainTextureBottomOffset, kMainTextureSize, kTotalHeight);
        leftRenderer.sprite = Sprite.Create(mainTexture, lRect, Vector2.zero, kPPI);
        left.transform.SetParent(transform, false);
        left.transform.position = new Vector3(-15.0f, -8.0f, 0.0f);

        renderers.Add(trRenderer);
        renderers.Add(mrRenderer);
        renderers.Add(brRenderer);
        renderers.Add(leftRenderer);

        // Reassigning the properties to themselves pushes the stored color and sorting values to
        // the four new renderers.
        color = color_;
        sortingLayerName = sortingLayerName_;
        sortingOrder = sortingOrder_;
    }
}
