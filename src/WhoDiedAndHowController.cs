/*
 * Presents a death announcement. Setters fill the cause, the extra text and the extra role icons.
 * Show activates the object and triggers the first animator step, and ShowRole sets the role's
 * main sprite and triggers the reveal step. The Animator is cached in Awake, so Show and ShowRole
 * need Awake to have run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.Events;

public class WhoDiedAndHowController : MonoBehaviour
{
    private Animator animator_;

    public TextMeshProUGUI HowLabel;
    public TextMeshProUGUI NameLabel;
    public TextMeshProUGUI RoleLabel;
    public TextMeshProUGUI AdditionalLabel;

    public Image RoleImage;

    public Role Role;
    public SpriteAtlas RoleAtlas;

    public Image[] RoleIcons;

    public UnityEvent OnAnimationFinished = new UnityEvent();

    private void Awake()
    {
        animator_ = GetComponent<Animator>();
    }

    public void Reset()
    {
        // The how and additional labels are cleared inside this loop, so they are only cleared
        // when RoleIcons has entries.
        foreach (var icon in RoleIcons)
        {
            icon.gameObject.SetActive(false);
            AdditionalLabel.SetText(string.Empty);
            HowLabel.SetText(string.Empty);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        animator_.SetTrigger("WhoDied_Next");
    }

    public void SetHow(string how)
    {
        HowLabel.SetText(how);
    }

    public void SetAdditionalText(string additional)
    {
        AdditionalLabel.SetText(additional);
    }

    public void SetAdditionalIcon(int index, Sprite sprite)
    {
        // index must be within RoleIcons.
        RoleIcons[index].gameObject.SetActive(true);
        RoleIcons[index].sprite = sprite;
    }

    public void ShowRole()
    {
        // Without a "main" icon key, the previous sprite stays.
        if (Role.Icons.ContainsKey("main"))
        {
            RoleImage.sprite = RoleAtlas.GetSprite(Role.Icons["main"]);
        }

        animator_.SetTrigger("RoleReveal_Next");
    }

    private void OnAnimationCompleted()
    {
        OnAnimationFinished.Invoke();
    }
}
