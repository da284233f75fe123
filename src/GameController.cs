/*
 * Shares game-wide flags and a blinded-car count through Instance, set in Awake.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	public static GameController Instance;

	public bool bonus_cops_ignore;
	public int cars_blinded;

	void Awake () {
		Instance = this;
	}
}
