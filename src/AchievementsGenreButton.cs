/*
 * Displays a genre's name in its parsed colour and plays a click sound; expanding is handled by
 * AchievementsGenreListItem's listener on the same Button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AchievementsGenreButton : ListItem<Achievements.Genre>
{
	public TextMeshProUGUI genreName;

  void Start()
  {
    GetComponent<Button>().onClick.AddListener(() =>
    {
      PlaySound("Sound/Common/ClickSound");
    });
  }

	protected override void OnDataSet(Achievements.Genre genre)
	{
	  genreName.SetText(genre.name);
	  genreName.color = genre.color.ParseColor();
	}
}
