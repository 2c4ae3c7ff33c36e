/*
 * Turns mouse and touch input into bridge editing, camera panning and pinch zoom, and starts and
 * stops the vehicle simulation. Update runs every frame: a press on a joint begins dragging a
 * beam, and a press on empty space begins panning. Releasing a drag either links the start joint
 * to a nearby joint, adds a grid-snapped new joint, or raises WrongPlace. A quick second release
 * removes the beams near it, and two fingers cancel any drag and move the camera along z. Each
 * edit is followed by Refs.History.SaveBridge, which gives StopSimulation and Undo a state to
 * restore. Start must run before Update because it caches the engine, the bridge and the finger
 * offset.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EngineUserInteraction: MonoBehaviour
{
	/// <summary>
	/// Static switch shared by all instances; when it is false, Update still does its release
	/// bookkeeping, then drops any pending double click and returns before any other input
	/// handling.
	/// </summary>
	public static bool isUserInteractionEnabled=true;
	/// <summary>
	/// Gates both starting a beam drag and double-click removal.
	/// </summary>
	public static bool isBuildingAndDestroyingAllowed=true;
	
	private UnderConstructionSpritesManager ucsm;
	
    public GameObject cameraParentGO;
	public VehicleScript vehicle;
	private GameObject vehicleGO;
    private GameObject waterGO;
    private GameObject grid;
	public GameObject vehicleParent;

    public GameObject zoomCameraFrame;

	
	public bool isButtonPressed=false;
	bool isTouch=false;
	public bool tutorialRemoving=false;
	public static float maxDistToPoint=50;
	public bool isBuildingModeActive=true;
	/// <summary>
	/// Time since the previous release, in units of 10 ms (ticks divided by 100000).
	/// </summary>
	long timeBetweenClicks = 0;
	long lastTouchTicks = 0;
	/// <summary>
	/// Set on a quick second release and cleared at the end of the same Update, so it acts for one
	/// frame only.
	/// </summary>
	bool doubleClick = false;
	private Vector2 lastTouchPos;
    PhysicsEngine engine;
    public MapObject bridge;
	
	/// <summary>
	/// Sliding window of at most lastTouchFilterSize recent pointer positions, each raised by the
	/// finger offset; getButtonNormalizedPosition averages it to steady the drop point, and every
	/// release clears it.
	/// </summary>
	List<Vector2> lastTouchPosList=new List<Vector2>();
	/// <summary>
	/// Filled in by Start so the drop point sits above the fingertip rather than under it.
	/// </summary>
	Vector3 pixelOffsetForAboveFingerTouch=Vector3.zero;

    public float distanceMultiplier = 40.0f;
    public int lastTouchFilterSize = 3;

    public float addToY = 75f;
    public event Action<Vector2, Vector2> ElementPlaced;
    public event Action SimulationStarted;

    public event Action SimulationEnded;

    public event Action<float, float> WrongPlace;

    public event Action BridgeLoaded;

    public event Action ElementRemoved;

	public GameObject underConstructionConstraintBaseElement;
	public GameObject underConstructionConstraintWithTwoGriders;
	public GameObject underConstructionConstraintWithEggTimerShape;
	public GameObject underConstructionConstraint;
	public GameObject underConstructionPP;
	public bool isGridActive=false;
	
	private bool isDuringDestroyngAction=false;
	/// <summary>
	/// Makes the preview beam and joint activate once per drag; every release resets it.
	/// </summary>
	private bool isConstraintActivated=false;
	
	public UnderConstrPPCollDetect underConstrPPCollDetect;
	
	private bool isCameraBlocked = false;
	
	
	/// <summary>
	/// The joint where the current drag began; getNormalizedOnGridLocation measures from it, so it
	/// must be set before that method is called.
	/// </summary>
	private ParticlePoint ppWhenTouchBegan;
	private bool isCreatingConstraint;
	private bool isMoving;
	private Vector3 posWhenMovingStarted;
	private Vector3 cameraPosWhenMovingStarted;
	private float cameraZWhenMultiTouchStarted;
	private float fingerDistanceWhenMultiTouchStarted;
	private float touchTime;
	private bool timerCounting;
	private bool buttonDown;
	private bool allowConstructing;
	/// <summary>
	/// Becomes true once the pointer travels more than 5 px from beginTouchDownPos; a drop without
	/// movement reports WrongPlace instead of creating a joint.
	/// </summary>
	private bool moved;
	private Vector2 beginTouchDownPos;
	private float screenDPI;
	



	/// <summary>
	/// True only around the nearest-joint lookup made on a press.
	/// </summary>
	public static bool firstTouch;
	
	public void blockCamera(bool state)
	{
		isCameraBlocked = state;
	}
	
	/// <summary>
	/// The bridge is saved first, so StopSimulation can put back the layout that existed before the
	/// run.
	/// </summary>
	public void StartSimulation()
	{
        Refs.History.SaveBridge();

        int levelNumber = LevelNameHelper.GetLevelNumber(Application.loadedLevelName);
        // Levels come in groups of six per biome, for example level 7 gives (7-1)/6 = 1, the snow
        // vehicle, and level 6 gives 0, the forest one.
        int biomeNumber = (levelNumber - 1) / 6;
        if (GameModeHelper.currentMode == GameMode.EasyMode)
        {
            if (biomeNumber == 0)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleForestEasy")) as GameObject;
            }
            else if (biomeNumber == 1)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleSnowEasy")) as GameObject;
            }
            else if (biomeNumber == 2)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleDesertEasy")) as GameObject;
            }
            else if (biomeNumber == 3)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleVolcanoEasy")) as GameObject;
            }
        }
        else if (GameModeHelper.currentMode == GameMode.NormalMode)
        {
            if (biomeNumber == 0)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleForest")) as GameObject;
            }
            else if (biomeNumber == 1)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleSnow")) as GameObject;
            }
            else if (biomeNumber == 2)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleDesert")) as GameObject;
            }
            else if (biomeNumber == 3)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleVolcano")) as GameObject;
            }
        }
        else
        {
            if (biomeNumber == 0)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleForestWithTrailer")) as GameObject;
            }
            else if (biomeNumber == 1)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleSnowWithTrailer")) as GameObject;
            }
            else if (biomeNumber == 2)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleDesertWithTrailer")) as GameObject;
            }
            else if (biomeNumber == 3)
            {
                vehicleGO = Instantiate(Resources.Load("VehicleVolcanoWithTrailer")) as GameObject;
            }
        }

        // Parenting at zero local position and rotation puts the vehicle exactly on the
        // vehicleParent anchor.
        vehicleGO.transform.parent = vehicleParent.transform;
        vehicleGO.transform.localPosition = Vector3.zero;
        vehicleGO.transform.localRotation = Quaternion.Euler(Vector3.zero);

        vehicle = vehicleGO.GetComponent<VehicleScript>();
        // The bridge is prepared and its masses recomputed before the engine's simulation flag is
        // set and the vehicle is started.
        engine.bridge.PrepareForSimulation();
        engine.bridge.RecalculateParticlesMass();
        engine.isSimulation=true;

        vehicle.StartSimulation();

        if (SimulationStarted != null)
            SimulationStarted();
        if (GameModeHelper.currentMode == GameMode.NormalMode)
        {
            AnaliticsHelper.Instance.ReportStartSimulationEvent(ProgressController.currentlyPlayedLevel, "normal");
        }
        if (GameModeHelper.currentMode == GameMode.EasyMode)
        {
            AnaliticsHelper.Instance.ReportStartSimulationEvent(ProgressController.currentlyPlayedLevel, "easy");
        }
        if (GameModeHelper.currentMode == GameMode.HardMode)
        {
            AnaliticsHelper.Instance.ReportStartSimulationEvent(ProgressController.currentlyPlayedLevel, "hard");
        }        
        
    }
	
	
	/// <summary>
	/// Removes the vehicle and returns the bridge to the most recently saved state.
	/// </summary>
	public void StopSimulation()
	{
	    engine.isSimulation=false;
        Destroy(vehicleGO);
        Refs.History.RestoreBridge();
	    if (SimulationEnded != null)
	        SimulationEnded();
	}
	
	public void Undo()
	{
        Refs.History.RestoreBridge();
	}
	
	public void RemoveAllConstraints()
	{
        // Saving right after clearing makes the empty bridge the state that Undo returns to.
        engine.bridge.RemoveAll();
        Refs.History.SaveBridge();
	}
	
	void Awake()
	{
		// Without multi-touch, touchCount never reaches 2 and the pinch branch in Update cannot
		// run.
		Input.multiTouchEnabled = true;
	}
	
	void Start()
	{
		ucsm = Refs.UnderConstructionSpritesManager;
        waterGO = GameObject.Find("WaterCollider");
        grid = GameObject.Find("myGrid");
		bridge = Globals.engine.bridge;
        engine = Globals.engine;
        // The initial save gives Undo and StopSimulation a baseline before any edit.
        Refs.History.SaveBridge();
        if (BridgeLoaded != null)
            BridgeLoaded();
        screenDPI = Screen.dpi;
        float distanceFromFingerToPivot = 0.9f; //unit: cm
        // Converts 0.9 cm into pixels and rounds it, for example 254 dpi gives 0.9 * 254 / 2.54 =
        // 90 px.
        float addY = (distanceFromFingerToPivot * screenDPI) / 2.54f;
        pixelOffsetForAboveFingerTouch = new Vector3(0,(int)(addY +0.5f),0);
	}
	
	/// <summary>
	/// Returns the mean of the smoothing window, for example (100,200), (110,210) and (120,220)
	/// give (110,210); a window of one entry is returned as is.
	/// </summary>
	Vector2 getButtonNormalizedPosition()
	{
		int counter=0;
		Vector2 returnV= new Vector2();
		if (lastTouchPosList.Count<2) return lastTouchPosList[0];
		for (;counter<lastTouchPosList.Count;counter++)
		{
			returnV.x+=lastTouchPosList[counter].x;
			returnV.y+=lastTouchPosList[counter].y;
		}
		returnV.x/=counter;
		returnV.y/=counter;
		return new Vector2(returnV.x,returnV.y);		
	}

	
	void Update()
	{
		
		
		// Release handling comes before the interaction gate, so click timing and the window reset
		// happen even while interaction is disabled.
		if (Input.GetMouseButtonUp(0))
		{
			lastTouchPosList.Clear();
			isConstraintActivated=false;
			lastTouchPos = TouchLocationOnBridgePlane(Input.mousePosition);
			timeBetweenClicks = (DateTime.Now.Ticks - lastTouchTicks)/100000;
            float distanceToLastTouch = Vector2.Distance(lastTouchPos, Input.mousePosition);
            // A release within 23 units, under 230 ms, of the previous one counts as a double
            // click.
            if (timeBetweenClicks < 23)
            {
                Debug.Log("double click!: "+distanceToLastTouch+" , "+timeBetweenClicks);
				doubleClick = true;
			}
			
			lastTouchTicks = DateTime.Now.Ticks;
			
			timerCounting = true;
			allowConstructing=true;

		}
		
		
        if (!isUserInteractionEnabled) { doubleClick = false; return; }
		
		
		if (lastTouchPosList.Count<lastTouchFilterSize)
		{
			lastTouchPosList.Add(new Vector2(Input.mousePosition.x,Input.mousePosition.y+pixelOffsetForAboveFingerTouch.y));		
		}
		else
		{
			lastTouchPosList.RemoveAt(0);
			lastTouchPosList.Add(new Vector2(Input.mousePosition.x,Input.mousePosition.y+pixelOffsetForAboveFingerTouch.y));		
		}
		
		// Covers the mouse and a single finger; two fingers go to the pinch branch below.
		if (Input.touchCount==1||Input.touchCount==0)
		{
			if (Input.GetMouseButtonDown(0)&&!ButtonScript.buttonTouched)
			{
				beginTouchDownPos = Input.mousePosition;
				allowConstructing=false;
				
				
				ParticlePoint particlePointClick=null;
				List<Constraint> constraintListClick=null;
				Vector2 loc = TouchLocationOnBridgePlane(Input.mousePosition);	
				// In building mode a press looks for the nearest joint; otherwise it looks for
				// beams within 10 units, and a hit there neither starts a drag nor a pan.
				if (isBuildingModeActive)
				{
					firstTouch=true;
					particlePointClick = bridge.GetParticlePointClosestTo(loc);
					firstTouch=false;
				}
				else
				{
					constraintListClick = bridge.GetConstraintsInRange(loc,10);
				}
				
				if (particlePointClick!=null&&isBuildingAndDestroyingAllowed)
				{
                    //start dragging
					isCreatingConstraint = true;
					underConstructionPP.SetActive(true);
					
					ppWhenTouchBegan=particlePointClick;
					
                    zoomCameraFrame.SetActiveRecursively(true);
                    
				}
				else if (constraintListClick!=null&&constraintListClick.Count>0&&isBuildingAndDestroyingAllowed)
				{
				}
				else
				{
					// Panning starts only when the camera is not blocked and the press is not the
					// second half of a double click.
					if (!isCameraBlocked&&!doubleClick)
					{
						isMoving=true;
						posWhenMovingStarted=Input.mousePosition;
						cameraPosWhenMovingStarted=Camera.main.transform.position;
					}
				}
				
			}
			else if (Input.GetMouseButtonUp(0))
			{
				touchTime=0;

                underConstructionPP.SetActive(false);
                zoomCameraFrame.SetActiveRecursively(false);

				underConstructionConstraint.SetActive(false);

                //drop
                if (isCreatingConstraint == true)
                {
                    isCreatingConstraint=false;
                    // The drop point is the smoothed, finger-raised position, clamped and snapped
                    // around the start joint, and then matched to the nearest joint; ucsm.Cost
                    // plus bridge.cost must stay within maxTotalCost.
                    ParticlePoint particlePointTouched = bridge.GetParticlePointClosestTo(getNormalizedOnGridLocation(TouchLocationOnBridgePlane(getButtonNormalizedPosition())));
                    if (particlePointTouched != null && ucsm.Cost + bridge.cost <= bridge.maxTotalCost)
                    {
                        Debug.Log("closest pp: " + particlePointTouched.vCurrPos);
                        // Skips linking a joint to itself or adding a second beam between joints
                        // that are already connected.
                        if (particlePointTouched!=ppWhenTouchBegan&&!particlePointTouched.isConnectedWith(ppWhenTouchBegan))
                        {
                            ParticlePoint pp2 = particlePointTouched;
                            ParticlePoint pp1 = ppWhenTouchBegan;
                            MaterialConfiguration config = Refs.MaterialsConfiguration.Config(Refs.GameplayGUI.activeConstrainType);
                            // A beam is a road only when both joints sit at y = 128.
                            bool isRoad = pp1.vOriginalPos.y == 128 && pp2.vOriginalPos.y == 128;
                            bridge.AddConstraint(pp1, pp2, config, isRoad);
                            Refs.History.SaveBridge();

                            
                            if (ElementPlaced!=null)
                            {
                                Debug.Log("element placed event");
                                ElementPlaced(ppWhenTouchBegan.vCurrPos,getNormalizedOnGridLocation(TouchLocationOnBridgePlane(getButtonNormalizedPosition())));
                            }
                        }
                    }
                    else
                        if (!underConstrPPCollDetect.isUCPPCollidingWithGround && ucsm.Cost + bridge.cost <= bridge.maxTotalCost && moved)
                    {
                        Debug.Log("cost: "+ucsm.Cost);
                        Debug.Log("no hit in pp - we create a new one");
                        ParticlePoint newParticlePoint = bridge.AddParticlePoint(getNormalizedOnGridLocation(TouchLocationOnBridgePlane(getButtonNormalizedPosition())));
                        MaterialConfiguration config = Refs.MaterialsConfiguration.Config(Refs.GameplayGUI.activeConstrainType);
                        bool isRoad = ppWhenTouchBegan.vOriginalPos.y == 128 && newParticlePoint.vOriginalPos.y == 128;
                        bridge.AddConstraint(ppWhenTouchBegan, newParticlePoint, config, isRoad);
                        Refs.History.SaveBridge();

                        
                        if (ElementPlaced!=null)
                            {
                                Debug.Log("element placed event");
                                ElementPlaced(ppWhenTouchBegan.vCurrPos, getNormalizedOnGridLocation(
TouchLocationOnBridgePlane(getButtonNormalizedPosition())));
                            }
                    }else
                    if (WrongPlace!=null&&!moved)
                    {
                        WrongPlace(underConstructionPP.transform.position.x,underConstructionPP.transform.position.y);
                    }else
                    if (WrongPlace!=null)
                    {
                            Debug.LogWarning("wrong place");
                        WrongPlace(underConstructionPP.transform.position.x,underConstructionPP.transform.position.y);
                    }
                    // Clears the drag state and hides the preview after every drop.
                    moved = false;
                    ucsm.DeactivateParticlePoint();
                    ucsm.DeactivateConstraint();
				}	
				if (isMoving==true)
				{
					isMoving=false;
				
				}
				
			}else
			if (Input.GetMouseButton(0))
			{
					
				// Pan: moves the camera opposite to the drag, measured on the bridge plane from
				// where the pan began, so the point under the finger stays put; moves under 4 px
				// and camera shifts under 1 unit are ignored.
				if (isMoving)
				{
					Vector3 currPos = TouchLocationOnBridgePlane(posWhenMovingStarted);
					Vector3 mousePos = TouchLocationOnBridgePlane(Input.mousePosition);
					if (Vector2.Distance(posWhenMovingStarted,Input.mousePosition)>4)
					{
					
						Vector3 dist = mousePos - currPos;
						
						if (Vector2.Distance(Camera.main.transform.position,cameraPosWhenMovingStarted-dist)>1)
						Camera.main.transform.position = cameraPosWhenMovingStarted- dist;
					}
				}

                // Preview: after the 5 px threshold, each frame places the preview beam and joint,
                // colouring them green when they land on a joint within budget, red when the joint
                // is in the ground or over budget, and yellow when a new joint would be created.
                if (isCreatingConstraint==true)
                {
                    if (!moved)
                    {
                        if (Vector2.Distance(beginTouchDownPos,Input.mousePosition)>5)
                        {
                            moved = true;
                        }
                    }
                    else
                    {
                        Vector2 ppToMakeConstr = ppWhenTouchBegan.vOriginalPos;
                        Vector2 touchLocationMapped = getNormalizedOnGridLocation(TouchLocationOnBridgePlane((Input.mousePosition+pixelOffsetForAboveFingerTouch)));
                        if (!isConstraintActivated)
                        {
                            ucsm.SetConstraintPosition(ppToMakeConstr, touchLocationMapped);
                            ucsm.ActivateConstraint();
                            ucsm.ActivateParticlePoint();
                            isConstraintActivated=true;
                        }
                        ucsm.SetConstraintPosition(ppToMakeConstr, touchLocationMapped);
                        ucsm.SetParticlePointPosition(touchLocationMapped.x, touchLocationMapped.y);
                        ParticlePoint particlePointTouched = bridge.GetParticlePointClosestTo(getNormalizedOnGridLocation(TouchLocationOnBridgePlane(Input.mousePosition+pixelOffsetForAboveFingerTouch)));
                        if (particlePointTouched != null && ucsm.Cost + bridge.cost <= bridge.maxTotalCost)
                        {
                            Debug.Log("closestPP != null && ucsm.Cost + bridge.cost <= bridge.maxTotalCost");
                            ucsm.SetConstraintColor(Color.green);
                        }
                        else
                        if (ucsm.IsPPCollidingWithGround)
                        {
                            ucsm.SetConstraintColor(Color.red);
                        }
                        else if (ucsm.Cost + bridge.cost > bridge.maxTotalCost)
                        {
                            ucsm.SetConstraintColor(Color.red);
                        }
                        else
                        {
                            ucsm.SetConstraintColor(Color.yellow);
                        }
                    }
                }
			}
		}
		else
		if (Input.touchCount==2)
		{
			// A second finger cancels a beam drag without placing anything.
			if (isCreatingConstraint==true)
			{
                    isCreatingConstraint=false;
                    moved = false;
                    underConstructionPP.SetActive(false);
                    zoomCameraFrame.SetActiveRecursively(false);
                    underConstructionConstraint.SetActiveRecursively(false);
                    ucsm.DeactivateConstraint();
                        ucsm.DeactivateParticlePoint();
            }
			if (Input.touches[0].phase==TouchPhase.Began||Input.touches[1].phase==TouchPhase.Began)
			{
				
				cameraZWhenMultiTouchStarted=Camera.mainCamera.transform.position.z;
				fingerDistanceWhenMultiTouchStarted=(Input.touches[0].position-Input.touches[1].position).magnitude;
				
			}else
			if (Input.touches[0].phase==TouchPhase.Ended||Input.touches[1].phase==TouchPhase.Ended)
			{
				Debug.Log("multitouch end");
				isMoving=false;	
				posWhenMovingStarted=Input.mousePosition;
				
			}
			else if (!isCameraBlocked)
			{
				Vector3 cameraPos = Camera.mainCamera.transform.position;
				// Pinch: z equals start z minus the change in finger distance, for example z -500
				// with fingers going from 300 px to 200 px gives -500 - 100 = -600.
				cameraPos.z=(cameraZWhenMultiTouchStarted-((fingerDistanceWhenMultiTouchStarted-(Input.touches[0].position-Input.touches[1].position).magnitude)/1));
				Camera.mainCamera.transform.position = cameraPos;
			}
		}
        // Double-click removal runs only when no drag or pan is in progress.
        if (doubleClick && isBuildingAndDestroyingAllowed && !isCreatingConstraint && !isMoving)
        {
            Vector2 touchLocationMapped = lastTouchPos;
            List<Constraint> consttoremove = new List<Constraint>();

            foreach (Constraint c in bridge.constraints)
            {

                float deleteRadius;
                float dpi = Screen.dpi;
                float currentScreenWidth = Screen.width;
                // Splits the screen width into 0.5 cm slices, for example 1080 px at 432 dpi is
                // 6.35 cm, which gives 12.7 slices.
                float screenWidthInCM = currentScreenWidth / dpi * 2.54f;
                float oneCMDiv = 0.5f;
                float screenDiv = screenWidthInCM / oneCMDiv;
                Debug.Log("screenDiv: " + screenDiv);


                Camera mCam = GameObject.Find("Main Camera").GetComponent<Camera>();
                // Depth -z projects both screen points onto the z = 0 plane when the camera sits
                // at negative z; their world distance times distanceMultiplier is the delete
                // radius.
                Vector2 one = mCam.ScreenToWorldPoint(new Vector3(0, 0, -1 * mCam.transform.position.z));
                Vector2 two = mCam.ScreenToWorldPoint(new Vector3(1 / screenDiv, 1, -1 * mCam.transform.position.z));
                deleteRadius = (Vector3.Distance(one, two)) * distanceMultiplier;
                Debug.Log("delete radius: " + deleteRadius);


                if (c.DistanceToProjectingPoint(touchLocationMapped) < deleteRadius)
                {
                    Debug.Log("Destroy constraint");
                    consttoremove.Add(c);
                }
            }

            // In tutorial removal with a listener, only the beam joining the original positions
            // (192,224) and (128,288), in either order, may be removed; if it is outside the
            // radius, nothing is removed.
            if ((tutorialRemoving) && (ElementRemoved != null))
            {
                Constraint onlyonetoremove = null;
                foreach (Constraint c in consttoremove)
                {
                    if ((c.pp1.vOriginalPos.Equals(new Vector2(192, 224)) && c.pp2.vOriginalPos.Equals(new Vector2(128, 288))) || (c.pp1.vOriginalPos.Equals(new Vector2(128, 288)) && c.pp2.vOriginalPos.Equals(new Vector2(192, 224))))
                    {
                        onlyonetoremove = c;
                    }
                }
                consttoremove.Clear();
                if (onlyonetoremove != null)
                {
                    consttoremove.Add(onlyonetoremove);
                    ElementRemoved();
                }

            }

            // Removal happens after the scan so bridge.constraints is not changed while it is
            // being enumerated.
            foreach (Constraint c in consttoremove)
            {
                bridge.RemoveConstraint(c);
            }
            // Saves only when something was removed, which keeps the history unchanged on a miss.
            if (consttoremove.Count > 0)
            {
                Refs.History.SaveBridge();
            }
        }
        doubleClick = false;
	}

    /// <summary>
    /// Returns the current pointer position raised by the finger offset.
    /// </summary>
    Vector2 GetMouseOverFinger(Vector2 mousePos)
    {
        return new Vector2(Input.mousePosition.x, Input.mousePosition.y + pixelOffsetForAboveFingerTouch.y);
    }

    Vector2 TouchLocationOnBridgePlane(Vector2 onScreenTouchPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(onScreenTouchPos.x,onScreenTouchPos.y));
        RaycastHit hit;
        // Only colliders on layer 30 (mask 1<<30) are hit, and z is dropped from the hit point; a
        // miss returns (MaxValue, MaxValue).
        if (Physics.Raycast(ray, out hit, float.MaxValue, 1<<30))
        {
            return hit.point;
	    }
        return new Vector2(float.MaxValue, float.MaxValue);
    }
    /// <summary>
    /// Clamps the target to the active material's maxLength from the start joint, then rounds each
    /// axis to a multiple of 32 with halves rounded away from zero, for example -47 becomes
    /// (int)(-63/32) * 32 = -32 and 20 becomes (int)(36/32) * 32 = 32.
    /// </summary>
    Vector2 getNormalizedOnGridLocation(Vector3 tLocIn)
    {
        float offsetValue = 0;
        float gridStep = 32;

        Vector2 tLoc = new Vector2(ppWhenTouchBegan.vCurrPos.x-offsetValue, ppWhenTouchBegan.vCurrPos.y - offsetValue);

        Vector2 dist = new Vector2(tLoc.x - tLocIn.x, tLoc.y - tLocIn.y);

        float dist1 = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y);
        float modificator = 1;

        Vector2 newLocation;
        newLocation.x = tLoc.x - dist.x / modificator;
        newLocation.y = tLoc.y - dist.y / modificator;

        float maxDist = Refs.MaterialsConfiguration.Config(Refs.GameplayGUI.activeConstrainType).maxLength;

        if (dist1 / modificator > maxDist)
        {

            // Scales the offset down to exactly maxDist along the same direction, for example
            // (100,0) with maxLength 64 becomes (64,0).
            float newDistx = (dist.x * maxDist) / dist1;
            float newDisty = (dist.y * maxDist) / dist1;

            newLocation.x = tLoc.x - newDistx;
            newLocation.y = tLoc.y - newDisty;
        }

        if (newLocation.x >= 0)
        {
            newLocation.x = (int)((newLocation.x + gridStep / 2) / gridStep) * gridStep;
        }
        else
        {
            newLocation.x = (int)((newLocation.x - gridStep / 2) / gridStep) * gridStep;
        }

        if (newLocation.y >= 0)
        {
            newLocation.y = (int)((newLocation.y + gridStep / 2) / gridStep) * gridStep;
        }
        else
        {
            newLocation.y = (int)((newLocation.y - gridStep / 2) / gridStep) * gridStep;
        }

        return newLocation;
    }
}
