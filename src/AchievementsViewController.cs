/*
 * Drives the achievements screen. On each enable once services are ready, it fills the content
 * panel with the first genre's achievements, then subscribes once to the category panel so that
 * choosing a genre or a role reloads the content. Each load marks items as earned by looking their
 * ids up in UserService.EarnedAchievements before AchievementsContentPanel sorts them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class AchievementsViewController : HomeViewController
{
    
    public AchievementsCategoryPanel categoryPanel;
    public AchievementsContentPanel contentPanel;
    /// <summary>
    /// Stops the lambdas from being added again on every OnEnable, which would reload the content
    /// several times per pick.
    /// </summary>
    private bool handlersAdded;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    void OnEnable()
    {
        if(!GlobalServiceLocator.IsReady){
		    return;
        }
        PopulateList();
        
    }
	
	private void PopulateList()
    {
        ShowDefaultAchievements();
        if (handlersAdded)
        {
            return;
        }
        handlersAdded = true;
        
        categoryPanel.OnItemChosen += (index, genre) => 
        {
            var achievements = GlobalServiceLocator.AchievementService.GetAchievements(genre);
            
			foreach(var item in achievements){
				item.isEarned = GlobalServiceLocator.UserService.EarnedAchievements.Contains(item.id);
			}
            
          	// Scroll values are reset to 1 so that a new list does not keep the previous scroll
          	// position.
          	categoryPanel.scrollBar.value = 1;
			contentPanel.ShowAchievements(achievements);
          	contentPanel.scrollBar.value = 1;
        };
		
        categoryPanel.onRoleSelect += (role) => 
        {
          var achievements = GlobalServiceLocator.AchievementService.GetAchievements(role);
			
			foreach(var item in achievements){
				item.isEarned = GlobalServiceLocator.UserService.EarnedAchievements.Contains(item.id);
			}
            contentPanel.ShowAchievements(achievements);
          
          	contentPanel.scrollBar.value = 1;
          
        };
    }
	
	void ShowDefaultAchievements()
	{
		// Reads index 0, so at least one genre must exist.
		var defaultGenre = GlobalServiceLocator.AchievementService.GetGenres()[0];
		var achievements = GlobalServiceLocator.AchievementService.GetAchievements(defaultGenre);
		
		foreach(var item in achievements){
				item.isEarned = GlobalServiceLocator.UserService.EarnedAchievements.Contains(item.id);
			}
		
			contentPanel.ShowAchievements(achievements);
          	contentPanel.scrollBar.value = 1;
	}
}
