/*
 * Holds the saved player level and the random draws that shape each level. UserLevel is stored in
 * PlayerPrefs and defaults to 1. The Get methods combine it with Random.Range rolls to produce
 * road run lengths, gaps, car counts, spacing and speeds for LevelManager.
 */
using UnityEngine;

public class LevelParameters : MonoBehaviour
{
    public static int UserLevel
    {
        get
        {
            return PlayerPrefs.GetInt("UserLevel", 1);
        }
        set
        {
            PlayerPrefs.SetInt("UserLevel", value);
        }
    }

    private void Start()
    {
        
    }
    public static int GetLevelDistance()
    {
        // Level 1 gives 37 slots and level 4 gives 58.
        int distance = 30+UserLevel*7;

        return distance;
    }

    public static int GetVerticleRoadSquence()
    {
        int r = Random.Range(0, 100);

        int howManyGo = 1;


        // The buckets are 35/25/20/10/10 percent for a base of 1 to 5. The float range from base
        // to base + level × 0.5 is truncated. At level 1 with base 1, the range 1 to 1.5 yields 1.
        // At level 4 with base 3, the range 3 to 5 yields mostly 3 or 4.
        if (r < 35)
        {
            float rx = Random.Range(1, 1 + UserLevel * .5f);
            howManyGo =(int) rx;
        }
        else if (r < 60)
        {
            float rx = Random.Range(2, 2 + UserLevel * .5f);
            howManyGo = (int)rx;
        }
        else if (r < 80)
        {
            float rx = Random.Range(3, 3 + UserLevel * .5f);
            howManyGo = (int)rx;
        }
        else if (r < 90)
        {
            float rx = Random.Range(4, 4 + UserLevel * .5f);
            howManyGo = (int)rx;
        }
        else
        {
            float rx = Random.Range(5, 5 + UserLevel * .5f);
            howManyGo = (int)rx;
        }


        howManyGo = Mathf.Clamp(howManyGo, 1, 10);
        return howManyGo;
    }

    public static int GetVerticleEmtySquence()
    {

        int r = Random.Range(0, 100);


        // 50% one background slot, 30% two, and 20% none.
        if (r < 50)
            return 1;
        else if (r < 80)
            return 2;
        else
            return 0;
        
    }

    public static int GetHowManyCarOnLine()
    {

        int r = Random.Range(0, 100);

        if (r < 50)
            return 1;
        else if (r < 90)
            return 2;
        else
            return 3;
    }


    public static float GetMinDistanceBetweenCars()
    {
        int r = Random.Range(0, 100);

        if (r < 50)
            return 7f;
        else if (r < 90)
            return 6f;
        else
            return 5f;

    }


    public static float GetMinCarSpeed()
    {
        int r = Random.Range(0, 100);

        if (r < 50)
            return 2f;
        else if (r < 90)
            return 2.35f;
        else
            return 2.7f;
    }

}
