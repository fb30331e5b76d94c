using UnityEngine;
using Xunit;

public class DialogTests
{
    [Fact]
    public void ShowDialogBuildsThePresetDialogAndReportsAPress()
    {
        GameObject screen = new GameObject("Screen");
        UIController controller = screen.AddComponent<UIController>();
        GameObject prefab = new GameObject("DialogPrefab");
        prefab.SetActive(false);
        screen.AddComponent<DialogProvider>().Prefab = prefab.AddComponent<DialogController>();

        DialogController dialog = controller.ShowDialog("Leave?", "The game goes on without you.", DialogDetails.IconType.QUESTION, DialogDetails.Preset.YES_NO);
        int pressed = 0;
        dialog.OnButtonActivated += id => pressed = id;

        DialogDetails yesNo = DialogDetails.Presets[DialogDetails.Preset.YES_NO];
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal("Leave?", dialog.TitleText.text);
        Assert.Equal("The game goes on without you.", dialog.MessageText.text);
        Assert.Equal(yesNo.button1Details.label, dialog.Button1Text.text);
        Assert.Equal(yesNo.button2Details.label, dialog.Button2Text.text);

        dialog.Button2.onClick.Invoke();

        Assert.Equal((int)DialogController.DialogActionButton.NO, pressed);
    }
}
