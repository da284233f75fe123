/*
 * Holds lane flags and a pool reference for an obstacle, with no behaviour.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

	public bool ForwardLane=true;
	public bool OncomingLane=true;
	public bool RoadSide;
	public EditedObjectPool objectPool;

}
