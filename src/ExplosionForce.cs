/*
 * On spawn, pushes each rigidbody whose collider lies within radius away from this object's
 * position, with an upward modifier of 3.
 */
using UnityEngine;

public class ExplosionForce : MonoBehaviour {

	public float radius = 5.0f;
	public float power = 10.0f;
	
	void Start () {
	    Vector3 explosionPos = transform.position;
	    Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
	    foreach (Collider hit in colliders) {
	        if (hit && hit.rigidbody)
	            hit.rigidbody.AddExplosionForce(power, explosionPos, radius, 3.0F);
	    }
	}
}
