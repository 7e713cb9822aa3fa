/*
 * Spins a UI element around its z axis every frame. When transition is set, it also makes the
 * element's CanvasGroup alpha pulse between 1 and 0.5 with no end. The pulse is a coroutine that,
 * after each half, flips targetValue and starts a fresh copy of itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRotation : MonoBehaviour
{
    public bool clockwise, transition;
    public float speed = 20;
    CanvasGroup canvasGroup;
    float targetValue = 0.5f;
    RectTransform rect;

    void OnEnable()
    {
        // On first activation OnEnable runs before Start, while canvasGroup is still null, so
        // Start launches the pulse. Later re-enables restart it here, because Unity stops
        // coroutines when the object is deactivated.
        if (transition)
        {
            if (canvasGroup != null)
            {
                StartCoroutine("Transition");
            }
        }
    }

    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        rect = GetComponent<RectTransform>();

        if (transition)
        {
            StartCoroutine("Transition");
        }
    }

    void Update()
    {
        if (clockwise)
        {
            // speed is in degrees per second, and a negative z angle turns clockwise on screen.
            rect.rotation *= Quaternion.Euler(0, 0, -speed * Time.deltaTime);
        }
        else
        {
            rect.rotation *= Quaternion.Euler(0, 0, speed * Time.deltaTime);
        }
    }

    private void ChangeTargetValue()
    {
        // Toggles between the only two targets the class ever assigns.
        if (targetValue == 0.5)
        {
            targetValue = 1;
        }
        else if (targetValue == 1)
        {
            targetValue = 0.5f;
        }
    }

    IEnumerator Transition()
    {
        if (targetValue == 0.5)
        {
            // Steps of 0.04 every 0.02 s take about 13 steps to go from 1 down to 0.5, and the
            // same count back up.
            while (canvasGroup.alpha > targetValue)
            {
                canvasGroup.alpha -= 0.04f;
                yield return new WaitForSeconds(0.02f);
            }
            canvasGroup.alpha = targetValue;
            ChangeTargetValue();
            StartCoroutine("Transition");
        }
        else if (targetValue == 1)
        {
            while (canvasGroup.alpha < targetValue)
            {
                canvasGroup.alpha += 0.04f;
                yield return new WaitForSeconds(0.02f);
            }
            canvasGroup.alpha = targetValue;
            ChangeTargetValue();
            StartCoroutine("Transition");
        }
    }
}
