/*
 * Tracks the current scene, the active special events and disconnection state, and turns server
 * messages into the service's raised events. The constructor registers the network callbacks, so
 * messages that arrive after construction reach the handlers. Scene changes go through ShowScene,
 * which loads a Unity scene by name. Preload progress is derived from the bundle list and a
 * remaining counter that each finished download lowers.
 */
using System.Collections.Generic;
using BMG;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationService : IApplicationService
{
    // Constants
    protected const string res = "res/";

    protected const string xmlBundleName = "xmldata/main.unity3d";
    protected const string xmlBundleLocalizationName = "xmldata/localization.unity3d";
    protected const string xmlContext = "xml";

    // For loading the resource bundles and queueing downloads
    protected IAssetService assetService_;
    protected INetworkService networkService_;
    protected SharedInfoProfile profile_;
    protected int preloadQueueTotal_;
    protected int preloadQueueRemaining_;
    protected List<SpecialEvent> specialEvents_ = new List<SpecialEvent>();
    protected Scene currentScene_;
    protected List<string> preloadBundles_ = new List<string>();

    /// <summary>
    /// Only scenes in this map can be loaded; the values are the Unity scene names passed to
    /// SceneManager.LoadScene.
    /// </summary>
    protected Dictionary<Scene, string> sceneList_ = new Dictionary<Scene, string>
    {
        {Scene.Login, "Login"},
        {Scene.Home, "Home"},
        {Scene.Lobby, "Lobby"},
        {Scene.Game, "Game"},
        {Scene.EndGame, "EndGame"},
    };

    public ApplicationService(SharedInfoProfile profile,
        IAssetService assetService,
        INetworkService networkService)
    {
        IsServiceInitializationComplete = false;
        IsSpecialEventsReceived = false;

        assetService_ = assetService;
        networkService_ = networkService;
        profile_ = profile;

        networkService_.RegisterCallback(Server.MessageType.ActiveSpecialEvents, HandleOnActiveSpecialEvents);
        networkService_.RegisterCallback(Server.MessageType.ReturnToHome, HandleReturnToHome);
        networkService_.RegisterCallback(Server.MessageType.Disconnected, HandleDisconnectMessage);
        networkService_.OnDisconnected += HandleServerOnDisconnected;
    }

    public override void ShowScene(Scene scene)
    {
        // A request for the current scene, or for an unmapped one, loads nothing and only logs;
        // OnSceneLoaded is raised in every case.
        if (sceneList_.ContainsKey(scene) && scene != currentScene_)
        {
            Debug.LogFormat("Switched to {0} Scene", scene);
            SceneManager.LoadScene(sceneList_[scene]);
            currentScene_ = scene;
        }
        else
        {
            Debug.LogFormat("{0} is not defined in sceneList_", scene);
        }

        RaiseOnSceneLoaded(scene);
    }

    public override Scene CurrentScene
    {
        get
        {
            return currentScene_;
        }
    }

    public override void PingServer()
    {
        networkService_.Ping();
    }

    public override bool IsMobilePlatform
    {
        get
        {
            return Application.isMobilePlatform;
        }
    }

    public override void SetServiceInitializationComplete(bool isInitialized)
    {
        IsServiceInitializationComplete = true;
        RaiseOnServicesInitalized();
    }

    public override List<SpecialEvent> GetSpecialEvents()
    {
        return specialEvents_;
    }

    // Handlers

    private void HandleAssetBundleQueueProgress(string bundleName, float progress)
    {
        // Completed bundles count as whole units and the one in flight adds its fraction; e.g. 4
        // bundles, 3 remaining and progress 0.5 give (4 - 3 + 0.5) / 4 = 0.375, and once none
        // remain the result is 1.
        float fileProgress =
            (preloadBundles_.Count - preloadQueueRemaining_ + (preloadQueueRemaining_ > 0 ? progress : 0f)) /
            preloadBundles_.Count;
        RaiseOnPreloadProgress(bundleName, fileProgress);
    }

    private void HandleAssetBundleQueueCompleted()
    {
        Debug.Log("Preloading Completed");
        RaiseOnPreloadCompleted();
    }

    private void HandleAssetBundleDownloadCompleted(string bundleName)
    {
        // Each finished bundle lowers the count from which the progress fraction is built.
        preloadQueueRemaining_--;
    }

    private void HandleOnActiveSpecialEvents(Server.BaseMessage msg)
    {
        var asem = (Server.ActiveSpecialEventsMessage)msg;
        // Clearing empties the list object that GetSpecialEvents returned earlier, before the
        // field is pointed at the message's list.
        specialEvents_.Clear();
        specialEvents_ = asem.specialEvents;
        IsSpecialEventsReceived = true;
        RaiseOnActiveSpecialEvents(specialEvents_);
    }

    private void HandleReturnToHome(Server.BaseMessage msg)
    {
        RaiseOnReturnToHome();
    }

    private void HandleDisconnectMessage(Server.BaseMessage msg)
    {
        var message = (Server.DisconnectMessage)msg;
        // A positive reason selects a specific key, e.g. reason 3 gives GUI_DISCONNECTED_3; zero
        // or less falls back to the generic key.
        if (message.Reason > 0)
        {
            LoginMessagel10nKey = "GUI_DISCONNECTED_" + message.Reason;
        }
        else
        {
            LoginMessagel10nKey = "GUI_DISCONNECTED";
        }

        // The connection is closed before listeners hear of the disconnect.
        networkService_.Disconnect();
        RaiseOnDisconnected();
    }

    private void HandleServerOnDisconnected(DisconnectReason reason, string description)
    {
        // Transport-level disconnects raise the same event as a server disconnect message, but
        // leave LoginMessagel10nKey unchanged.
        RaiseOnDisconnected();
    }

    private float GetDPI()
    {
        float dpi = Screen.dpi;
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject obj_DisplayMetrics = new AndroidJavaObject("android.util.DisplayMetrics");
        obj_Activity.Call<AndroidJavaObject>("getWindowManager")
            .Call<AndroidJavaObject>("getDefaultDisplay")
            .Call("getMetrics", obj_DisplayMetrics);
        // Screen.dpi is replaced by the average of Android's reported horizontal and vertical
        // density, e.g. 400 and 420 give 410; these JNI calls need an Android runtime.
        dpi = (obj_DisplayMetrics.Get<float>("xdpi") + obj_DisplayMetrics.Get<float>("ydpi")) * 0.5f;

        return dpi;
    }
}
