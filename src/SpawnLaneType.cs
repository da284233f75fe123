/// <summary>
/// Three lane kinds, numbered 0 to 2 in declared order.
/// </summary>
public enum SpawnLaneType {
	ForwardLane,
	OncomingLane,
	RoadSide
}
