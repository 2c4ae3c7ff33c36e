/*
 * Keeps one set of values per material on a scene object, where they can be set, and Config picks
 * the set for a beam's type.
 */
using UnityEngine;

/// <summary>
/// The materials' values, set on the scene object.
/// </summary>
public class MaterialsConfiguration : MonoBehaviour
{
	public MaterialConfiguration wood = new MaterialConfiguration { type = ConstraintType.Wood, costPerUnit = 1f, maxLength = 128f, massPerUnit = 1f, maxStretch = 0.05f };
	public MaterialConfiguration steel = new MaterialConfiguration { type = ConstraintType.Steel, costPerUnit = 1.5f, maxLength = 160f, massPerUnit = 2f, maxStretch = 0.1f };
	public MaterialConfiguration steelCable = new MaterialConfiguration { type = ConstraintType.SteelCable, costPerUnit = 0.5f, maxLength = 256f, massPerUnit = 0.5f, maxStretch = 0.2f };

	public MaterialConfiguration Config(ConstraintType type)
	{
		if (type == ConstraintType.Steel)
			return steel;
		if (type == ConstraintType.SteelCable)
			return steelCable;
		// Any type other than Steel and SteelCable gets the wood values, Wood included.
		return wood;
	}
}
