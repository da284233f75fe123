using UnityEngine;

public class PlayerCar : MonoBehaviour {

	public float currentSpeed;

	// Sent by TumbleTrigger: the car leaves play with no sound and no effect.
	void DieSilent () {
		gameObject.SetActive(false);
	}
}
