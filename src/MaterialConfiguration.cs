using System;

/// <summary>
/// One building material: its price per unit of length, the longest beam, and the mass and the
/// stretch (a fraction of the rest length) at which a beam of it breaks in a test run.
/// </summary>
[Serializable]
public class MaterialConfiguration
{
	public ConstraintType type;
	public float costPerUnit = 1f;
	public float maxLength = 128f;
	public float massPerUnit = 1f;
	public float maxStretch = 0.05f;
}
