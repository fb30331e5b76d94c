/*
 * Loads an LWF animation from a fixed path and fits it inside this object's RectTransform. Loading
 * calls back into a handler that resets the movie to unit scale at the origin and requests its
 * bounds. The bounds callback then centers the movie and scales it uniformly.
 */
using UnityEngine;

public class CanvasLwf : LWFObject {

    protected string currentAnimName;

    void Start()
    {
		
		string path = "lwf/characters/Nosferatu/";
        currentAnimName = "TopIdle";
		string name = path + currentAnimName;

        // The callback is registered before Load, so it is in place when loading completes.
        AddLoadCallback(OnLwfLoaded);
        UseUIVertexRenderer();
        Load(name, path, string.Empty, 0f, 1f, 0, null, null, true, false);
    }
    
    void OnLwfLoaded(LWFObject lwfObject) {
        lwfObject.AddMovieEventHandler(currentAnimName, OnMovieLoad);
    }
    
    void OnMovieLoad(LWF.Movie movie) {

        movie.scaleX = 1.0f;
        movie.scaleY = 1.0f;
        movie.x = 0.0f;
        movie.y = 0.0f;
        
        movie.RequestCalculateBounds(OnCalculatedBounds);
    }

	void OnCalculatedBounds(LWF.Movie movie) {
		RectTransform rt = GetComponent<RectTransform>();

		LWF.Bounds bounds = movie.GetBounds();
		float width = bounds.xMax - bounds.xMin;
		float height = bounds.yMax - bounds.yMin;

		float cx = bounds.xMin + width * 0.5f;
		float cy = bounds.yMin + height * 0.5f;

		float scaleX = rt.rect.width / width;
		float scaleY = rt.rect.height / height;
        
		// The smaller ratio keeps the whole movie inside the rect; e.g. a 200x100 rect and a 50x50
		// movie give ratios 4 and 2, so the scale is 2.
		float scale = Mathf.Min(scaleX, scaleY);

		// Offsetting by the scaled center moves the middle of the bounds to the origin.
		movie.x = scale * -cx;
		movie.y = scale * -cy;
		movie.scaleX = scale;
		movie.scaleY = scale; 
	}
}
