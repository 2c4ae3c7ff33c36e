using UnityEngine;

public static class ChildrenUtil
{
	/// <summary>
	/// The first descendant of that name, inactive ones included, or null.
	/// </summary>
	public static GameObject GetChild(GameObject go, string name)
	{
		foreach (Transform child in go.transform)
		{
			if (child.gameObject.name == name)
				return child.gameObject;
			GameObject found = GetChild(child.gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
