/*
 * Button for a single-target ability, built from the same parts as the self-target button: a role
 * icon, a verb label, a selection indicator and a remaining-uses badge driven by AbilityUses.
 * Enable and Disable toggle the Button's interactable state and an optional Animator "Enabled"
 * flag. Disable also hides the indicator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UE = UnityEngine;

public class SingleTargetMenuController : MonoBehaviour
{
    public Image RoleIcon;
    public GameObject AbilityUseBadge;
    public TextMeshProUGUI AbilityUsesRemainingLabel;
    public TextMeshProUGUI AbilityNameLabel;
    public GameObject ActiveIndicator;

    private Animator buttonAnimator_;
    private Button button_;
    /// <summary>
    /// -1 marks the count as unset, and the badge appears only for values above 0.
    /// </summary>
    private int abilityUses_ = -1;

    public int AbilityUses
    {
        get { return abilityUses_; }
        set
        {
            abilityUses_ = value;
            if (abilityUses_ > 0)
            {
                AbilityUseBadge.SetActive(true);
                AbilityUsesRemainingLabel.SetText(abilityUses_.ToString());
            }
            else
            {
                AbilityUseBadge.SetActive(false);
            }
        }
    }

    private void Awake()
    {
        buttonAnimator_ = GetComponent<Animator>();
        button_ = GetComponent<Button>();
    }

    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    public void SetRoleIcon(Sprite icon)
    {
        RoleIcon.sprite = icon;
    }

    public void SetRoleVerb(string verb)
    {
        AbilityNameLabel.SetText(verb);
    }

    public void SetSelected(bool isSelected)
    {
        ActiveIndicator.SetActive(isSelected);
    }

    public void Enable()
    {
        if (buttonAnimator_ != null)
        {
            buttonAnimator_.SetBool("Enabled", true);
        }

        button_.interactable = true;
    }

    public void Disable()
    {
        // The Animator flag is set only while this GameObject is itself active; the Button and the
        // indicator are updated either way.
        if(gameObject.activeSelf && buttonAnimator_ != null)
        {
            buttonAnimator_.SetBool("Enabled", false);
        }

        ActiveIndicator.SetActive(false);

        button_.interactable = false;
    }
}
