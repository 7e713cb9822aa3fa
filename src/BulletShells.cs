/*
 * Plays the drop sound half a second after the shell becomes active, then deactivates it half a
 * second later.
 */
using UnityEngine;

public class BulletShells : MonoBehaviour
{
    public AudioClip shellDropSound;
    private AudioSource audioSrc;

    void OnEnable()
    {
        // The first OnEnable runs before Start assigns audioSrc, so Start schedules that first
        // sound and later re-enables schedule it here.
        if(audioSrc != null)
            Invoke("PlayShellDropSound", 0.5f);
    }
    
    void Start()
    {
        audioSrc = GetComponent<AudioSource>();
        Invoke("PlayShellDropSound", 0.5f);
    }

    void PlayShellDropSound()
    {
        audioSrc.PlayOneShot(shellDropSound);
        Invoke("DeactivateObject", 0.5f);
    }

    void DeactivateObject()
    {
        gameObject.SetActive(false);
    }
}
