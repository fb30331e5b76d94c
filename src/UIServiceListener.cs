using System;
using UnityEngine;


/// <summary>
/// Generic base class for establishing a consistent way for initializing services that a UI may depend on.
/// </summary>
public class UIServiceListener {
	protected void InitializeListeners (Action setUp) {
        if (GlobalServiceLocator.ApplicationService.IsServiceInitializationComplete) {
            setUp();
            return;
        }

        // We need this closure so that we can detach the listener.
        Action closure = null;

        closure = () => {
            GlobalServiceLocator.ApplicationService.OnServicesInitialized -= closure;
            setUp();
        };
        GlobalServiceLocator.ApplicationService.OnServicesInitialized += closure;
	}
}
