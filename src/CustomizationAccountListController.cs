using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages populating user account flag list items.
/// </summary>
public class CustomizationAccountListController : ListController<UserAccountFlag>
{
    public CustomizationAccountListItem CustomizationAccountListItemTemplate;

    public CustomizationAccountListController()
    {
    }

    /// <summary>
    /// Wait until services are ready.
    /// </summary>
    public IEnumerator Start()
    {
        bool wasReady = GlobalServiceLocator.IsReady;
        yield return new WaitForServiceInitialization();
        if (!wasReady && isActiveAndEnabled)
        {
            OnEnable();
        }
    }

    /// <summary>
    /// Initialize and process the user account flags.
    /// </summary>
    private void OnEnable()
    {
        if (GlobalServiceLocator.IsReady)
        {
            InitializeUserAccountFlagsList(GlobalServiceLocator.UserService.AccountFlags);
            GlobalServiceLocator.UserService.OnAccountFlagsChanged += HandleOnUserAccountFlagsUpdated;
        }
    }

    /// <summary>
    /// Clears list data and removes service event listeners.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();

        RemoveListeners();

        Clear();
    }

    /// <summary>
    /// Removes updated user account flags callback.
    /// </summary>
    private void OnDestroy()
    {
        RemoveListeners();
    }

    private void RemoveListeners()
    {
        GlobalServiceLocator.UserService.OnAccountFlagsChanged -= HandleOnUserAccountFlagsUpdated;
    }

    /// <summary>
    /// Creates the list item data and sets it to the list.
    /// </summary>
    private void InitializeUserAccountFlagsList(UserAccountFlags userAccountFlags)
    {
        UserAccountFlagsList userAccountFlagsList = new UserAccountFlagsList(userAccountFlags);
        List<UserAccountFlag> dataList = GlobalServiceLocator.ApplicationService.IsMobilePlatform ?
            userAccountFlagsList.Flags.FindAll(a => a.UserAccountFlagPlatformAvailability == UserAccountFlagPlatform.Mobile || a.UserAccountFlagPlatformAvailability == UserAccountFlagPlatform.Both) :
            userAccountFlagsList.Flags.FindAll(a => a.UserAccountFlagPlatformAvailability == UserAccountFlagPlatform.Web || a.UserAccountFlagPlatformAvailability == UserAccountFlagPlatform.Both);

        SetListData(dataList, CustomizationAccountListItemTemplate);
    }

    /// <summary>
    /// Refreshes user account flags.
    /// </summary>
    private void HandleOnUserAccountFlagsUpdated(UserAccountFlags userAccountFlags)
    {
        UserAccountFlagsList userAccountFlagsList = new UserAccountFlagsList(userAccountFlags);

        // List item update callback
        foreach (UserAccountFlag flag in userAccountFlagsList.Flags)
        {
            UpdateListItem(f => f.Id == flag.Id, flag);
        }
    }
}
