using System;
using System.Collections.Generic;

public abstract class IApplicationService
{

    public string LoginMessagel10nKey { get; set; }

    public VersionInfo VersionInfo;

    public bool AutoBugReportEnabled;
    
    /// <summary>
    /// Pre-load (splash screen) started
    /// </summary>
    public event System.Action<int> OnPreloadStarted = (a) => { };

    /// <summary>
    /// Pre-load progress status
    /// </summary>
    public event System.Action<string, float> OnPreloadProgress = (a, b) => { };

    /// <summary>
    /// Pre-load (splash screen) completed
    /// </summary>
    public event System.Action OnPreloadCompleted = () => { };

    /// <summary>
    /// Dispatched when all services including AssetService and PlatformService are initalized.
    /// </summary>
    public event System.Action OnServicesInitialized = () => { };

    /// <summary>
    /// Dispatched when location services are initalized.
    /// </summary>
    public event System.Action OnLocationServicesInitalized = () => { };

    /// <summary>
    /// Dispatched when Disconnected 
    /// </summary>
    public event System.Action OnDisconnected = () => { };
	
    /// <summary>
    /// Dispatched when Active Special Events are Received
    /// </summary>
    public event System.Action<List<SpecialEvent>> OnActiveSpecialEvents = (a) => { };
    
    /// <summary>
    /// Dispatched when returning to home
    /// </summary>
    public event System.Action OnReturnToHome = () => { };

    public event System.Action<Scene> OnSceneLoaded = (a) => { };
    
    /// <summary>
    /// indicates if all Application services are Initialized or not
    /// </summary>
    public bool IsServiceInitializationComplete
    {
        get;
        protected set;
    }
    
    /// <summary>
    /// indicates if Special Event is received or not
    /// </summary>
    public bool IsSpecialEventsReceived
    {
        get;
        protected set;
    }
    
    public abstract void SetServiceInitializationComplete(bool isInitialized);
    public abstract List<SpecialEvent> GetSpecialEvents();
	
    public abstract Scene CurrentScene
    {
        get;
    }
    
    public abstract void ShowScene(Scene scene);
	public abstract void PingServer();
	
	public abstract bool IsMobilePlatform
	{
		get;
	}

    /// <summary>
    /// Called when [pre-load started].
    /// </summary>
    /// <param name="count">The count.</param>
    protected void RaiseOnPreloadStarted(int count)
    {
        OnPreloadStarted(count);
    }

    /// <summary>
    /// Called when [pre-load progress].
    /// </summary>
    /// <param name="file">The file.</param>
    /// <param name="progress">The progress.</param>
    public void RaiseOnPreloadProgress(string file, float progress)
    {
        OnPreloadProgress(file, progress);
    }

    /// <summary>
    /// Called when [pre-load completed].
    /// </summary>
    protected void RaiseOnPreloadCompleted()
    {
        OnPreloadCompleted();
    }

    /// <summary>
    /// Called on services initalized.
    /// </summary>
    protected void RaiseOnServicesInitalized()
    {
        OnServicesInitialized();
    }

    /// <summary>
    /// Called on geolocation services initalized.
    /// </summary>
    protected void RaiseOnLocationServicesInitalized()
    {
        OnLocationServicesInitalized();
    }

    /// <summary>
    /// Called on disconnected.
    /// </summary>
    protected void RaiseOnDisconnected()
    {
        OnDisconnected();
    }
    
    /// <summary>
    /// Called on active special events are received.
    /// </summary>
    protected void RaiseOnActiveSpecialEvents(List<SpecialEvent> specialEvents)
    {
        OnActiveSpecialEvents(specialEvents);
    }
    
    /// <summary>
    /// Called on return to home.
    /// </summary>
    protected void RaiseOnReturnToHome()
    {
        OnReturnToHome();
    }
    protected void RaiseOnSceneLoaded(Scene scene)
    {
        OnSceneLoaded(scene);
    }

}
