// Stands in for the LWF runtime: the component that loads an LWF and plays it, frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Load accepts any path and data and builds the LWF at once (see LWF.LWF); then the load
/// callbacks run and each movie event handler gets the root movie. While autoPlay is on, every
/// Update plays one frame. Prefixes, z values, render queue, camera and the renderer type change
/// nothing: nothing is drawn. A subclass that needs its own Update overrides this one and calls it.
/// </summary>
public class LWFObject : MonoBehaviour
{
	public enum RendererType
	{
		Mesh,
		MeshWithSimpleTexture,
		Interactive,
		List,
		RenderTexture,
		UGUI,
		UI,
		UIVertexRenderer
	}

	public LWF.LWF lwf;
	public RendererType rendererType;

	private readonly List<Action<LWFObject>> loadCallbacks_ = new List<Action<LWFObject>>();
	private readonly List<Action<LWF.Movie>> movieHandlers_ = new List<Action<LWF.Movie>>();
	private bool autoPlay_;

	public void UseUIVertexRenderer()
	{
		rendererType = RendererType.UIVertexRenderer;
	}

	public void AddLoadCallback(Action<LWFObject> callback)
	{
		if (lwf != null)
		{
			callback(this);
		}
		else
		{
			loadCallbacks_.Add(callback);
		}
	}

	/// <summary>
	/// The stand-in knows no instance names: the handler gets the root movie once the LWF is
	/// loaded, at once if it already is.
	/// </summary>
	public void AddMovieEventHandler(string instanceName, Action<LWF.Movie> handler)
	{
		if (lwf != null)
		{
			handler(lwf.rootMovie);
		}
		else
		{
			movieHandlers_.Add(handler);
		}
	}

	public void Load(string path, string texturePrefix, string fontPrefix, float zOffset, float zRate,
		int renderQueueOffset, Camera camera, object data, bool autoPlay, bool ignored)
	{
		lwf = new LWF.LWF(path);
		autoPlay_ = autoPlay;

		Action<LWFObject>[] callbacks = loadCallbacks_.ToArray();
		loadCallbacks_.Clear();
		foreach (Action<LWFObject> callback in callbacks)
		{
			callback(this);
		}

		Action<LWF.Movie>[] handlers = movieHandlers_.ToArray();
		movieHandlers_.Clear();
		foreach (Action<LWF.Movie> handler in handlers)
		{
			handler(lwf.rootMovie);
		}
	}

	protected virtual void Update()
	{
		if (lwf != null && autoPlay_)
		{
			lwf.Exec();
		}
	}
}
