/*
 * Shows the achievement genres as an expandable list and passes role picks upward. Once services
 * are ready, OnEnable builds one AchievementsGenreListItem per genre from the template.
 * AddListItem wires each item so that activating one genre collapses every other expanded genre. A
 * role chosen inside any genre is raised again through onRoleSelect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class AchievementsCategoryPanel : ListController<Achievements.Genre>
{
	public AchievementsGenreListItem genreListItemTemplate;

	public event Action<Achievements.Role>          onRoleSelect;
	
	public System.Collections.IEnumerator Start()
    {
        // The coroutine only waits. Genres are shown by OnEnable, which returns early until
        // services are ready.
        yield return new WaitForServiceInitialization();
    }


	void OnEnable()
   {
		// The template is hidden so that only its clones show; this runs even when services are
		// not ready yet.
		genreListItemTemplate.gameObject.SetActive(false);

		if (!GlobalServiceLocator.IsReady) {
			return;
		}

		ShowGenres();
	}

    public override void AddListItem(ListItem<Achievements.Genre> listItem, Achievements.Genre data)
    {
      base.AddListItem(listItem, data);
      (listItem as AchievementsGenreListItem).OnItemActivated += onGenreSelected;
      (listItem as AchievementsGenreListItem).onRoleSelected += onListItemRoleSelected;
    }

    private void onGenreSelected(ListItem<Achievements.Genre> genre)
    {
      foreach (var listItem in listItems)
      {
        // Items are matched by Index, so the activated genre keeps whatever expanded state its own
        // click gave it.
        if (listItem.Index != genre.Index && (listItem as AchievementsGenreListItem).Expanded)
        {
          (listItem as AchievementsGenreListItem).CollapseGenre();
        }
      }
    }

	private void onListItemRoleSelected(Achievements.Role role)
	{
		if (onRoleSelect != null) {
			onRoleSelect(role);
		}
	}

	private void ShowGenres()
    {
      var genres = GlobalServiceLocator.AchievementService.GetGenres();
      SetListData(genres, genreListItemTemplate);
    }
}
