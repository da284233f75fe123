/*
 * Tags an object with a lane type and holds nothing else.
 */
using UnityEngine;

public class SpawnLaneRules : MonoBehaviour {
	public SpawnLaneType type;
}
