/// <summary>
/// Which transform parts get serialized: position, rotation, scale, position and rotation, or all.
/// </summary>
public enum OnSerializeTransform
{
	OnlyPosition,
	OnlyRotation,
	OnlyScale,
	PositionAndRotation,
	All
}
