/*
 * Maps wave IDs to sets of spawn points; getTransform picks a random point from the first set with
 * that wave ID, or returns null when none matches.
 */
using UnityEngine;

[System.Serializable]
public class SpwaningPositions {
	public int waveID;
	public Transform[] position;
}
public class SpwaningManager : MonoBehaviour
{
	public SpwaningPositions[] spwaningPosition;
	public static SpwaningManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public Transform getTransform(int waveID)
	{
		foreach (var item in spwaningPosition)
		{
			if(item.waveID == waveID)
			{

				int index = Random.Range(0, item.position.Length);

					return item.position[index];

			}
		}
		return null;
	}
}
