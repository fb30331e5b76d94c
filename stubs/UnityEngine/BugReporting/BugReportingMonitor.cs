// Stand-in for the bug-reporting package's BugReportingMonitor sample script: Trigger builds a report that is sent nowhere.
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
		UnityBugReporting.CurrentClient.CreateBugReport(report =>
		{
			report.Summary = string.Format("[Monitor] {0}", GetType().Name);
			UnityBugReporting.CurrentClient.SendBugReport(report, (success, sent) => { });
		});
	}
}
