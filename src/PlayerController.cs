/*
 * Moves a snake through a maze in fixed steps. A swipe that passes validation starts straight-line
 * movement, and trigger contact with waypoints either steers the snake at corners or stops it at
 * selectors, which set the swipes allowed next. Between waypoints a downward raycast keeps the
 * head on the ground. Body parts follow a list of target positions that shifts back one slot each
 * time the head has moved minDistanceBetweenBodyParts, and each new part retags, shows, colors and
 * rescales the parts near the tail. At every selector stop the snake is snapshotted into a
 * three-slot rotation that a revive restores from, while the static swipedDirection and
 * swipeBlocked carry swipe input in from outside.
 */
using System.Collections;
using System.Collections.Generic;
using HyperCasual.Vibration;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{

	public GameObject player = null;
    public MazeBuilder mazeBuilder = null;

    private Vector3 playerStartPosition;

	public CamMover camMover = null;

	public GameObject snakeHead = null;
	public float defaultPlayerY;
	private Vector3 offsetFromGround;
	private float moveSpeed = 0;
	private float swipeSpeedBoost = 0;
	private float remainingBoost = 0;

	private MeshFilter snakeHeadMeshFilter = null;
	public Mesh meshMouthOpen;
	public Mesh meshMouthClosed;
	public Mesh meshMouthOoh;

	public Animator animator = null;

	public TrailRenderer trailSpeedLines = null;
	Gradient trailSpeedLinesGradient;
	public Color trailSpeedLinesColor;
	public Texture texTrailSpeed01;
	public Texture texTrailSpeed02;

	string currentDirection;
	string previousDirection;
    string nextDirection;
	public static string swipedDirection;

	GameObject nextLandingWaypoint;   //this becomes not null when a waypoint is grabbed by the player - then it is reset to null when that waypoint has been passed.
    Vector3 nextLandingPosition;
    bool isMoving;
	bool isMovingTowardWaypoint;

	/// <summary>
	/// Allowed exits copied from the last Selector waypoint entered. They start false, so no swipe
	/// is accepted until OnTriggerEnter has seen a Selector.
	/// </summary>
	bool upOk;
	bool downOk;
	bool leftOk;
	bool rightOk;

	/// <summary>
	/// Side the head entered a Corner from, which is the opposite of the travel direction; only
	/// written for Corner waypoints.
	/// </summary>
	string playerComesFromDir;

    Vector3 touchGroundPos;
    RaycastHit rcHit;

    public GameObject snakeBodyPart;

    /// <summary>
    /// Parallel lists where part i moves toward target i. Index 0 sits right behind the head and
    /// new parts are appended at the tail end. AddBodyPart and the restore keep both lists the same
    /// length, which MoveBodyParts relies on.
    /// </summary>
    private List<GameObject> snakeBodyPartsList;
    private List<Vector3> snakePartsTargetPositions;

    /// <summary>
    /// Newest of the three revive snapshots; the _Backup2 and _Backup3 sets hold the two older
    /// ones.
    /// </summary>
    private Vector3 playerPos_Backup;
    private Quaternion playerRot_Backup;
    private List<GameObject> snakeBodyParts_Backup;
    private List<Vector3> snakePartsTargetPos_Backup;
    private string previousDirectionBackup;

    private Vector3 playerPos_Backup2;
    private Quaternion playerRot_Backup2;
    private List<GameObject> snakeBodyParts_Backup2;
    private List<Vector3> snakePartsTargetPos_Backup2;
    private string previousDirectionBackup2;

    private Vector3 playerPos_Backup3;
    private Quaternion playerRot_Backup3;
    private List<GameObject> snakeBodyParts_Backup3;
    private List<Vector3> snakePartsTargetPos_Backup3;
    private string previousDirectionBackup3;

    //variables for GAMEPLAY
    public float minDistanceBetweenBodyParts;

    string snakeColorType = "Gradient";

    Color bodyPartCurrentColor;
    float bodyColorChangedValue_R;
    float bodyColorChangedValue_G;
    float bodyColorChangedValue_B;
    float bodyColorVariator;
    float bodyColor_VariabilityPerColor;
    float bodyColorVariator_R;
    float bodyColorVariator_G;
    float bodyColorVariator_B;
    MaterialPropertyBlock matProperties;
    bool randomColors;

    /// <summary>
    /// Set once a swipe is accepted, and while it stays true every swipe is rejected.
    /// </summary>
    public static bool swipeBlocked;

    //FX and UI
    public GameObject ParSpeed = null;
    public GameObject skinButton = null;

    void Start()
    {
        currentDirection = "None";
        nextDirection = "None";
        swipedDirection = "None";

        //find the place to spawn the player
        playerStartPosition = mazeBuilder.GetPlayerSpawnPosition();
        nextLandingWaypoint = null;
        nextLandingPosition = Vector3.zero;

        playerStartPosition.y = defaultPlayerY;
        // Height of the head above the raycast ground hit; with defaultPlayerY of 2 the head rides
        // 1 unit above the ground.
        offsetFromGround = new Vector3(0, defaultPlayerY - 1, 0);
        Debug.Log("Default Player Y = " + defaultPlayerY);

        transform.position = playerStartPosition;

        isMoving = false;
        isMovingTowardWaypoint = false;

        // The mouth methods swap this filter's mesh, so it has to be found before CloseMouth runs.
        snakeHeadMeshFilter = GetComponentInChildren<MeshFilter>();
        CloseMouth();


        //initialize snake body parts
        snakeBodyPartsList = new List<GameObject>();
        snakePartsTargetPositions = new List<Vector3>();

        //initialize players backups
        snakeBodyParts_Backup = new List<GameObject>();
        snakePartsTargetPos_Backup = new List<Vector3>();
        previousDirectionBackup = "None";

        //initialize players backups2
        snakeBodyParts_Backup2 = new List<GameObject>();
        snakePartsTargetPos_Backup2 = new List<Vector3>();
        previousDirectionBackup2 = "None";

        //initialize players backups3
        snakeBodyParts_Backup3 = new List<GameObject>();
        snakePartsTargetPos_Backup3 = new List<Vector3>();
        previousDirectionBackup3 = "None";

        randomColors = false;


        //Add a couple bodyparts to the snake
        AddBodyPart(); 
        AddBodyPart();
        AddBodyPart();
        AddBodyPart();

        // Every snapshot starts as the spawn, so a revive before three Selectors goes back there.
        for (int i = 0; i < 3; i++)
        {
            BackupAllPositionsForRevive();
        }

        AssignSnakeGradientType();          //we assign the type of colors we get from the gradient - by default we take close-by colored bodyparts

        // Must follow AssignSnakeGradientType, because the per-channel steps are built from the
        // base step and variability set there.
        DefineColorVariatorsAtFirst();

        trailSpeedLinesGradient = new Gradient();
        animator.Play("ArriveInMap", -1, 0f);    //little get in animation for short dude

        matProperties = new MaterialPropertyBlock();

    }


    void FixedUpdate()
    {
        
        if(!isMoving)   //Not moving - waiting for player to swipe
        {
            ParSpeed.SetActive(false);
            trailSpeedLines.emitting = false;

            // Returns None unless a pending swipe is allowed, so the head stays put until then.
            currentDirection = ValidateSwipedDirection();

            if (currentDirection != "None") 
                previousDirection = currentDirection;

            if (currentDirection != "None")   //player has swiped - start moving
            {
                StartMoving();
            }

        }
        else if (isMoving)     //moving - move the player and his body
        {    
            // Distance for this tick, treating one tick as a sixtieth of a second; with speed 30
            // and no boost the head moves 0.5 units.
            float d = (moveSpeed + remainingBoost) * 0.01666f;

            if (remainingBoost > 0)         //boost effect at start - require to receive all remaining boost until it reaches 0.
            {
                // The boost drains by 2 per tick, so a boost of 20 is gone after 10 ticks. The
                // clamp also caps any leftover at 100.
                remainingBoost -= 2f;
                remainingBoost = Mathf.Clamp(remainingBoost, 0f, 100f);
            }


            MovePlayer(player, d);

            //continuously move player head and body parts
            
            if (snakeBodyPartsList.Count > 0)
            {
                // The targets shift only after the head has moved minDistanceBetweenBodyParts from
                // the first target, which keeps the parts spaced by that distance instead of
                // bunching up each tick.
                float dist = Vector3.Distance(transform.position, snakePartsTargetPositions[0]);
                if (dist >= minDistanceBetweenBodyParts)
                {
                    RefreshSnakePartsPositions();
                }
                // Parts get 1.25 times the head's step, so with d of 0.5 each part closes up to
                // 0.625 units on its target per tick.
                MoveBodyParts(d * 1.25f);
            }

            //reposition player vertically
            if(!isMovingTowardWaypoint)
            {
               // Skipped while heading to a waypoint, because the landing position already fixes y
               // at defaultPlayerY, and the exact-arrival check needs y left alone.
               RepositionPlayerVertically();
            }

            trailSpeedLines.emitting = true;

            //check if reached waypoint
            if (CheckIfReachedWaypoint())
            {
   
                RefreshPlayerDirections();

            }
        }

		// The space key triggers a revive at once, outside the moving check.
		if (Input.GetKeyDown("space"))
		{
			Debug.Log ("PRESSED SPACE");
			RestoreSnakeAtPreviousState ();
		}
	}




    void MovePlayer(GameObject objToMove, float step)
    {

        // With no waypoint grabbed, the head steps along a world axis and faces it; the -90 x tilt
        // stays the same for every direction.
        if (nextLandingWaypoint == null) //there is no waypoint to go to -  move accordingly (for first part of the map mainly)
        {
            Vector3 moveIncrement = new Vector3();
            float angle = 0;
            switch (currentDirection)
            {
	            case "Up":
		            moveIncrement = Vector3.forward * step;
                    angle = 90;
		            break;
	            case "Down":
		            moveIncrement = Vector3.back * step;
		            angle = -90;
		            break;
	            case "Left":
		            moveIncrement = Vector3.left * step;
		            angle = 0;
		            break;
	            case "Right":
		            moveIncrement = Vector3.right * step;
		            angle = 180;
		            break;
                // None leaves the head in place but still applies the rotation with an angle of 0.
                case "None":
                    {
                        Debug.LogError("Received a NONE direction in MovePlayer function - need debug");
                        moveIncrement = Vector3.zero;
                    }
                    break;

            }

            objToMove.transform.position += moveIncrement;
            objToMove.transform.eulerAngles = new Vector3(-90,  angle, 0);

        }
        else    //there IS a waypoint on the map - we need to handle the movement on this one and move from corner to corner both vertically & horizontally                     
        {
            // MoveTowards never overshoots, so the head ends exactly on nextLandingPosition, which
            // CheckIfReachedWaypoint depends on.
            objToMove.transform.position = Vector3.MoveTowards(player.transform.position, nextLandingPosition, step);
        }





    }


    public void RefreshSnakePartsPositions()
    {
        Debug.Log("11111");
        // Walks from the tail toward the head so each target takes its neighbour's old value
        // before that value is overwritten. Example: targets A,B,C become A,A,B, then slot 0 takes
        // the head position.
        if (snakePartsTargetPositions.Count > 1)
        {
            for (int i = snakePartsTargetPositions.Count - 1; i > 0; i--)
            {
                snakePartsTargetPositions[i] = snakePartsTargetPositions[i - 1];
            }
        }
        // Needs at least one target, since slot 0 is written even when there is only one.
        snakePartsTargetPositions[0] = snakeHead.transform.position;

   
    }


    public void AddBodyPart()
    {
        Debug.Log("22222");

        Vector3 spawnPosition;

        // The first part spawns on the head and later ones on the last target, so a new part
        // starts stacked on the tail and then trails out.
        if (snakePartsTargetPositions.Count == 0)
        {
            spawnPosition = player.transform.position;
            Debug.Log("Placing First Body part");
        }
        else
        {
            int count = snakePartsTargetPositions.Count;
            spawnPosition = snakePartsTargetPositions[count - 1];
        }

        // The target list grows with the part list to keep the two the same length.
        snakePartsTargetPositions.Add(spawnPosition);

        GameObject tempGO = Instantiate(snakeBodyPart, spawnPosition, Quaternion.identity);

        tempGO.name = "Snake_" + snakeBodyPartsList.Count.ToString();


        // New parts start hidden; at any length the newest four stay invisible.
        tempGO.GetComponent<MeshRenderer>().enabled = false;

        snakeBodyPartsList.Add(tempGO);

        int currentCount = snakeBodyPartsList.Count;

        if (currentCount > 4)
	    {
		    // The part five back from the newest becomes visible, and it is also the one colored
		    // below.
		    snakeBodyPartsList[currentCount - 5].GetComponent<MeshRenderer>().enabled = true;
	    }
        if (currentCount > 5)
        {
            // The part six back turns into body with a larger collider. Example: at 7 parts index
            // 1 is retagged and index 2 is colored.
            snakeBodyPartsList[currentCount - 6].tag = "PlayerBody";
            snakeBodyPartsList[currentCount - 6].GetComponent<SphereCollider>().radius = 2.2f;

            ModifyBodyPartColor(currentCount - 5);
        }


        // On reaching ten parts, the colliders of indices 5 to 9 are switched on together; after
        // that each new part enables its own.
        if (currentCount == 10)
	    {
		    for (int i = 1; i < 6; i++)
		    {
			    snakeBodyPartsList[currentCount - i].GetComponent<SphereCollider>().enabled = true;
		    }
	    }
        if (currentCount > 10)
        {
            snakeBodyPartsList[currentCount - 1].GetComponent<SphereCollider>().enabled = true;
        }

        if (currentCount > 11)
        {
            // The scale taper follows the tail. The newest four stay at 1, the first visible part
            // drops to 0.65 and the parts toward the head grow back to 1 in 0.05 steps. Setting
            // the part twelve back to 1 undoes the 0.95 it got on the previous call. Example: at
            // 12 parts index 7 is 0.65, index 1 is 0.95 and index 0 is 1.
            snakeBodyPartsList[currentCount - 1].transform.localScale = Vector3.one;
            snakeBodyPartsList[currentCount - 2].transform.localScale = Vector3.one;
            snakeBodyPartsList[currentCount - 3].transform.localScale = Vector3.one ;
            snakeBodyPartsList[currentCount - 4].transform.localScale = Vector3.one ;
            snakeBodyPartsList[currentCount - 5].transform.localScale = Vector3.one * 0.65f;
            snakeBodyPartsList[currentCount - 6].transform.localScale = Vector3.one * 0.7f;
            snakeBodyPartsList[currentCount - 7].transform.localScale = Vector3.one * 0.75f;
            snakeBodyPartsList[currentCount - 8].transform.localScale = Vector3.one * 0.8f;
            snakeBodyPartsList[currentCount - 9].transform.localScale = Vector3.one * 0.85f;
            snakeBodyPartsList[currentCount - 10].transform.localScale = Vector3.one * 0.9f;
            snakeBodyPartsList[currentCount - 11].transform.localScale = Vector3.one * 0.95f;
            snakeBodyPartsList[currentCount - 12].transform.localScale = Vector3.one;
        }

        
		camMover.IncreaseFovSnakeSizeAddOn();
    }


    public void AssignSnakeGradientType()

    {
        Debug.Log("PLAYER CONTROLLER >> Refresh Snake Colors = " + snakeColorType);

        // Sets the base per-part color step and the extra random range each channel may add.
        // Unknown names fall back to the Gradient values.
        switch (snakeColorType)
        {
            case "Gradient":
                {
                    bodyColorVariator = 0.03f;
                    bodyColor_VariabilityPerColor = 0.04f;
                    randomColors = false;
                }
                break;
            case "Strong":
                {
                    bodyColorVariator = 0.1f;
                    bodyColor_VariabilityPerColor = 0.1f;
                    randomColors = false;

                }
                break;
            case "Bicolor":
                {
                    bodyColorVariator = 0.5f;
                    bodyColor_VariabilityPerColor = 0.0f;
                    randomColors = false;

                }
                break;
            case "Random":
                {
                    // Random leaves bodyColor_VariabilityPerColor at its previous value; the
                    // random branch of ModifyBodyPartColor does not read the steps.
                    bodyColorVariator = 0f;
                   
                    randomColors = true;
                }
                break;

            default:
                bodyColorVariator = 0.03f;
                bodyColor_VariabilityPerColor = 0.04f;
                randomColors = false;
                break;
        }

    }


    public void DefineColorVariatorsAtFirst()
    {
        // The walk starts from the first entry of the current color set, clamped to 0..1.
        bodyPartCurrentColor = ColorManager.currentColorSet[0];
        bodyColorChangedValue_R = Mathf.Clamp(bodyPartCurrentColor.r, 0f, 1f);
        bodyColorChangedValue_G = Mathf.Clamp(bodyPartCurrentColor.g, 0f, 1f);
        bodyColorChangedValue_B = Mathf.Clamp(bodyPartCurrentColor.b, 0f, 1f);

        Debug.Log("PLAYER CONTROLLER - FIRST BODY PART COLOR Grabbed = " + bodyPartCurrentColor);

        // Each channel steps by the base amount plus its own random extra. With Gradient that is
        // between 0.03 and 0.07 per part.
        bodyColorVariator_R = bodyColorVariator + Random.Range(0f, bodyColor_VariabilityPerColor);
        bodyColorVariator_G = bodyColorVariator + Random.Range(0f, bodyColor_VariabilityPerColor);
        bodyColorVariator_B = bodyColorVariator + Random.Range(0f, bodyColor_VariabilityPerColor);

        float r = bodyPartCurrentColor.r;
        float g = bodyPartCurrentColor.g;
        float b = bodyPartCurrentColor.b;

        // The largest channel gets a zero step, so it stays fixed while the others drift. Ties go
        // to red first, then green. Example: for (0.9, 0.2, 0.3), red stays at 0.9.
        if (r >= g && r >= b)
        {
            System.Console.WriteLine("Snake's dominant color is RED");
            bodyColorVariator_R = 0f;
        }
        else if (g >= r && g >= b)
        {
            System.Console.WriteLine("Snake's dominant color is GREEN");
            bodyColorVariator_G = 0f;
        }
        else
        {
            System.Console.WriteLine("Snake's dominant color is BLUE");
            bodyColorVariator_B = 0f;
        }

    }

    public void ModifyBodyPartColor(int bodyPartIndex)
    {
        if(randomColors)
        {
            // Random mode ignores the running values and picks each channel fresh.
            bodyPartCurrentColor.r = Random.value;
            bodyPartCurrentColor.g = Random.value;
            bodyPartCurrentColor.b = Random.value;
        }
        else
        {

            bodyColorChangedValue_R += bodyColorVariator_R;
            bodyColorChangedValue_G += bodyColorVariator_G;
            bodyColorChangedValue_B += bodyColorVariator_B;

            // PingPong folds the growing sums back into 0..1, so the colors bounce instead of
            // wrapping. Example: a sum of 1.1 gives 0.9 and 2.3 gives 0.3.
            bodyPartCurrentColor.r = Mathf.PingPong(bodyColorChangedValue_R, 1);
            bodyPartCurrentColor.g = Mathf.PingPong(bodyColorChangedValue_G, 1);
            bodyPartCurrentColor.b = Mathf.PingPong(bodyColorChangedValue_B, 1);

            Debug.Log("BODY PART - Current Color After PingPong = " + bodyPartCurrentColor);
        }

        MeshRenderer r = snakeBodyPartsList[bodyPartIndex].GetComponent<MeshRenderer>();

        // A property block gives this part its own color while the shared material stays
        // untouched, and one block object is reused for every part.
        matProperties.SetColor("_Color", bodyPartCurrentColor);

        r.SetPropertyBlock(matProperties);


    }







    /// <summary>
    /// Rotates three snapshots, oldest first, so each slot takes the next newer one before it is
    /// overwritten; revive restores the oldest, three Selectors back (or fewer, back to the spawn
    /// or the last restore).
    /// </summary>
    public void BackupAllPositionsForRevive()
    {
        Debug.Log("55555555");

        //THIRD backup will take the SECOND backup data...
        snakeBodyParts_Backup3.Clear();
        snakeBodyParts_Backup3 = new List<GameObject>(snakeBodyParts_Backup2);


        snakePartsTargetPos_Backup3.Clear();
        snakePartsTargetPos_Backup3 = new List<Vector3>(snakePartsTargetPos_Backup2);


        playerPos_Backup3 = playerPos_Backup2;
        playerRot_Backup3 = playerRot_Backup2;
        previousDirectionBackup3 = previousDirectionBackup2;

        //SECOND backup will take the FIRST backup data...
        snakeBodyParts_Backup2.Clear();
        snakeBodyParts_Backup2 = new List<GameObject>(snakeBodyParts_Backup);


        snakePartsTargetPos_Backup2.Clear();
        snakePartsTargetPos_Backup2 = new List<Vector3>(snakePartsTargetPos_Backup);


        playerPos_Backup2 = playerPos_Backup;
        playerRot_Backup2 = playerRot_Backup;
        previousDirectionBackup2 = previousDirectionBackup;

        //FIRST backup will take the CURRENT data
        //need to make sure we dont just take reference to variables, but their value as well
        snakeBodyParts_Backup.Clear();
        // New lists are built so that later Add or Clear calls on the live lists leave the
        // snapshot as it is. The GameObjects themselves stay shared, so a snapshot records which
        // parts existed and where they were headed.
        snakeBodyParts_Backup = new List<GameObject>(snakeBodyPartsList);


        snakePartsTargetPos_Backup.Clear();
        snakePartsTargetPos_Backup = new List<Vector3>(snakePartsTargetPositions);


        playerPos_Backup = player.transform.position;
        playerRot_Backup = player.transform.rotation;
        previousDirectionBackup = previousDirection;

    }

    public void RestoreSnakeAtPreviousState()
	{
        Debug.Log("6666666");
		Debug.Log("Restore Snake - body parts count = " + snakeBodyParts_Backup3.Count);

        // Destroys the parts added after the snapshot, counting from the end. Example: 12 live
        // parts against 8 saved gives i = 4..1, which is indices 8 to 11. If the live list is
        // shorter, nothing is destroyed.
        for (int i = snakeBodyPartsList.Count - snakeBodyParts_Backup3.Count; i > 0; i--)
        {
            GameObject bodyPart = snakeBodyPartsList[snakeBodyPartsList.Count - i];

            Debug.Log("Destroying unwanted body part = " + bodyPart.name);
            Destroy(bodyPart);
        }

		snakeBodyPartsList.Clear();
        snakeBodyPartsList= new List<GameObject>(snakeBodyParts_Backup3);


		snakePartsTargetPositions.Clear();
        snakePartsTargetPositions= new List<Vector3>(snakePartsTargetPos_Backup3);


		// Each kept part jumps straight to its saved target, so the body is back in place without
		// any trailing movement.
		for (int i = 0; i < snakeBodyPartsList.Count; i++)
		{
			snakeBodyPartsList[i].transform.position = snakePartsTargetPositions[i];

		}

		// Growth after the snapshot turned tail parts into body, showed them and switched on
		// colliders; the last five go back to the tail that AddBodyPart leaves at this length.
		for (int i = Mathf.Max(0, snakeBodyPartsList.Count - 5); i < snakeBodyPartsList.Count; i++)
		{
			snakeBodyPartsList[i].tag = "PlayerTail";
			snakeBodyPartsList[i].GetComponent<SphereCollider>().radius = snakeBodyPart.GetComponent<SphereCollider>().radius;
			snakeBodyPartsList[i].GetComponent<SphereCollider>().enabled = snakeBodyPartsList.Count >= 10 && i >= 5;
			snakeBodyPartsList[i].GetComponent<MeshRenderer>().enabled = i == snakeBodyPartsList.Count - 5;
		}

		// The head and the swipe direction go back as well, so the reversal check in
		// ValidateSwipedDirection uses the restored heading.
		player.transform.position = playerPos_Backup3;
		player.transform.rotation = playerRot_Backup3;
		previousDirection = previousDirectionBackup3;

        // The restored state replaces every snapshot, since the newer ones may hold parts
        // destroyed above.
        for (int i = 0; i < 3; i++)
        {
            BackupAllPositionsForRevive();
        }


	}

    string ValidateSwipedDirection()
    {
        //check if direction is available
        if(swipeBlocked)
        {
            return "None";
        }

        // A swipe is accepted only if the last Selector allowed that exit and the swipe does not
        // reverse previousDirection. A rejected swipe stays pending in swipedDirection.
        switch (swipedDirection)
        {
            case "Up":
                {
                    if (!upOk || previousDirection == "Down")
                    {
                        return "None";
                    }
                    else
                    {
                        // Accepting a swipe blocks all further ones for as long as swipeBlocked
                        // stays set.
                        swipeBlocked = true;
                        return swipedDirection;
                    }
                }
            case "Down":
                {
                    if (!downOk || previousDirection == "Up")
                    {
                        return "None";
                    }
                    else
                    {
                        swipeBlocked = true;
                        return swipedDirection;
                    }
                }
            case "Left":
                {
                    if (!leftOk || previousDirection == "Right")
                    {
                        return "None";
                    }
                    else
                    {
                        swipeBlocked = true;
                        return swipedDirection;
                    }
                }
            case "Right":
                {
                    if (!rightOk || previousDirection == "Left")
                    {
                        return "None";
                    }
                    else
                    {
                        swipeBlocked = true;
                        return swipedDirection;
                    }
                }
        }
        return "None";
    }

	/// <summary>
	/// Setting the flag also clears every pending direction, so no earlier swipe starts the snake
	/// on the next tick.
	/// </summary>
	public void SetIsMoving(bool state)
	{
		isMoving = state;
		currentDirection = "None";
		nextDirection = "None";
		swipedDirection = "None";
	}

    public Vector3 GetPlayerStartPosition()
    {
        return playerStartPosition;
    }


    /// <summary>
    /// Changing the type rebuilds the variators and restarts the color walk from the color set,
    /// which affects parts colored from now on.
    /// </summary>
    public void SetSnakeColorType(string type)

    {
        snakeColorType = type;
        AssignSnakeGradientType();
        DefineColorVariatorsAtFirst();
    }

    public string GetSnakeColorType()
    {
        return snakeColorType;
    }


    public void SetMoveSpeed(float speed)
    {
        moveSpeed = speed;
    }

    /// <summary>
    /// Stored here and applied only when StartMoving copies it into remainingBoost.
    /// </summary>
    public void SetSwipeSpeedBoost(float extraspeed)
    {
        swipeSpeedBoost = extraspeed;
    }

	public void OpenMouth()
	{
		snakeHeadMeshFilter.mesh = meshMouthOpen;
	}

	public void CloseMouth ()
	{
		snakeHeadMeshFilter.mesh = meshMouthClosed;
	}

	public void MouthOoh ()
	{
		snakeHeadMeshFilter.mesh = meshMouthOoh;
	}

	public int GetBodyPartsNumber()
	{
		return snakeBodyPartsList.Count;
	}

	public void ToggleCollision(bool state)
	{
        Debug.Log("777777");
		GetComponent<SphereCollider> ().enabled = state;
	}

	public void StartMoving()
	{
		isMoving = true;
		ParSpeed.SetActive (true);
		skinButton.SetActive (false);

		// Any waypoint left over is dropped so MovePlayer starts in straight-axis mode.
		nextLandingWaypoint = null;
		isMovingTowardWaypoint = false;
		remainingBoost = swipeSpeedBoost;

		// The swipe is consumed here so FixedUpdate does not read it again.
		swipedDirection = "None";
		animator.Play ("StartMoving", -1, 0f);
		OpenMouth ();
		StartCoroutine (DelayedSpeedEffect (0.4f));
	}

	public IEnumerator DelayedSpeedEffect(float duration)
	{
		//texture to display
		if (Random.value > 0.5f) trailSpeedLines.material.mainTexture = texTrailSpeed01;
		else trailSpeedLines.material.mainTexture = texTrailSpeed02;

		trailSpeedLinesGradient.SetKeys(
			new GradientColorKey[] { new GradientColorKey (trailSpeedLinesColor, 0.0f), new GradientColorKey (trailSpeedLinesColor, 1.0f)},
			new GradientAlphaKey[] { new GradientAlphaKey (1f, 0.0f), new GradientAlphaKey (1f, 1.0f) }
		);
		trailSpeedLines.colorGradient = trailSpeedLinesGradient;

		// Full opacity holds for the first half of the duration, then fades out.
		yield return new WaitForSeconds (duration*0.5f);

		// The fade is sized for 60 frames per second but advances once per frame. With 0.4 seconds
		// that gives 0.2 seconds of hold, then steps of 1/12, so about 12 frames of fade.
		float alphaStep = 1f / (duration * 0.5f * 60);
		for(float alpha=1; alpha>0; alpha-=alphaStep)
		{
			trailSpeedLinesGradient.SetKeys(
			new GradientColorKey[] { new GradientColorKey (trailSpeedLinesColor, 0.0f), new GradientColorKey (trailSpeedLinesColor, 1.0f)},
			new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0.0f), new GradientAlphaKey(alpha, 1.0f) }
			);
			trailSpeedLines.colorGradient = trailSpeedLinesGradient;
			yield return new WaitForEndOfFrame ();
		}
	}



    public void SetSwipeDirections(string dir)
    {
        swipedDirection = dir;
	}

    public IEnumerator CancelSwipeAfterDelay(float seconds)
    {
        // A swipe not yet consumed when the delay ends is dropped.
        yield return new WaitForSeconds(seconds);

        if (swipedDirection != "None")
        {
            swipedDirection = "None";

        }
    }

    public void MoveBodyParts(float step)
    {
        // Loops over the target count, so both lists must be the same length.
        for (int i = 0; i < snakePartsTargetPositions.Count; i++)
        {
            //animate smooth on all axis
            Vector3 targetPos = snakeBodyPartsList[i].transform.position;
            snakeBodyPartsList[i].transform.position = Vector3.MoveTowards(targetPos, snakePartsTargetPositions[i], step);
        }
    }



    void RepositionPlayerVertically()
    {
        //grab the current position of the player, and add 3 on his Y axis. then SHOT a ray from this position downward, grab the intersection with the ground (specific Y value)
        //then place the snake head at this new location but with an Y offset

        Vector3 shootPos = player.transform.position + new Vector3(0, 3f, 0);

        // Casts from 3 units above the head and down 15 units, so ground up to 12 units below the
        // head is found. On a miss the height stays as it is.
        int layerNumber = LayerMask.GetMask("Ground");

        RaycastHit hit;
        if (Physics.Raycast(new Ray(shootPos, Vector3.down), out hit, 15f, layerNumber))
        {
            touchGroundPos = hit.point;
            player.transform.position = touchGroundPos + offsetFromGround;
        }

    }


    bool CheckIfReachedWaypoint()
    {

        if (nextLandingWaypoint == null)
            return false;


        // This is an exact match; Unity's Vector3 equality tolerates tiny float differences, and
        // MoveTowards lands right on the target.
        if (player.transform.position == nextLandingPosition)
        {
            VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactMedium);
            Debug.Log("REACHED WAYPOINT at position = " + nextLandingPosition);
            return true;
        }
        else
        {
            return false;
        }

    }

    void RefreshPlayerDirections()
    {
        Debug.Log("9999999");
        Waypoint wp = nextLandingWaypoint.GetComponent<Waypoint>();

        if(wp.GetWpType() == "Corner")
        {
            // A Corner turns the head onto the exit chosen in OnTriggerEnter and restarts the
            // speed-line effect.
            currentDirection = nextDirection;
            previousDirection = currentDirection;
            StartCoroutine(DelayedSpeedEffect(0.4f));
        }
        else if(wp.GetWpType() == "Selector")
        {
            // A Selector stops the snake to wait for a new swipe and records a revive snapshot of
            // this stop.
            isMoving = false;
            CloseMouth();
            currentDirection = "None";
            
            BackupAllPositionsForRevive();
        }
        else
        {
            Debug.LogError("PLAYER CONTROLLER >> Waypoint unidentified");
        }
        // Clearing the waypoint sends MovePlayer back to straight-axis movement.
        nextLandingWaypoint = null;
        isMovingTowardWaypoint = false;
    }

    public IEnumerator PlayEndMapAnimation()
    {
        animator.Play("ExitMap", -1, 0f);
        // The loop counts 0.01666 per frame, so it runs about 960 frames. Its real length depends
        // on frame rate rather than 16 seconds.
        float duration = 16;

        Debug.Log(Time.time + " - PLAYER CONTROLLER >> Starting End Map Animation");


        // The first part is shown and every collider is turned off, so the trailing body cannot
        // trigger anything during the exit.
        snakeBodyPartsList[0].GetComponent<MeshRenderer>().enabled = true;
        foreach (GameObject bodyPart in snakeBodyPartsList)
        {
            SphereCollider sc = bodyPart.GetComponent<SphereCollider>();
            if (sc != null) sc.enabled = false;
        }

        for (float t = 0; t < duration; t+=0.01666f)
        {
            //continuously move player head and body parts

            if (Vector3.Distance(snakeHead.transform.position, snakePartsTargetPositions[0]) >= minDistanceBetweenBodyParts)
            {
                RefreshSnakePartsPositions();
            }
            // Parts keep trailing the head at a fixed 1.5 units per frame.
            MoveBodyParts(1.5f);

            yield return new WaitForEndOfFrame();
        }

        Debug.Log(Time.time + " - PLAYER CONTROLLER >> End Map Animation Completed");
    }

    public void SnapPlayerPosToACleanValue()
    {
        Debug.Log("101010110");
        Vector3 actualPos = player.transform.position;

        // Rounds x and z to one decimal and keeps y. Example: 3.14 becomes 3.1 and 2.76 becomes
        // 2.8.
        float x = Mathf.RoundToInt(actualPos.x * 10) / 10f;
        float z = Mathf.RoundToInt(actualPos.z * 10) / 10f;

        Vector3 cleanPos = new Vector3(x, actualPos.y, z);
        player.transform.position = cleanPos;

    }

    public Vector3 DefineMovingVector()
    {
        return Vector3.zero;
    }




    void OnTriggerEnter(Collider other)

    {
        // Only Waypoint-tagged colliders matter here.
        if (other.tag != "Waypoint")
            return;


        // A swipe made on the way in is dropped, so it cannot act at the new waypoint.
        swipedDirection = "None";




        nextLandingWaypoint = other.gameObject;
        float x = nextLandingWaypoint.transform.position.x;
        float z = nextLandingWaypoint.transform.position.z;
        // The landing point takes the waypoint's x and z at the head's default height, and
        // MovePlayer now heads straight for it.
        nextLandingPosition = new Vector3(x, defaultPlayerY, z);

        isMovingTowardWaypoint = true;

        Waypoint wp = other.GetComponent<Waypoint>();

        string wpType = wp.GetWpType();

        if(wpType == "Corner")
        {

            // Travel direction flipped gives the entry side, so the head never turns back the way
            // it came.
            switch (currentDirection)
            {
                case "Up":
                    playerComesFromDir = "Down";
                    break;
                case "Down":
                    playerComesFromDir = "Up";
                    break;
                case "Left":
                    playerComesFromDir = "Right";
                    break;
                case "Right":
                    playerComesFromDir = "Left";
                    break;
            }

            // The first open exit other than the entry side wins, checked in the order Up, Down,
            // Left, Right. Example: moving Right with Left and Down open gives Down. If none
            // qualifies, nextDirection keeps its old value.
            if (wp.GetDirUp() && playerComesFromDir != "Up")
            {
                nextDirection = "Up";
            }
            else if (wp.GetDirDown() && playerComesFromDir != "Down")
            {
                nextDirection = "Down";
            }
            else if (wp.GetDirLeft() && playerComesFromDir != "Left")
            {
                nextDirection = "Left";
            }
            else if (wp.GetDirRight() && playerComesFromDir != "Right")
            {
                nextDirection = "Right";
            }
        }

        else if(wpType == "Selector")
        {
            upOk = false;
            downOk = false;
            leftOk = false;
            rightOk = false;

            // These flags decide which swipes ValidateSwipedDirection accepts at this stop.
            upOk = wp.GetDirUp();
            downOk = wp.GetDirDown();
            leftOk = wp.GetDirLeft();
            rightOk = wp.GetDirRight();
            StartCoroutine(wp.BounceMesh(2));
        }
        else
        {
            Debug.LogError("PLAYER >> Entered in an undefined Waypoint.");
        }

    }



}
