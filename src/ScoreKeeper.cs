/*
 * Holds a score and a sub-level number on an object kept across scene loads, so values set before
 * a load can be read after it.
 */
using UnityEngine;

public class ScoreKeeper : MonoBehaviour
{
    int scoreToKeep;
    int subLevel;

    private void OnEnable()
    {
        DontDestroyOnLoad(gameObject);
    }
    public void SetSublevel(int num)
    {
        subLevel = num;
    }
    public int GetSublevel()
    {
        return subLevel;
    }
    public void SetScore(int num)
    {
        scoreToKeep = num;
    }
    public int GetScore()
    {
        return scoreToKeep; 
    }
}
