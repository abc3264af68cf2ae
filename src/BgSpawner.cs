/*
 * Places one background prop at this object's position each time the object is enabled. The prefab
 * is picked by the maze's current background set, so the scene reads as a 3D world behind the
 * maze. The prop gets a random yaw, and every mesh renderer under it gets a white _Color through a
 * property block.
 */
using UnityEngine;

public class BgSpawner : MonoBehaviour
{
    int currentBgSet;
    int obj_index;
    private MaterialPropertyBlock matProperties;

    [Header("OBJECTS --- 2 = desert")]
    [Header("OBJECTS --- 1 = candy")]
    [Header("OBJECTS --- 0 = grass")]
    public GameObject[] objectsToSpawn;

    //Spawn foss world in the BG to simulate a 3D world.
    void OnEnable()
    {
        currentBgSet = MazeBuilder.currentBGSetIndex;

        // Sets 0, 1 and 2 map to the same slot in objectsToSpawn, following the header order
        // grass, candy, desert.
        switch (currentBgSet)
        {
            case 0:
                obj_index = 0;
                break;
            case 1:
                obj_index = 1;
                break;
            case 2:
                obj_index = 2;
                break;
            default:
                Debug.LogError("BGSpawner >> Missing BG Set number!");
                break;
        }

        matProperties = new MaterialPropertyBlock();

        GameObject bg_item = Instantiate(objectsToSpawn[obj_index], transform.position, Quaternion.identity);

        // Random.Range with int arguments excludes its upper bound, so the yaw is a whole number
        // from -30 to 29 degrees.
        bg_item.transform.Rotate(Vector3.up * Random.Range(-30, 30));

        MeshRenderer[] renderers = bg_item.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer rend in renderers)
        {
            // A property block overrides _Color per renderer without changing the shared material
            // that other objects use.
            matProperties.SetColor("_Color", Color.white);
            rend.SetPropertyBlock(matProperties);
        }

    }
}
