/*
 * Links a body-part collider to its EnemyDamageController so weapon hits reach the owning enemy.
 */
using UnityEngine;

public class EnemyBone : MonoBehaviour {
    
    private EnemyDamageController myParent;

    public void SetParent (EnemyDamageController parent) {
        myParent = parent;
    }

    public EnemyDamageController Parent () {
        return myParent;
    }

}
