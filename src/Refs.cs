using UnityEngine;

/// <summary>
/// Copies the scene's references into statics in Awake, as Globals does, so other scripts can read
/// them from their own Start.
/// </summary>
public class Refs : MonoBehaviour
{
	public static History History;
	public static GameplayGUI GameplayGUI;
	public static MaterialsConfiguration MaterialsConfiguration;
	public static UnderConstructionSpritesManager UnderConstructionSpritesManager;
	public static GameObject BridgePartsParent;

	public History historyLocal;
	public GameplayGUI gameplayGUILocal;
	public MaterialsConfiguration materialsConfigurationLocal;
	public UnderConstructionSpritesManager underConstructionSpritesManagerLocal;
	public GameObject bridgePartsParentLocal;

	void Awake()
	{
		History = historyLocal;
		GameplayGUI = gameplayGUILocal;
		MaterialsConfiguration = materialsConfigurationLocal;
		UnderConstructionSpritesManager = underConstructionSpritesManagerLocal;
		BridgePartsParent = bridgePartsParentLocal;
	}
}
