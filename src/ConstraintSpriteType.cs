public enum ConstraintSpriteType
{
	Road,
	TwoGriders,
	EggTimerShape,
	SteelCable
}
