/*
 * Moves pooled pillars, one per call, to requested positions with a fixed rotation.
 */
using UnityEngine;

public class PillarPlacer : MonoBehaviour
{
    public GameObject[] pillarstoPlace;
    private int pillarIndex; 

    void Start()
    {
        pillarIndex = 0;
    }

    public void AddPillarAtPos(Vector3 pillarPos){
           
      pillarstoPlace[pillarIndex].transform.position = pillarPos; 
      pillarstoPlace[pillarIndex].transform.localEulerAngles = new Vector3(-90,0,180); 
      // The index stops at the last pillar, so later calls move that one again.
      if(pillarIndex < pillarstoPlace.Length -1){
          pillarIndex++; 
      }


   }

  
}
