/*
 * Test screen: Start waits for service initialization, and HandleTriggerPopup shows a localized
 * yes/no dialog, logs the chosen button and then closes the dialog.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class TestController : UIController
{
	public Image img;

	System.Collections.IEnumerator Start()
	{
		yield return new WaitForServiceInitialization();
	}

	public void HandleTriggerPopup()
	{
		var mainDialog = ShowDialog(l10n("GUI_REMEMBER_ME"), l10n("GUI_CANNOT_ACCEPT_SECOND_GAME"), DialogDetails.Preset.YES_NO);
		mainDialog.OnButtonActivated += index =>
		{
			switch (index)
			{
				// Button indices 3 and 4 are logged; any other index only closes the dialog.
				case 3:
					Debug.Log("Yes");
					break;
				case 4:
					Debug.Log("No");
					break;
			}
			mainDialog.Close();
		};
	}
}
