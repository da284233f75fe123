/*
 * On each enable, turns the object about Y by 0, 90 or 180 degrees.
 */
using UnityEngine;

public class RandomInitialRotation : MonoBehaviour {

    float Speed;

	// Use this for initialization
	void OnEnable () {
		int RandomNumber = Random.Range(0,3);
		transform.Rotate(new Vector3(0,90*RandomNumber,0));
	}
}
