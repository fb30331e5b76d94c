using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

///<summary> 
/// This is the controller for the full list of buttons
/// This is where we handle the buttons colliding together
/// as well as setting what is currently selected
///</summary>
public class CustomizationMenuListController : UIController
{

    // Various local variables to set up logic
    [SerializeField]
    public OnSelectCustomizationListItemEvent onSelect;

    public CustomizationSelectionPopupController selectionPopupInstance;

    // Holds all of our menu buttons
    public List<CustomizationMenuButtonController> menuButtons;
    private CustomizationMenuButtonController currentButton_;
    private CustomizationMenuButtonController previousButton_;

    public float totalInterpTime = 0.4f;

    // Size of the buttons when not selected
    private Vector2 defaultSize_;

    // Size of the buttons when selected
    private Vector2 bigSize_;

    // Decides if we want to transition between the buttons, if false don't transition on movement
    private bool isDoingTransition_;

    // Holds the time that has passed in the current transition
    private float currentInterpTime_;

    void Start()
    {
        Button button = menuButtons[0].button;
        defaultSize_ = button.image.rectTransform.sizeDelta;
        bigSize_ = defaultSize_;
        bigSize_.y = bigSize_.y * 2f;
    }

    ///<summary>
    /// Sets a flag so in the update we know we are in a transition
    ///</summary>
    private void StartTransition()
    {
        isDoingTransition_ = true;
        currentInterpTime_ = 0f;
    }

    ///<summary>
    /// Allows the update function to stop doing lerping code
    ///</summary>
    private void FinishTransition()
    {
        isDoingTransition_ = false;
    }

    ///<summary>
    /// Running animation logic to move the buttons when transitioning between buttons
    ///</summary>
    void Update()
    {
        if (isDoingTransition_)
        {
            // Update interp time
            currentInterpTime_ += Time.deltaTime;
            float interp = currentInterpTime_ / totalInterpTime;

            // Get default size so we can Lerp to it in this step
            Vector2 newSizeCurrent = Vector3.Lerp(defaultSize_, bigSize_, interp);
            // Set the current size
            currentButton_.button.image.rectTransform.sizeDelta = newSizeCurrent;

            // Get default size so we can Lerp to it in this step
            if (previousButton_)
            {
                Vector2 newSizeLast = Vector3.Lerp(bigSize_, defaultSize_, interp);

                //Set the last size
                previousButton_.button.image.rectTransform.sizeDelta = newSizeLast;
            }

            // Make sure they are touching
            SnapImagesTogether();


            // If we are done we can break out
            if (currentInterpTime_ >= totalInterpTime)
            {
                FinishTransition();
            }
        }
    }

    ///<summary>
    /// This is the main method we use to determine which button has been pressed
    ///</summary>
    public void HandleButtonClick(CustomizationMenuButtonController button)
    {
        // If we have done a transition this frame and are currently clicking a new button don't allow it
        if (isDoingTransition_ && button != currentButton_)
        {
            EventSystem.current.SetSelectedGameObject(currentButton_.gameObject);
            return;
        }

        // If we have already selected a button we need to do some bookkeeping
        if (currentButton_ != null)
        {
            // Only change button if we are selecting something new
            if (button != currentButton_)
            {
                currentButton_.Shrink();
                button.Expand();
            }
        }
        else
        {
            // No current button so we must have just expanded the first button
            button.Expand();
        }

        // Update the currentPressed button and previous button
        if (currentButton_ != null
            && previousButton_ != currentButton_)
        {
            // If we clicked the same button twice in a row allow the callback to happen and we're done
            if (currentButton_ == button)
            {
                if (onSelect != null)
                {
                    Customization.CustomizationType customizationType = button.type;
                    PlaySound("Sound/Common/ClickSound");
                    onSelect.Invoke(customizationType);
                }

                return;
            }

            previousButton_ = currentButton_;
        }

        // Set the current
        PlaySound("Sound/Common/ClickSound");
        currentButton_ = button;
        EventSystem.current.SetSelectedGameObject(currentButton_.gameObject);

        // Set transition to true so we can do a painless transition
        StartTransition();
    }

    ///<summary>
    /// Enforces the order of the buttons and snaps them together
    /// We need this for consistent UX in the case the buttons happen to have different sizes
    ///</summary>
    protected void SnapImagesTogether()
    {

        UnityEngine.UI.Button previousButton = null;

        // Reordering our buttons so the animations work consistently
        Vector3 newPosition = new Vector3();

        foreach (CustomizationMenuButtonController controller in menuButtons)
        {
            Button thisButton = controller.button;
            if (previousButton != null)
            {
                newPosition.x = previousButton.image.rectTransform.localPosition.x;
                newPosition.y = previousButton.image.rectTransform.localPosition.y - (previousButton.image.rectTransform.sizeDelta.y * previousButton.image.rectTransform.localScale.y);
                thisButton.image.rectTransform.localPosition = newPosition;
            }

            previousButton = thisButton;
        }
    }

    ///<summary>
    /// How we know if we should refresh the current button
    ///</summary>
    public void OnCustomizationItemSelected(Customization.CustomizationType type, int value)
    {
        // only update if we have selected an inventory item and 
        // we have not selected the same item
        if (currentButton_.type == type
            && currentButton_.id != value)
        {
            currentButton_.Refresh(true);

            if (type == Customization.CustomizationType.Character)
            {
                CustomizationMenuButtonController deathAnimationButton = menuButtons.Find(a => a.type == Customization.CustomizationType.DeathAnimation);
                if (deathAnimationButton != null)
                {
                    deathAnimationButton.Refresh(false);
                }
            }
        }
    }

    #region EventClasses
    [System.Serializable]
    public class OnSelectCustomizationListItemEvent : UnityEvent<Customization.CustomizationType>
    {
    }
    #endregion EventClasses
}
