/*
 * Drives one character's head: InitForGame registers the instance in Singleton, widens the mask,
 * turns off the parent's SortingGroup and starts a looping chew sound. While the game manager
 * reports chop time, a left click starts the chop animation, marks the character busy and swaps
 * chewing for a one-shot voice sound. AnimationPart1 advances the chop trigger state, and
 * AnimationPart2 clears the busy flag and resumes chewing; until it runs, clicks are ignored. The
 * failure animations share CharacterFailed, so only the first of them plays.
 */
using System;
using UnityEngine;

public class HeadController : MonoBehaviour {

    [SerializeField] private Animator animator;
    [SerializeField] private Animator leftEyeAnimator;
    [SerializeField] private Animator rightEyeAnimator;
    [SerializeField] private Animator backgroundAnimator;

    [SerializeField] private GameObject box;
    [SerializeField] private SpriteMask mask;

    public string CharacterName { get; private set; }

    /// <summary>
    /// Handle from SoundHelper for the looping chew, kept so StopChewwing can stop it before the
    /// chop sound and on destroy.
    /// </summary>
    private AudioSource currentChewwingSound;

    private int fartPercent = 10;

    public bool CharacterBusy { get; private set; }

    public bool CharacterFailed { get; private set; }

    public void InitForGame(string characterName) {
        CharacterName = characterName;

        Singleton.HeadController = this;

        mask.transform.localScale = new Vector3(2.0f, 1.0f, 1.0f);

        transform.parent.gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>().enabled = false;

        PlayChewwing();
    }

    private void OnDestroy() {
        StopChewwing();
    }

    #region unboxing aniamtion

    public void Unbox(bool withAnimation = false) {
        // With animation, the box's Animator is enabled to play its unboxing clip; without it, the
        // box is hidden at once.
        if (withAnimation) {
            box.GetComponent<Animator>().enabled = true;
        } else {
            box.SetActive(false);
        }
    }

    #endregion

    public void AnimateNoHit() {
        if (CharacterFailed) {
            return;
        }

        CharacterFailed = true;
        animator.SetTrigger("NoHit");
    }

    /// <summary>
    /// Reuses the NoHit trigger but leaves CharacterFailed unchanged, so a later failure animation
    /// can still play.
    /// </summary>
    public void AnimateBackToStand() {
        animator.SetTrigger("NoHit");
    }

    public void AnimateFail() {
        if (CharacterFailed) {
            return;
        }

        CharacterFailed = true;

        animator.SetTrigger("chopFail");
        backgroundAnimator.SetTrigger("bkgFail");
        // Each eye animator is optional and is switched on only when one is assigned.
        if (leftEyeAnimator != null) {
            leftEyeAnimator.enabled = true;
        }
        
        if (rightEyeAnimator) {
            rightEyeAnimator.enabled = true;
        }
    }

    public void AnimateBadSushi() {
        if (CharacterFailed) {
            return;
        }

        CharacterFailed = true;
        animator.SetTrigger("eatBad");
    }

    public void AnimateSuccess() {
        animator.SetTrigger("chopSuccess");
    }

    private void AnimateChop() {
        CharacterBusy = true;

        PlayHaiSound();

        animator.SetTrigger("chop");
    }

    /// <summary>
    /// Clicks count only while the game manager reports chop time and no chop is playing; any other
    /// click does nothing.
    /// </summary>
    private void Update() {
        if (!Singleton.GameManager.ChopTime || CharacterBusy) {
            return;
        }

        if (Input.GetMouseButtonDown(0)) {
            AnimateChop();
        }
    }

    public void AnimationPart1() {
        Singleton.ChopTriggerController.ProceedChopState();
    }

    public void AnimationPart2() {
        CharacterBusy = false;

        PlayChewwing();
    }

    private void PlayHaiSound() {
        StopChewwing();
        // Random.Range with ints returns 0 to 99, so 10 >= roll holds for rolls 0 through 10,
        // giving an 11 in 100 chance of the FART clip.
        if (fartPercent >= UnityEngine.Random.Range(0, 100)) {
            SoundHelper.PlaySFX("FART", false);
            fartPercent = 10;
        } else {
            SoundHelper.PlaySFX("HAI", false);
        }
    }

    public void PlayChewwing() {
        currentChewwingSound = SoundHelper.PlaySFX("CHEW", true);
    }

    public void StopChewwing() {
        if (currentChewwingSound != null) {
            SoundHelper.StopSFX(currentChewwingSound);
        }
    }
}
