using UnityEngine;

/// <summary>
/// No behaviour yet; EnemyController only declares a field of this type.
/// </summary>
public class CivilianHealth : MonoBehaviour {
}
