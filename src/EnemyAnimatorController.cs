/*
 * Turns an enemy's combat state into Animator parameters, using hashes cached once per class
 * instead of strings. EnemyController pushes speed, crouch, shoot and melee flags every frame and
 * calls the one-shot triggers for rolls, hits and deaths. Reloading is shared with
 * EnemyController: SetReload sets its reloading flag and ShootAgain clears it, and while it is set
 * EnemyController.Shoot does nothing. Components are looked up in Start, so the setters need Start
 * to have run first.
 */
using System.Collections;
using UnityEngine;

public class EnemyAnimatorController : MonoBehaviour {
	private static readonly int anim_run = Animator.StringToHash ("run");
	private static readonly int anim_speed = Animator.StringToHash ("speed");
	private static readonly int anim_die_01 = Animator.StringToHash ("die_1");
	private static readonly int anim_die_02 = Animator.StringToHash ("die_2");
	private static readonly int anim_die_03 = Animator.StringToHash ("die_3");
	private static readonly int anim_die_04 = Animator.StringToHash ("die_4");
	private static readonly int anim_close_attack = Animator.StringToHash ("attack");
	private static readonly int anim_crouching = Animator.StringToHash ("crouching");
	private static readonly int anim_roll = Animator.StringToHash ("roll");
	private static readonly int anim_shoot = Animator.StringToHash ("shoot");
	private static readonly int anim_hit = Animator.StringToHash ("hit");
	private static readonly int anim_reload = Animator.StringToHash ("reload");

	private bool shootLastState;

	private Animator animatorController;
	private EnemyController enemyController;

	private void Start () {
		enemyController = GetComponent<EnemyController> ();
		animatorController = GetComponent<Animator> ();
	}

	/// <summary>
	/// Expects a 0 to 1 value; EnemyController passes the agent speed divided by its maximum of 5.
	/// </summary>
	public void SetMovementSpeed (float speed) {
		animatorController.SetFloat (anim_speed, speed);
	}

	/// <summary>
	/// The death animation is chosen by state 1 to 4; any other value sets no trigger, though the
	/// upright-rotation coroutine still starts.
	/// </summary>
	public void SetDieState (int state) {
		StartCoroutine ("ResetRotation");
		switch (state) {
			case 1:
				animatorController.SetTrigger (anim_die_01);
				break;

			case 2:
				animatorController.SetTrigger (anim_die_02);
				break;

			case 3:
				animatorController.SetTrigger (anim_die_03);
				break;

			case 4:
				animatorController.SetTrigger (anim_die_04);
				break;

			default:
				break;
		}
	}

	public void SetCloseAttack (bool state) {
		animatorController.SetBool (anim_close_attack, state);
	}

	public void SetCrouchingState (bool state) {
		animatorController.SetBool (anim_crouching, state);
	}

	public void SetRoll () {
		animatorController.SetTrigger (anim_roll);
	}

	public void SetShoot (bool state) {
		animatorController.SetBool (anim_shoot, state);
		shootLastState = state;
	}

	public void SetHit () {
		animatorController.SetTrigger (anim_hit);
	}

	public void SetRun (bool state) {
		animatorController.SetBool (anim_run, state);
	}

	/// <summary>
	/// Clears the shoot parameter before the reload trigger and marks the enemy as reloading, which
	/// blocks EnemyController.Shoot until ShootAgain.
	/// </summary>
	public void SetReload () {
		animatorController.SetBool (anim_shoot, false);
		animatorController.SetTrigger(anim_reload);
		enemyController.reloading = true;

	}

	/// <summary>
	/// Ends a reload that SetReload started; reloading is otherwise cleared only when the enemy is
	/// disabled for reuse.
	/// </summary>
	public void ShootAgain () {
		animatorController.SetBool (anim_shoot, true);
		enemyController.reloading = false;
	}

	/// <summary>
	/// After half a second keeps only the yaw, removing any pitch or roll so the body ends upright.
	/// </summary>
	IEnumerator ResetRotation () {
		yield return new WaitForSeconds (.5f);
		gameObject.transform.rotation = Quaternion.Euler (0, gameObject.transform.eulerAngles.y, 0);
	}

	/// <summary>
	/// Resets the looping parameters so a re-enabled enemy starts idle; the null check covers an
	/// object disabled before Start assigned the Animator.
	/// </summary>
	private void OnDisable () {
		if (animatorController != null) {
			animatorController.SetFloat (anim_speed, 0);
			animatorController.SetBool (anim_close_attack, false);
			animatorController.SetBool (anim_shoot, false);
			animatorController.SetBool (anim_crouching, false);
			animatorController.SetBool (anim_run, false);
		}
	}
}
