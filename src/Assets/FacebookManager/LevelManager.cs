/*
 * Builds a level as a column of crossing roads along z, fills each road with cars driving left and
 * right, and pools roads and cars for reuse. GetLevelInfo turns LevelParameters' random draws into
 * an ordered list of road and background slots. CreateLevel places a road for each road slot,
 * spawns its cars through the pools, and positions the finish line, passing its z to MyCar. Update
 * drives every active car's MyUpdate, ClearLevel moves everything back into the passive lists, and
 * GetNearCars serves MyCar's crash chain.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings for one slot of the level. Background slots leave the car fields at zero.
/// </summary>
public class VerticleRoadInfo
{
    public VerticleType type;

    public int howManyCarOnLine;

    public float minDistanceBetweenCars;

    public float minCarSpeed;

}
public class Level
{
    public int distance;

    public List<VerticleRoadInfo> verticlesRoads;

    public Level()
    {
        verticlesRoads = new List<VerticleRoadInfo>();
    }
}

public class LevelManager : MonoBehaviour
{

    public GameObject verticleRoadPrefab;
    public GameObject carPrefab;
    public Transform finishLine;

    /// <summary>
    /// Active cars are placed and updated every frame. Passive cars are parked off-screen and
    /// waiting for reuse.
    /// </summary>
    public List<Car> activeCars;
    public List<Car> passiveCars;


    public List<Transform> activeRoads;
    public List<Transform> passiveRoads;

    public static LevelManager instance;
    /// <summary>
    /// Horizontal spawn bounds. Car.MyUpdate wraps cars using twice rightSpawnPos as the width.
    /// </summary>
    public static float leftSpawnPos = -10f, rightSpawnPos = 10;

    void Start()
    {
        // MyCar uses instance to call GetNearCars. CreateLevel writes to MyCar.instance, which
        // MyCar sets in Awake, before any Start runs.
        instance = this;
        CreateLevel();
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < activeCars.Count; i++)
        {
            activeCars[i].MyUpdate();
        }
    }

    public Level GetLevelInfo()
    {
        Level _level = new Level();

        _level.distance = LevelParameters.GetLevelDistance();

        int count = 0;

        bool nextIsRoad = true;

        // Alternates road runs and background runs until count reaches the distance. A road run
        // adds 1 to 10 slots, so the list can overshoot. For example, at distance 37 with count
        // 35, a run of 4 gives 39 slots. An empty run of 0 still flips the flag, so two road runs
        // can follow each other.
        while (count < _level.distance)
        {

            if (nextIsRoad)
            {
                int verticalSquence = LevelParameters.GetVerticleRoadSquence();

                for (int i = 0; i < verticalSquence; i++)
                {
                    VerticleRoadInfo _verticleRoadInfo = new VerticleRoadInfo();
                    _verticleRoadInfo.type = VerticleType.road;
                    _verticleRoadInfo.howManyCarOnLine = LevelParameters.GetHowManyCarOnLine();
                    _verticleRoadInfo.minDistanceBetweenCars = LevelParameters.GetMinDistanceBetweenCars();
                    // Adds up to 0.05 of jitter so cars on neighbouring roads differ slightly in
                    // speed.
                    _verticleRoadInfo.minCarSpeed = LevelParameters.GetMinCarSpeed() + Random.Range(0, .05f);
                    _level.verticlesRoads.Add(_verticleRoadInfo);
                    count++;
                }

            }
            else
            {
                int verticalEmptySquence = LevelParameters.GetVerticleEmtySquence();

                if (verticalEmptySquence != 0)
                {
                    for (int i = 0; i < verticalEmptySquence; i++)
                    {
                        VerticleRoadInfo _verticleRoadInfo = new VerticleRoadInfo();
                        _verticleRoadInfo.type = VerticleType.bg;
                        _level.verticlesRoads.Add(_verticleRoadInfo);
                        count++;
                    }

                }
            }

            nextIsRoad = !nextIsRoad;

        }

        return _level;
    }

    public void CreateLevel()
    {
        Level level = GetLevelInfo();

        float _lastPos = 0;

        for (int i = 0; i < level.verticlesRoads.Count; i++)
        {

            if (level.verticlesRoads[i].type == VerticleType.road)
            {
                Transform _road = SpawnRoad();
                // Every slot index, road or background, takes 1.5 units of z starting at 9, so
                // background slots leave gaps. Index 0 sits at 9 and index 3 at 13.5.
                _road.position = new Vector3(0, 0, 9 + i * 1.5f);
                _lastPos = _road.position.z;

                VerticleRoadInfo _verticleRoadInfo = level.verticlesRoads[i];

                int howManyLeft = 0, howManyRight = 0;

                // One side gets the slot's full car count. The other side gets a single car 40% of
                // the time.
                int r = Random.Range(0, 2);

                if (r == 0)
                {
                    howManyLeft = _verticleRoadInfo.howManyCarOnLine;

                    r = Random.Range(0, 100);

                    if (r < 40)
                        howManyRight = 1;

                }
                else
                {

                    howManyRight = _verticleRoadInfo.howManyCarOnLine;

                    r = Random.Range(0, 100);

                    if (r < 40)
                        howManyLeft = 1;
                }

                // Random shift that slides the whole row of cars. With a bound of 10, spacing 7
                // and two cars, the range is 0 to 6, so a shift of 3 puts the cars at x = -7 and x
                // = 0.
                float _extraSpace = Random.Range(0, rightSpawnPos * 2 - _verticleRoadInfo.minDistanceBetweenCars * howManyLeft);

                for (int j = 0; j < howManyLeft; j++)
                {
                    Car _car = SpawnCar();
                    // Cars starting on the left use direction 1 in the lane 0.375 below the road's
                    // z. Cars on the right use direction -1 in the lane 0.375 above it.
                    _car.StartEngine(new Vector3(leftSpawnPos + j * 
                        _verticleRoadInfo.minDistanceBetweenCars + _extraSpace, 0,  _road.position.z - .375f), _verticleRoadInfo.minCarSpeed, 1);

                }


                 _extraSpace = Random.Range(0, rightSpawnPos * 2 - _verticleRoadInfo.minDistanceBetweenCars * howManyRight);


                for (int j = 0; j < howManyRight; j++)
                {
                    Car _car = SpawnCar();
                    _car.StartEngine(new Vector3( rightSpawnPos - j *
                        _verticleRoadInfo.minDistanceBetweenCars - _extraSpace, 0, _road.position.z + .375f), _verticleRoadInfo.minCarSpeed, -1);

                }
            }

        }

        // The finish line sits 2 units past the last road. MyCar reads that z to detect completion
        // and to show progress.
        finishLine.position = new Vector3(0, 0.1f, _lastPos + 2);
        MyCar.instance.finishLine = finishLine.position.z;

    }

    /// <summary>
    /// Reuses the last passive car, removing from the list end, or instantiates a new one. Either
    /// way the car joins activeCars so Update drives it.
    /// </summary>
    Car SpawnCar()
    {

        if (passiveCars.Count > 0)
        {
            Car _selectedCar = passiveCars[passiveCars.Count - 1];
            passiveCars.RemoveAt(passiveCars.Count - 1);
            activeCars.Add(_selectedCar);
            return _selectedCar;
        }

        GameObject _createCar = Instantiate(carPrefab);
        Car _Car = _createCar.GetComponent<Car>();
        activeCars.Add(_Car);
        return _Car;


    }



    /// <summary>
    /// Same pooling as SpawnCar, applied to road transforms.
    /// </summary>
    Transform SpawnRoad()
    {

        if (passiveRoads.Count > 0)
        {
            Transform _selectedRoad = passiveRoads[passiveRoads.Count - 1];
            passiveRoads.RemoveAt(passiveRoads.Count - 1);
            activeRoads.Add(_selectedRoad);
            return _selectedRoad;
        }

        GameObject _createVertRoad = Instantiate(verticleRoadPrefab);
        activeRoads.Add(_createVertRoad.transform);
        return _createVertRoad.transform;


    }


    /// <summary>
    /// The index never advances because RemoveAt(i) shifts the next element into slot i. Roads are
    /// parked at -200 and cars at -100.
    /// </summary>
    public void ClearLevel()
    {
        for (int i = 0; i < activeRoads.Count;)
        {
            activeRoads[i].position = Vector3.one * -200;
            passiveRoads.Add(activeRoads[i]);
            activeRoads.RemoveAt(i);
        }

        for (int i = 0; i < activeCars.Count;)
        {
            activeCars[i].running = false;
            activeCars[i].transform.position = Vector3.one * -100;
            passiveCars.Add(activeCars[i]);
            activeCars.RemoveAt(i);
        }


    }

    /// <summary>
    /// Collects active cars strictly closer than 5 units, including a car already hit. Callers
    /// filter with running.
    /// </summary>
    public List<Car> GetNearCars(Vector3 crashPos)
    {
        List<Car> nearCars = new List<Car>();

        for (int i = 0; i < activeCars.Count; i++)
        {
            float distance = Vector3.Distance(crashPos, activeCars[i].transform.position);
            if (distance < 5)
                nearCars.Add(activeCars[i]);
        }
        return nearCars;
    }

}
