/*
 * Renders one achievement row: a localized title and description, two atlas sprites, and earned
 * styling.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.U2D;

public class AchievementsContentItem : ListItem<Achievements.Achievement>
{
	public SpriteAtlas imageAtlas;
	public Image       leftImage;
	public Image       rightImage;
	public Image       unearnedOverlay;
	public TextMeshProUGUI titleText;
	public TextMeshProUGUI bodyText;


	protected override void OnDataSet(Achievements.Achievement achievement) {

		// Keys are built by appending the id, so id 12 reads "GUI_ACHIEVEMENT_TITLE12".
		titleText.SetText(l10n("GUI_ACHIEVEMENT_TITLE" + achievement.id));
		bodyText.SetText(l10n("GUI_ACHIEVEMENT_DESC" + achievement.id));

		leftImage.sprite = imageAtlas.GetSprite(achievement.icon);
		// The points value is used as a sprite name in the same atlas as the icon.
		rightImage.sprite = imageAtlas.GetSprite(achievement.points);

		// The overlay shows only for unearned achievements; earned titles get the parsed colour
		// and unearned ones gray.
		unearnedOverlay.gameObject.SetActive(!achievement.isEarned);
		if (achievement.isEarned) {
			titleText.color = ExtensionMethods.ParseColor("#FDBF2DFF");
		}
		else {
			titleText.color = Color.gray;
		}
	}
}
