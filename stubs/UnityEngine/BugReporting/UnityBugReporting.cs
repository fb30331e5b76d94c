// Stand-in for the Unity Cloud Diagnostics bug-reporting plugin (Unity.Cloud.BugReporting.Plugin): a client that sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Cloud.BugReporting.Plugin
{
	public static class UnityBugReporting
	{
		public static IBugReportingClient CurrentClient { get; private set; }

		// Each call starts a new client with empty added metadata, as the callers expect.
		public static void Configure()
		{
			CurrentClient = new LocalBugReportingClient();
		}

		private class LocalBugReportingClient : IBugReportingClient
		{
			private readonly List<BugReportNamedValue> metadata_ = new List<BugReportNamedValue>();

			public void AddDeviceMetadata(string key, string value)
			{
				metadata_.Add(new BugReportNamedValue { Name = key, Value = value });
			}

			// No picture is taken; the callback gets no screenshot.
			public void TakeScreenshot(int maximumWidth, int maximumHeight, Action<object> callback)
			{
				callback(null);
			}

			public void CreateBugReport(Action<BugReport> callback)
			{
				BugReport report = new BugReport();
				report.DeviceMetadata.Add(new BugReportNamedValue { Name = "Platform", Value = Application.platform.ToString() });
				report.DeviceMetadata.Add(new BugReportNamedValue { Name = "Version", Value = Environment.OSVersion.VersionString });
				report.DeviceMetadata.AddRange(metadata_);
				callback(report);
			}

			// The report goes nowhere, so it is reported as not sent.
			public void SendBugReport(BugReport bugReport, Action<bool, BugReport> callback)
			{
				Debug.LogFormat("Bug report not sent (no service): {0}", bugReport.Summary);
				callback(false, bugReport);
			}
		}
	}
}
