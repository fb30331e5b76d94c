/*
 * Vote panel for a trial. Each button toggles between its own verdict and abstaining, fires the
 * animator trigger of the same name, and raises its UnityEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class JudgementPanelController : UIController
{
    public UnityEvent OnGuiltyClicked;
    public UnityEvent OnInnocentClicked;
    private Animator animator_;

    private Judgement currentJudgement_;

    private void Awake()
    {
        animator_ = GetComponent<Animator>();
    }

    public void HandleClickGuilty()
    {
        PlaySound("Sound/Common/ClickSound3");
        // Clicking the verdict already chosen withdraws it to Abstain; clicking the other verdict
        // switches straight to it.
        if (currentJudgement_ == Judgement.Guilty)
        {
            currentJudgement_ = Judgement.Abstain;
            animator_.SetTrigger("Abstain");
        }
        else
        {
            currentJudgement_ = Judgement.Guilty;
            animator_.SetTrigger("Guilty");
        }
        // Raised on every click, whatever state results.
        OnGuiltyClicked.Invoke();
    }

    public void HandleClickInnocent()
    {
        PlaySound("Sound/Common/ClickSound3");
        if (currentJudgement_ == Judgement.Innocent)
        {
            currentJudgement_ = Judgement.Abstain;
            animator_.SetTrigger("Abstain");
        }
        else
        {
            currentJudgement_ = Judgement.Innocent;
            animator_.SetTrigger("Innocent");
        }
        OnInnocentClicked.Invoke();
    }
}
