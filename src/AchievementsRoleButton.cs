/*
 * One role entry in an expanded genre: it shows the role name in its parsed colour, and a click
 * plays a sound and then raises item activation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AchievementsRoleButton : ListItem<Achievements.Role>
{
	public TextMeshProUGUI roleName;

  void Start()
  {
    GetComponent<Button>().onClick.AddListener(() =>
    {
      PlaySound("Sound/Common/ClickSound");
      RaiseOnItemActivated();
    });
  }

	protected override void OnDataSet(Achievements.Role role)
	{
	  roleName.SetText(role.name);
	  roleName.color = role.color.ParseColor();
	}
}
