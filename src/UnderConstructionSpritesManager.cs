/*
 * Keeps the preview of a bridge part being placed: on first use it instantiates one copy of each
 * constraint sprite prefab and a particle point, and tracks which sprite is the current
 * Constraint. SetConstraintPosition picks a sprite from the active material and the endpoints'
 * heights, then positions, scales and rotates it and computes Cost from its length.
 * SetConstraintSpriteType swaps the current sprite, hiding the old one and showing the new one.
 * Most methods initialize lazily, but ActivateConstraint, DeactivateConstraint and
 * SetConstraintColor do not, so one of the other methods must run first.
 */
using UnityEngine;

public class UnderConstructionSpritesManager : MonoBehaviour
{
    /// <summary>
    /// Guards Initialize so the prefabs are instantiated only once.
    /// </summary>
    private bool isInitialized = false;

    private GameObject rope;
    private GameObject road;
	private GameObject roadIron;
    private GameObject twoGriders;
	private GameObject twoGridersIron;
    private GameObject eggTimerShape;
	private GameObject eggTimerShapeIron;
    private float length;
	
    /// <summary>
    /// Starts as the road instance; later one of the seven constraint instances.
    /// </summary>
    public GameObject Constraint { get; private set; }
    public GameObject ParticlePoint { get; private set; }
    private UnderConstrPPCollDetect underConstrPPCollDetect; 
    public bool IsPPCollidingWithGround {
        get 
        {
            // Lazy initialization so the collision detector is found before it is read.
            if (!isInitialized)
                Initialize();
            return underConstrPPCollDetect.isUCPPCollidingWithGround;
        }
    }
    public int Cost { get; private set; }

    public void Initialize()
    {
        if (!isInitialized)
        {
            rope = Instantiate(Resources.Load("UnderConstructionBridgeParts/Rope")) as GameObject;
            road = Instantiate(Resources.Load("UnderConstructionBridgeParts/Road")) as GameObject;
            twoGriders = Instantiate(Resources.Load("UnderConstructionBridgeParts/TwoGriders")) as GameObject;
            eggTimerShape = Instantiate(Resources.Load("UnderConstructionBridgeParts/EggTimerShape")) as GameObject;

            roadIron = Instantiate(Resources.Load("UnderConstructionBridgeParts/RoadIron")) as GameObject;
            twoGridersIron = Instantiate(Resources.Load("UnderConstructionBridgeParts/TwoGridersIron")) as GameObject;
            eggTimerShapeIron = Instantiate(Resources.Load("UnderConstructionBridgeParts/EggTimerShapeIron")) as GameObject;

            ParticlePoint = Instantiate(Resources.Load("UnderConstructionBridgeParts/ParticlePoint")) as GameObject;
            // The particle point stays hidden until ActivateParticlePoint is called.
            ParticlePoint.SetActiveRecursively(false);
            // Giving Constraint a starting object lets the first swap deactivate something.
            Constraint = road;

            // Takes the first UnderConstrPPCollDetect in the scene; IsPPCollidingWithGround reads
            // its flag.
            underConstrPPCollDetect = FindObjectOfType(typeof(UnderConstrPPCollDetect)) as UnderConstrPPCollDetect;

            var underConstructionElemParent = new GameObject("UnderConstructionElements");
            // Refs.BridgePartsParent must already exist when this runs.
            underConstructionElemParent.transform.parent = Refs.BridgePartsParent.transform;
            rope.transform.parent = underConstructionElemParent.transform;
            road.transform.parent = underConstructionElemParent.transform;
            twoGriders.transform.parent = underConstructionElemParent.transform;
            eggTimerShape.transform.parent = underConstructionElemParent.transform;
            ParticlePoint.transform.parent = underConstructionElemParent.transform;

            isInitialized = true;
        }
    }

    public void ActivateParticlePoint()
    {
        if (!isInitialized)
            Initialize();
        ParticlePoint.SetActiveRecursively(true);
    }

    public void DeactivateParticlePoint()
    {
        if (!isInitialized)
            Initialize();
        ParticlePoint.SetActiveRecursively(false);
    }

    public void SetParticlePointPosition(float x, float y)
    {
        if (!isInitialized)
            Initialize();
        ParticlePoint.transform.localPosition = new Vector3(x, y, -1f); // -1 for planks to be beneath the sprites
    }

