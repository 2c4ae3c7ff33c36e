/*
 * Copies the engine and prefabs set in the inspector into static fields in Awake, so other scripts
 * can reach them through Globals, and builds arrays of tinted material copies for beams and ropes.
 */
using System;
using UnityEngine;

public class Globals: MonoBehaviour
{
	public static PhysicsEngine engine;
	
	public static GameObject particlePoint;
	public static GameObject constraint;
	
	public static GameObject constraintWithTwoGirders;
	public static GameObject constraintWithEggTimerShape;
	
	public static GameObject basePoint;
	
	public static float ppFriction=12;
	public static float ppRadius=5;
	

	public static Material[] constraintMaterials;
	public static Material[] ropeConstraintMaterials;
	
	

	
	
	public PhysicsEngine engineLocal;
	
	public GameObject particlePointLocal;
	public GameObject constraintLocal;
	
	public GameObject constraintWithTwoGirdersLocal;
	public GameObject constraintWithEggTimerShapeLocal;
	
	public GameObject basePointLocal;
	
	public Material colorMaterial;
	private Material ropeColorMaterial;
	
	/// <summary>
	/// Must run before readers of the static fields, such as EngineUserInteraction.Start, which
	/// reads Globals.engine.
	/// </summary>
	void Awake()
	{
		engine=engineLocal;
		particlePoint=particlePointLocal;
		constraint=constraintLocal;
		
		constraintWithTwoGirders=constraintWithTwoGirdersLocal;
		constraintWithEggTimerShape=constraintWithEggTimerShapeLocal;
		
		basePoint=basePointLocal;
		
					
		ropeColorMaterial=Resources.Load("Materials/ropeColorMaterial") as Material;
		
		int counter;
		int colorScale = 128; 
		constraintMaterials = new Material[colorScale+1];
		ropeConstraintMaterials= new Material[colorScale+1];
		
		for (counter=0;counter<colorScale;counter++)
		{
			constraintMaterials[counter]=UnityEngine.Object.Instantiate(colorMaterial) as Material;
			ropeConstraintMaterials[counter]=UnityEngine.Object.Instantiate(ropeColorMaterial) as Material;
			
			// Red rises and green falls with the index, for example 0 gives (0,2,0), 64 gives
			// (1,1,0) and 127 gives about (1.98,0.02,0).
			Color tempC = new Color(counter*2f/colorScale,2-counter*2f/colorScale,0,1);
			
			constraintMaterials[counter].color=tempC;
			ropeConstraintMaterials[counter].color = tempC;
		}
		
		// The extra last slot of constraintMaterials holds one fixed colour instead of a gradient
		// step.
		constraintMaterials[colorScale]=UnityEngine.Object.Instantiate(colorMaterial) as Material;
		constraintMaterials[colorScale].color=new Color(0.403f, 0.176f, 0);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
