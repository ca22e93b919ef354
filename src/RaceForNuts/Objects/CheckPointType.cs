/*
 * Checkpoint kinds Position and Snapshot; Position is the zero default.
 */
namespace RaceForNuts.Objects
{
	public enum CheckPointType
	{
		Position,
		Snapshot
	}
}
