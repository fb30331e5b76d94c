/*
 * Configures Unity bug reporting on start unless a client already exists.
 */
using Unity.Cloud.BugReporting.Plugin;
using UnityEngine;

public class BugReportingConfigureOnly : MonoBehaviour
{
    void Start()
    {
        if (UnityBugReporting.CurrentClient == null)
            UnityBugReporting.Configure();
    }
}
