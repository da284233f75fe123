using UnityEngine;

public class PlayerCar : MonoBehaviour {

	public float currentSpeed;
}
