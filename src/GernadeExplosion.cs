/*
 * Runs a timed grenade: 1.5 seconds after each activation the mesh hides and the first child
 * shows, then a second later the object deactivates and resets for its next activation.
 */
using UnityEngine;

public class GernadeExplosion : MonoBehaviour
{
    bool firstTime = true;
    void OnEnable()
    {
        // On the first activation Start schedules the explosion, so this check keeps it from being
        // scheduled twice.
        if (!firstTime)
        {
            Invoke("ExplodeGernade", 1.5f);
        }
    }

    void Start()
    {
        Invoke("ExplodeGernade", 1.5f);
    }

    void ExplodeGernade()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        GetComponent<MeshRenderer>().enabled = false;

        Invoke("DeactivateGernade", 1.0f);
    }
    void DeactivateGernade()
    {
        gameObject.SetActive(false);
        if (firstTime)
        {
            firstTime = false;
        }
    }

    void OnDisable()
    {
        // Restores the unexploded look, with the child hidden and the mesh shown.
        transform.GetChild(0).gameObject.SetActive(false);
        GetComponent<MeshRenderer>().enabled = true;
    }
}
