/*
 * Fills a level at startup by sampling a grid with downward raycasts. Points over objects tagged
 * Ground get a pellet. Points over waypoint placeholders are swapped for Waypoint instances, which
 * are then classified by probing the ground around them. Every pellet, including those added for
 * corner waypoints, goes through PlacePellet, so the count handed to the game manager covers both.
 */
using UnityEngine;


public class PelletPlacer : MonoBehaviour
{  
   
   public GameObject pellet;
   public Waypoint waypoint;
   public GameManager gameManager; 
   public Vector2 gridBottomLeftPoint;

   public int pelletRows;
   public int pelletColumns;
   public float pelletSpacing;

   public float pelletOffsetFromGround;

   private float bridgeThresholdHeight;
   
   private int totalPellets;

   public float groundHeight;

   public Transform pelletParent; 


   void Start()
   {   
      totalPellets = 0;
      // Parent object that collects the spawned waypoints.
      GameObject rayDump = new GameObject("Waypoints"); 
      rayDump.transform.position = new Vector3(0,0,0); 
      Transform rayTrans = rayDump.transform;



      bridgeThresholdHeight = 4f;
         
         float xPointPos = gridBottomLeftPoint.x;
         float zPointPos = gridBottomLeftPoint.y;
         
         Vector3 tempPos = new Vector3(xPointPos, 0, zPointPos);
         
         Vector3 posAdjustment = new Vector3(0,10f,0); 
         
         // Both bounds are inclusive, so pelletRows 2 and pelletColumns 3 sample 3 × 4 = 12
         // points.
         for(int i = 0; i <= pelletRows; i++){
            
            RaycastHit hit;
   
            for(int j = 0; j <= pelletColumns; j++){
               // The ray starts 10 units above the grid plane and reaches 12 units, so only
               // surfaces between y 10 and y −2 are found. Only the first collider counts, so a
               // point over a placeholder gets no ground pellet here.
               if(Physics.Raycast(tempPos + posAdjustment,Vector3.down, out hit, 12f)){
                  if(hit.collider.gameObject.tag == "Ground"){
                     Vector3 hitLoc = hit.point;
                     PlacePellet(hitLoc);
                     
                  }
                  if(hit.collider.gameObject.tag == "Waypoint_Placeholder"){
                     Vector3 wpPos = hit.collider.transform.position; 
                     Waypoint wp = Instantiate(waypoint, wpPos, Quaternion.identity, rayTrans); 
                     Destroy(hit.collider.gameObject); 
                     Raycast4DirectionsAroundWaypoint(wp); 
                  }
                  
                  
               }
               xPointPos += pelletSpacing;
               // Rounds to two decimals so repeated float additions do not drift; 0.1 added ten
               // times lands on 1.0 instead of slightly off it.
               xPointPos = Mathf.RoundToInt(xPointPos * 100f)/100f; 
               tempPos = new Vector3(xPointPos, 0, zPointPos);
            }
            xPointPos = gridBottomLeftPoint.x;
            zPointPos += pelletSpacing;
            zPointPos = Mathf.RoundToInt(zPointPos * 100f)/100f;  
            tempPos = new Vector3(xPointPos, 0, zPointPos);
            
         }
            Debug.Log("PELLET PLACER >> Finished Placing pellets - Total pellets = " + totalPellets);
      // The count is complete only here, after corner waypoints have added their pellets.
      gameManager.SetTotalPellets(totalPellets);
   }

   public void PlacePellet(Vector3 pos){
      // Lifts the pellet by pelletOffsetFromGround above the given point.
      pos += new Vector3(0,pelletOffsetFromGround,0);
      Instantiate(pellet,pos,Quaternion.identity,pelletParent);
      totalPellets++;
   }

   /// <summary>
   /// Probes 3.5 units out along each horizontal axis, casting down from 3 units above the waypoint
   /// against the Ground layer only, and records which sides have floor.
   /// </summary>
   public void Raycast4DirectionsAroundWaypoint(Waypoint wp){
      
      Vector3 dir = new Vector3();
      
      float distVar = 3.5f; 
      
      int raysHit = 0; 

      for(int i = 0; i < 4; i++){
         switch(i){
            case 0: //Forward
               dir = Vector3.forward *distVar; 
               break; 
            case 1: //Right
               dir = Vector3.right *distVar; 
               break; 
            case 2: //Back
               dir = Vector3.back *distVar; 
               break; 
            case 3: //Left
               dir = Vector3.left *distVar; 
               break; 
         }
         
         Vector3 dirPos = wp.transform.position + dir + new Vector3(0,3f,0); 

         RaycastHit hitRay; 
         int hitMask = LayerMask.GetMask("Ground"); 
         Ray ray = new Ray(dirPos, Vector3.down);
         if(Physics.Raycast(ray, out hitRay, 10f, hitMask)){
               
               switch(i){
                  case 0: //Forward
                     wp.up = true; 
                     break; 
                  case 1: //Right
                     wp.right = true; 
                     break; 
                  case 2: //Back
                     wp.down = true; 
                     break; 
                  case 3: //Left
                     wp.left = true; 
                     break; 
               }
               raysHit++;
                                                   
         }
      }
      
      // Three or four open sides make a junction with a visible model. Exactly two make a corner,
      // which gets a pellet because the placeholder took its grid point. Fewer sides are logged as
      // an error.
      if(raysHit > 2){
         //Selector
         wp.wpType = "Selector"; 
         wp.model.SetActive(true); 
      }else if(raysHit == 2){
         wp.wpType = "Corner"; 
         wp.model.SetActive(false); 
         
         Vector3 wpPos = wp.transform.position; 
         // The final height is groundHeight plus pelletOffsetFromGround, which PlacePellet adds.
         PlacePellet(wpPos + new Vector3(0,groundHeight,0));
      }else{
         wp.wpType = "None"; 
         Debug.LogError("PELLET PLACER >> WAYPOINT Could not determine the type of Waypoint Raycast4Directions for: " + wp.gameObject.name);
      }
      
   }
}
