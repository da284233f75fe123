/*
 * On spawn, sends ApplyDamage with power to every collider within radius; objects lacking that
 * method are skipped without error.
 */
using UnityEngine;

public class ExplosionDamage : MonoBehaviour {

	public float radius = 5.0f;
	public float power = 1.0f; 
	
	void Start () {
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		 foreach (Collider hit in colliders) {
		        if (hit){
		            hit.SendMessage("ApplyDamage", power,SendMessageOptions.DontRequireReceiver);
		        }
		    }
	}
}
