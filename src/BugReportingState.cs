/// <summary>
/// Steps of bug reporting: idle, creating a report, showing the form, submitting it.
/// </summary>
public enum BugReportingState
{
	Idle,
	CreatingBugReport,
	ShowingForm,
	SubmittingForm,
}
