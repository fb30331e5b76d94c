/*
 * Base of the components that watch the running game for a problem (FramerateMonitor): Trigger
 * files a bug report named after the monitor through the bug reporting client, configuring the
 * client first when there is none.
 */
using Unity.Cloud.BugReporting;
using Unity.Cloud.BugReporting.Plugin;
using UnityEngine;

public class BugReportingMonitor : MonoBehaviour
{
    protected void Trigger()
    {
        if (UnityBugReporting.CurrentClient == null)
        {
            UnityBugReporting.Configure();
        }

        string monitorName = GetType().Name;
        UnityBugReporting.CurrentClient.CreateBugReport(report =>
        {
            report.Summary = string.Format("[Monitor] {0}", monitorName);
            report.Dimensions.Add(new BugReportNamedValue { Name = "Monitor", Value = monitorName });
            UnityBugReporting.CurrentClient.SendBugReport(report, (success, sentReport) =>
            {
                Debug.LogFormat("Bug report from {0} sent: {1}", monitorName, success);
            });
        });
    }
}
