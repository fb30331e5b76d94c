/*
 * The game's LWF movie player. LoadLWF builds the movie from data the asset service loaded;
 * Play runs the frames from StartFrame to EndFrame (-1 is the movie's last frame), one frame per
 * update, then either goes back to LoopTo (Looping) or stops on the end frame. Every frame shown
 * while playing raises OnMovieFrame with the root movie, whose currentFrame the game's frame
 * handlers read. Settings made before the movie is loaded apply once it is. With FitToTransform
 * set, the movie is centred in that RectTransform and scaled to fit inside it (Fit) or to cover
 * it (Fill), times the factors given to Scale.
 */
using System;
using UnityEngine;

public class SalemLWF : LWFObject
{
    public enum FitBehavior
    {
        Fit,
        Fill
    }

    public int StartFrame = 0;
    public int EndFrame = -1;
    public int LoopTo = 0;
    public bool Looping = true;

    public bool Visible = true;
    public string sortingLayerName;
    public int sortingOrder;

    public RectTransform FitToTransform;
    public FitBehavior FitToTransformBehavior = FitBehavior.Fit;

    public event Action<LWF.Movie> OnMovieFrame = (movie) => { };

    private bool playing_ = false;
    private bool startPending_ = false;
    private float alpha_ = 1f;
    private float scaleX_ = 1f;
    private float scaleY_ = 1f;

    /// <summary>
    /// The stencil shader and the raycast target only matter to drawing and clicking the movie.
    /// </summary>
    public void LoadLWF(string lwfName, LWFData data, bool useStencilShader, bool isRaycastTarget, bool playOnLoad)
    {
        // Frames are stepped here, not by the base player.
        Load(lwfName, string.Empty, string.Empty, 0f, 1f, 0, null, data.Data, false, false);
        lwf.rootMovie.GotoAndStop(StartFrame);

        if (playOnLoad)
        {
            Play();
        }

        FitMovie();
    }

    public void Play(int startFrame, int endFrame, int loopTo, bool looping)
    {
        StartFrame = startFrame;
        EndFrame = endFrame;
        LoopTo = loopTo;
        Looping = looping;

        Play();
    }

    /// <summary>
    /// Starts from StartFrame at the next update.
    /// </summary>
    public void Play()
    {
        playing_ = true;
        startPending_ = true;
    }

    /// <summary>
    /// Stays on the frame shown.
    /// </summary>
    public void Stop()
    {
        playing_ = false;
        startPending_ = false;
    }

    public void SetAlpha(float alpha)
    {
        alpha_ = alpha;
    }

    public void Scale(float scaleX, float scaleY)
    {
        scaleX_ = scaleX;
        scaleY_ = scaleY;
        FitMovie();
    }

    protected override void Update()
    {
        if (lwf == null)
        {
            return;
        }

        if (playing_)
        {
            StepFrame();
        }

        FitMovie();
    }

    private void StepFrame()
    {
        LWF.Movie movie = lwf.rootMovie;
        int endFrame = EndFrame < 0 ? movie.totalFrames - 1 : EndFrame;
        int frame;

        if (startPending_)
        {
            startPending_ = false;
            frame = StartFrame;
        }
        else if (movie.currentFrame >= endFrame)
        {
            if (!Looping)
            {
                playing_ = false;
                return;
            }

            frame = LoopTo;
        }
        else
        {
            frame = movie.currentFrame + 1;
        }

        movie.GotoAndStop(frame);
        OnMovieFrame(movie);
    }

    private void FitMovie()
    {
        if (lwf == null)
        {
            return;
        }

        LWF.Movie movie = lwf.rootMovie;
        if (FitToTransform == null)
        {
            movie.scaleX = scaleX_;
            movie.scaleY = scaleY_;
            return;
        }

        LWF.Bounds bounds = movie.GetBounds();
        float width = bounds.xMax - bounds.xMin;
        float height = bounds.yMax - bounds.yMin;
        Rect rect = FitToTransform.rect;
        if (width <= 0f || height <= 0f || rect.width <= 0f || rect.height <= 0f)
        {
            return;
        }

        float fitX = rect.width / width;
        float fitY = rect.height / height;
        float scale = FitToTransformBehavior == FitBehavior.Fill ? Mathf.Max(fitX, fitY) : Mathf.Min(fitX, fitY);

        movie.scaleX = scale * scaleX_;
        movie.scaleY = scale * scaleY_;
        movie.x = -(bounds.xMin + width * 0.5f) * movie.scaleX;
        movie.y = -(bounds.yMin + height * 0.5f) * movie.scaleY;
    }
}