    public void SetConstraintSpriteType(ConstraintSpriteType type)
    {
        if (!isInitialized)
            Initialize();

        GameObject newConstrType = null;
        if (type == ConstraintSpriteType.SteelCable)
            newConstrType = rope;
        else if (type == ConstraintSpriteType.Road)
        {
            // Road, two-girder and egg-timer sprites each have a steel variant chosen by the
            // material active in the gameplay GUI.
            if (Refs.GameplayGUI.activeConstrainType == ConstraintType.Steel)
                newConstrType = roadIron;
            else
                newConstrType = road;
        }
        else if (type == ConstraintSpriteType.TwoGriders)
        {
            if (Refs.GameplayGUI.activeConstrainType == ConstraintType.Steel)
                newConstrType = twoGridersIron;
            else
                newConstrType = twoGriders;
        }
        else if (type == ConstraintSpriteType.EggTimerShape)
        {
            if (Refs.GameplayGUI.activeConstrainType == ConstraintType.Steel)
                newConstrType = eggTimerShapeIron;
            else
                newConstrType = eggTimerShape;
        }

        // Toggling only on change avoids needless activation calls when the type stays the same.
        if (newConstrType != Constraint)
        {
            Constraint.SetActiveRecursively(false);
            Constraint = newConstrType;
            Constraint.SetActiveRecursively(true);
        }
    }

    public void ActivateConstraint()
    {
        Constraint.SetActiveRecursively(true);
    }

    public void DeactivateConstraint()
    {
        Constraint.SetActiveRecursively(false);
        // A hidden constraint contributes nothing to the cost.
        Cost = 0;
    }

    public void SetConstraintPosition(Vector2 cpp1, Vector2 cpp2)
    {
        // Kept for the texture tiling in SetConstraintColor.
        length = (cpp2 - cpp1).magnitude;

        if (Refs.GameplayGUI.activeConstrainType == ConstraintType.SteelCable)
            SetConstraintSpriteType(ConstraintSpriteType.SteelCable);
        else
        {
            // Both ends at height 128 give a road; if either end lies in [128, 192) the part is
            // two girders when both ends are at 128 or higher, else an egg-timer shape. For
            // example, heights 128 and 256 give two girders, while 64 and 160 give an egg timer.
            if ((cpp1.y == 128f) && (cpp2.y == 128f))
                SetConstraintSpriteType(ConstraintSpriteType.Road);
            else if (((cpp1.y >= 128f) && (cpp1.y < 192f))
                     || ((cpp2.y >= 128f) && (cpp2.y < 192f)))
            {
                if ((cpp1.y >= 128f) && (cpp2.y >= 128f))
                    SetConstraintSpriteType(ConstraintSpriteType.TwoGriders);
                else
                    SetConstraintSpriteType(ConstraintSpriteType.EggTimerShape);
            }
            else
                SetConstraintSpriteType(ConstraintSpriteType.EggTimerShape);
        }

        
        // Centred on the midpoint, e.g. (0,128) and (256,128) give (128,128,0).
        Constraint.transform.localPosition = new Vector3(cpp1.x + (cpp2.x - cpp1.x) / 2, cpp1.y + (cpp2.y - cpp1.y) / 2, 0f);
        SetConstraintSize(cpp1, cpp2);

        float tg; // tangent from two grid points
        float am; // tangent's angle in degrees
        // A vertical segment would divide by zero, so it is set to 90 degrees directly.
        if (cpp1.x == cpp2.x)
            am = 90f;
        else
        {
            tg = (cpp2.y - cpp1.y) / (cpp2.x - cpp1.x);
            // Atan returns -90 to 90 degrees, so swapping the endpoints gives the same angle:
            // (0,0) to (128,128) gives tg 1 and 45 degrees either way.
            am = (Mathf.Atan(tg) * 180 / Mathf.PI);
        }
        Constraint.transform.localRotation = Quaternion.Euler(0f, 0f, am);

        float cost = Refs.MaterialsConfiguration.Config(Refs.GameplayGUI.activeConstrainType).costPerUnit;
        // Truncated to an integer: a length of 256 at a cost of 1.5 per unit gives 384.
        Cost = (int)((cpp1 - cpp2).magnitude * cost);
    }

    public void SetConstraintColor(Color c)
    {
        // The current sprite must have a child named "stress"; only the steel-cable path also
        // needs "RopeBack".
        var stress = ChildrenUtil.GetChild(Constraint, "stress");
        stress.renderer.material.color = c;
        if (Refs.GameplayGUI.activeConstrainType == ConstraintType.SteelCable)
        {
            // Tiles ten repeats per 128 units of length, so a 256-long cable gets an x scale of
            // 20.
            stress.renderer.material.mainTextureScale = new Vector2(length / 128f * 10f, 1f);
            var ropeBack = ChildrenUtil.GetChild(Constraint, "RopeBack");
            ropeBack.renderer.material.color = c;
            ropeBack.renderer.material.mainTextureScale = new Vector2(length / 128f * 10f, 1f);
        }
    }

    private void SetConstraintSize(Vector2 cpp1, Vector2 cpp2)
    {
        // The x scale is the segment length over 128, e.g. 2 for a 256-unit span; the y scale is
        // kept.
        Constraint.transform.localScale = new Vector3(Mathf.Sqrt((cpp2.x - cpp1.x) * (cpp2.x - cpp1.x) + (cpp2.y - cpp1.y) * (cpp2.y - cpp1.y)) / 128f, Constraint.transform.localScale.y, 1f);
    }
}
