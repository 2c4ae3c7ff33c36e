public enum ConstraintType
{
	Wood,
	Steel,
	SteelCable
}
