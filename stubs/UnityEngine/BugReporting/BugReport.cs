// Stand-in for the Unity Cloud Diagnostics bug-reporting package (Unity.Cloud.BugReporting): reports are built, sent nowhere.
using System;
using System.Collections.Generic;

namespace Unity.Cloud.BugReporting
{
	public class BugReportNamedValue
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}

	public class BugReport
	{
		public List<BugReportNamedValue> DeviceMetadata { get; private set; }
		public List<BugReportNamedValue> Dimensions { get; private set; }
		public List<BugReportNamedValue> Fields { get; private set; }
		public string Summary { get; set; }

		public BugReport()
		{
			DeviceMetadata = new List<BugReportNamedValue>();
			Dimensions = new List<BugReportNamedValue>();
			Fields = new List<BugReportNamedValue>();
		}
	}

	public interface IBugReportingClient
	{
		void AddDeviceMetadata(string key, string value);
		void TakeScreenshot(int maximumWidth, int maximumHeight, Action<object> callback);
		void CreateBugReport(Action<BugReport> callback);
		void SendBugReport(BugReport bugReport, Action<bool, BugReport> callback);
	}
}
