/*
 * Shows one of several negative-feedback messages and fades UI panels in or out through their
 * CanvasGroup alpha. FadeIn and FadeOut each keep a handle to their latest coroutine and the
 * CanvasGroup it drives. A new fade stops the previous fade of the same kind, and stops an
 * opposite fade only when that fade targets the same panel. Fading in activates the panel before
 * raising alpha; fading out deactivates it only after alpha reaches 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHelper : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can read it from their Start onward.
    /// </summary>
    public static UIHelper instance;

    [SerializeField] private GameObject negativeFeedbackPanel;

    private CanvasGroup canvasGroupFadeIn;
    private CanvasGroup canvasGroupFadeout;
    private Coroutine lastFadeinCoroutine, lastFadeoutCoroutine;

    private void Awake()
    {
        instance = this;
    }

    public void ShowNegativeFeedback(int index)
    {
        DataManager.instance.OutOfItemSound();
        negativeFeedbackPanel.SetActive(true);
        // The panel's first child holds one message per index. All of them are hidden and only the
        // given one is shown, so index must be below that child count.
        for (int i = 0; i < negativeFeedbackPanel.transform.GetChild(0).transform.childCount; i++)
        {
            negativeFeedbackPanel.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(false);
        }
        negativeFeedbackPanel.transform.GetChild(0).transform.GetChild(index).gameObject.SetActive(true);
    }

    public void FadeIn(GameObject gameObject)
    {
        // Stops the previous fade-in so two never step the shared canvasGroupFadeIn, and a fade-out
        // of this same panel so the two don't step its alpha against each other.
        if (lastFadeinCoroutine != null)
        {
            StopCoroutine(lastFadeinCoroutine);
        }
        if (lastFadeoutCoroutine != null && canvasGroupFadeout == gameObject.GetComponent<CanvasGroup>())
        {
            StopCoroutine(lastFadeoutCoroutine);
        }
        lastFadeinCoroutine = StartCoroutine(CanvasGroupFadeIn(gameObject));
    }

    public void FadeOut(GameObject gameObject)
    {
        if (lastFadeoutCoroutine != null)
        {
            StopCoroutine(lastFadeoutCoroutine);
        }
        if (lastFadeinCoroutine != null && canvasGroupFadeIn == gameObject.GetComponent<CanvasGroup>())
        {
            StopCoroutine(lastFadeinCoroutine);
        }
        lastFadeoutCoroutine = StartCoroutine(CanvasGroupFadeOut(gameObject));
    }

    /// <summary>
    /// Alpha rises 0.04 per step with a 0.01 s wait, so it takes about 25 steps from 0. A wait
    /// cannot be shorter than a frame, so the real duration depends on frame rate. The last line
    /// clamps any overshoot to exactly 1.
    /// </summary>
    IEnumerator CanvasGroupFadeIn(GameObject panel)
    {
        panel.SetActive(true);
        // Stored in the field so that FadeOut can tell whether this fade drives the panel it is
        // about to fade out.
        canvasGroupFadeIn = panel.GetComponent<CanvasGroup>();
        while (canvasGroupFadeIn.alpha < 1)
        {
            canvasGroupFadeIn.alpha += 0.04f;
            yield return new WaitForSeconds(0.01f);
        }
        canvasGroupFadeIn.alpha = 1;
    }
    IEnumerator CanvasGroupFadeOut(GameObject panel)
    {
        // Stored so that FadeIn can stop this fade when it is asked to fade in the same panel.
        canvasGroupFadeout = panel.GetComponent<CanvasGroup>();
        while (canvasGroupFadeout.alpha > 0)
        {
            canvasGroupFadeout.alpha -= 0.04f;
            yield return new WaitForSeconds(0.01f);
        }
        canvasGroupFadeout.alpha = 0;
        // The panel is deactivated only once it is fully transparent, so the whole fade stays
        // visible.
        panel.SetActive(false);
    }
}
