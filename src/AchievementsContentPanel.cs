using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsContentPanel : ListController<Achievements.Achievement>
{
	public AchievementsContentItem contentItemTemplate;
	List<Achievements.Achievement> achievements_;
	
	void Start()
	{
		contentItemTemplate.gameObject.SetActive(false);
	}

	public void ShowAchievements(List<Achievements.Achievement> achievements)
	{
		achievements_ = achievements;
		SortAchievements();
		SetListData(achievements_, contentItemTemplate);
	}

	// Sorting the inner contents by : earned -> genre -> role -> number
	private void SortAchievements()
	{
		achievements_.Sort((a, b) =>
		                  {
			                  // sort by earned
			                  var comparison = -a.isEarned.CompareTo(b.isEarned);
			                  if (comparison != 0) {
				                  return comparison;
			                  }

			                  // then sort by genre 'normal roles etc'
			                  comparison = String.Compare(a.genre, b.genre, true);
			                  if (comparison != 0) {
				                  return comparison;
			                  }

			                  // then sort by the role (or global)
			                  comparison = String.Compare(a.role, b.role, true);
			                  if (comparison != 0) {
				                  return comparison;
			                  }

			                  // then sort by index
			                  return a.id - b.id;
		                  });

	}
}
