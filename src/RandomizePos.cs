/*
 * Offsets an object once at start, either by a random signed amount within set ranges or to one
 * entry picked from a list of fixed positions.
 */
using UnityEngine;

public class RandomizePos : MonoBehaviour {

	public float xOffset;
    public float yOffset;
	private float offsetToApply;

    public bool fixedPositions;
    public Vector2[] fixedPositionsList;

	void Start () {
        if(fixedPositions == false)
        {
            RandomizePositionsWithinRange();
        }
        else if (fixedPositions == true)
        {
            RandomizeFixedPositions();
        }
		
	}

    public void RandomizePositionsWithinRange()
    {
        if(xOffset != 0)
        {
            // The x offset is at least 0.1 while the y offset can be 0. Both get a random sign and
            // move the object along its own local axes.
            offsetToApply = Random.Range(0.1f, xOffset);

            if (Random.value > 0.5f)
            {
                offsetToApply *= -1;
            }
            transform.Translate(new Vector2(offsetToApply, 0));
        }

        if (yOffset != 0)
        {
            offsetToApply = Random.Range(0f, yOffset);

            if (Random.value > 0.5f)
            {
                offsetToApply *= -1;
            }
            transform.Translate(new Vector2(0, offsetToApply));
        }
        
    }

    public void RandomizeFixedPositions()
    {
        // Picks an entry with equal odds by walking cumulative thresholds. With 4 entries these
        // are 0.25, 0.5, 0.75 and 1, so 0.6 picks index 2. Assigning a Vector2 sets local z to 0.
        float sizeOfList = fixedPositionsList.Length;
        float oneElement = (1 / sizeOfList);

        float randomValue = Random.value;
        float refValue = oneElement;

        for (int i = 0; i < sizeOfList; i++)
        {
            if (randomValue < refValue)
            {
                transform.localPosition = fixedPositionsList[i];
                break;
            }
            else
                refValue += oneElement;
        }
    }
}
