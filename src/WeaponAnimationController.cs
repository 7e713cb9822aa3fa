using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on each gun beside WeaponController and its Animator; plays the gun animations and holds
/// the shooting, running and reloading state.
/// </summary>
public class WeaponAnimationController : MonoBehaviour {
	private static readonly int anim_fire = Animator.StringToHash ("fire");
	private static readonly int anim_reload = Animator.StringToHash ("reload");
	private static readonly int anim_melee = Animator.StringToHash ("melee");
	private static readonly int anim_throw = Animator.StringToHash ("throw");
	private static readonly int anim_run = Animator.StringToHash ("run");

	private const string gernadeTag = "Gernade";

	private Animator animator;
	private WeaponController weaponController;

	private bool isReloading;

	public bool IsShooting { get; set; }

	public bool IsRunning { get; set; }

	public bool IsReloading {
		get { return isReloading; }
	}

	void Awake () {
		animator = GetComponent<Animator> ();
		weaponController = GetComponent<WeaponController> ();
	}

	public void _Shoot () {
		animator.SetTrigger (anim_fire);
		// WeaponController.Shoot is private, so it is reached by message.
		SendMessage ("Shoot");
	}

	public void _ReloadGun () {
		if (isReloading) {
			return;
		}

		isReloading = true;
		animator.SetTrigger (anim_reload);
		StartCoroutine (Reload ());
	}

	public bool ShouldReturn () {
		return isReloading || IsRunning;
	}

	public void _OnMelee () {
		animator.SetTrigger (anim_melee);
	}

	/// <summary>
	/// The grenade is placed one unit in front of the camera; its GernadeExplosion explodes it
	/// once active.
	/// </summary>
	public void _OnGernade () {
		Transform fpsCamera = Camera.main.transform;
		GameObject gernade = ObjectPooler.SharedInstance.GetPooledObject (gernadeTag);

		gernade.transform.position = fpsCamera.position + fpsCamera.forward;
		gernade.SetActive (true);

		animator.SetTrigger (anim_throw);
	}

	public void _OnEnergyShot () {
		GameUIManager.instance.RegeneratePlayerHealth ();
	}

	public void _PlayerRunning (bool state) {
		IsRunning = state;
		animator.SetBool (anim_run, state);
	}

	private IEnumerator Reload () {
		yield return new WaitForSeconds (weaponController.reloadTime);
		weaponController.MaximizeClipSize ();
		isReloading = false;
	}
}
