/*
 * Holds a list of enemy definitions and looks one up by ID; getEnemy returns the first entry with
 * that ID, else null.
 */
using UnityEngine;

[System.Serializable]
public class Enemy {
	public int enemyID;
	public string enemyName;
	public GameObject enemyPrefab;

}
public class Enemies : MonoBehaviour
{

	public static Enemies Instant;
	public Enemy[] availableEnemies;
	void Awake()
	{
		Instant = this;
	}


	public Enemy getEnemy(int enemyID)
	{
		foreach (var item in availableEnemies)
		{
			if(item.enemyID == enemyID)
			{
				return item;

			}
		}
		return null;
	}
}
