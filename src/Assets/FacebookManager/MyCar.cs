/*
 * Drives the player's car forward along z. Holding the pointer slows it down, releasing charges a
 * turbo, a crash ends the run, and passing the finish line completes the level. Speed ramps
 * between 0 and maxSpeed through the SpeedUp and SpeedDown coroutines. While released, pressedTime
 * fills over timeForturbo seconds, and a full bar switches on turbo, which lets the car smash
 * crossing cars and pull in nearby ones through LevelManager.GetNearCars. gameState is static, and
 * Car reads it to freeze traffic on game over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MyCar : MonoBehaviour
{
    /// <summary>
    /// Static so that Car.MyUpdate can check it without holding a reference.
    /// </summary>
    public static GameState gameState;

    bool isPressed;
    float pressedTime;
    float pressedFillAmount;
    bool isTurboOn;
    bool waiting;
    /// <summary>
    /// Seconds of release needed to fill the bar. Holding drains it twice as fast, so a full bar
    /// empties in 1 second.
    /// </summary>
    float timeForturbo = 2f;

    float maxSpeed = 9;

    float levelDuration;

    float roundDuration;

    public GameObject normalParticle;
    public GameObject turboParticle;

    public float currentSpeed;

    public float finishLine;

    /// <summary>
    /// Speed multiplier, dropped to 0.4 after a turbo crash until DelayAndGoOn restores it to 1.
    /// </summary>
    float slow = 1;

    public ParticleSystem crashParticle;

    int lastScore;


    public static MyCar instance;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize();
        gameState = GameState.onMenu;
        MakeTurboOff();
    }

    public void StartEngine()
    {
        waiting = false;
        // Started by name so that Update's StopCoroutine("SpeedUp") can cancel it.
        StartCoroutine("SpeedUp");
        lastScore = 0;
    }

    private void Update()
    {

        if (gameState != GameState.onGame)
            return;

        levelDuration += Time.deltaTime;

        Debug.Log(currentSpeed + (!isPressed ? pressedFillAmount * 2 : 0));

        // Forward speed is slow × (currentSpeed + fill × 2.5 while released). At speed 9 with half
        // a bar, that is 10.25 units per second.
        transform.position += new Vector3(0, 0, slow * Time.deltaTime * (currentSpeed+ (!isPressed ? pressedFillAmount * 2.5f : 0)));


        UiManager.instance.UpdateLevelUI(transform.position.z / finishLine);

        // Passing half a unit beyond the finish reports completion and adds this level's time to
        // roundDuration.
        if (transform.position.z > finishLine + .5f)
        {
            UiManager.instance.LevelCompleted();
            MyGa.instance.LevelDuration(levelDuration);
            roundDuration += levelDuration;
           
        }

        if (Input.GetMouseButtonDown(0))
        {
            isPressed = true;

            // Both ramps are stopped first so that only one coroutine changes currentSpeed at a
            // time.
            StopCoroutine("SpeedUp");
            StopCoroutine("SpeedDown");
            StartCoroutine("SpeedDown");
        }
        else if (isPressed && Input.GetMouseButtonUp(0))
        {
            isPressed = false;

            StopCoroutine("SpeedUp");
            StopCoroutine("SpeedDown");
            StartCoroutine("SpeedUp");
        }

        else if (isPressed && !waiting)
        {
            // After a crash, waiting freezes the bar in both branches until DelayAndGoOn clears
            // it.
            pressedTime = Mathf.Clamp(pressedTime - Time.deltaTime * timeForturbo, 0, timeForturbo);

            pressedFillAmount = Mathf.Clamp(pressedTime / timeForturbo, 0, 1);
        }
        else if (!waiting)
        {
            pressedTime = Mathf.Clamp(pressedTime + Time.deltaTime, 0, timeForturbo);

            pressedFillAmount = Mathf.Clamp(pressedTime / timeForturbo, 0, 1);

            // isTurboOn is cleared only by MakeTurboOff, so draining the bar later does not end
            // turbo.
            if (pressedFillAmount >= 1 && !isTurboOn)
            {
                MakeTurboOn();
            }
        }
        UiManager.instance.UpdateTurboBar(pressedFillAmount);


        // One point for each new whole unit of z. Moving from z 3.7 to 4.1 adds 1. lastScore
        // restarts at 0 in StartEngine.
        int scorePosZ = (int)transform.position.z;

        if (scorePosZ>lastScore)
        {
            lastScore = scorePosZ;
            UiManager.instance.AddScore(1);
        }

    }


    IEnumerator SpeedUp()
    {
        while(currentSpeed < maxSpeed)
        {
            // The ramp rate is maxSpeed × 6 per second, so going from 0 to 9 takes about a sixth
            // of a second. The final clamp removes any overshoot.
            currentSpeed += Time.deltaTime*maxSpeed*6;
            yield return new WaitForEndOfFrame();
        }

        currentSpeed = maxSpeed;
    }

    IEnumerator SpeedDown()
    {
        while (currentSpeed >0)
        {
            currentSpeed -= Time.deltaTime*maxSpeed*6;
            yield return new WaitForEndOfFrame();
        }

        currentSpeed = 0;
    }

    /// <summary>
    /// Clears per-level state and returns to the origin in the menu state. roundDuration and
    /// lastScore are left as they are.
    /// </summary>
    public void Reset()
    {
        waiting = false;
        pressedTime = 0;
        pressedFillAmount = 0;
        currentSpeed = 0;
        levelDuration = 0;
        isPressed = false;
        transform.position = Vector3.zero;
        gameState = GameState.onMenu;
        MakeTurboOff();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "CarVert")
        {
            Car _Car = other.GetComponent<Car>();
            // Cars that were already hit or parked have running set to false and are ignored.
            if (!_Car.running)
                return;

            if (isTurboOn)
            {

                // Cleared before GetNearCars so the hit car, which is within range, is not flung a
                // second time.
                _Car.running = false;

                UiManager.instance.PlayCrashBonusScoreAnim(_Car.transform.position);

                StartCoroutine(_Car.GiveCrashForce(transform.position, 0));
                List<Car> nearCars = LevelManager.instance.GetNearCars(transform.position);

                for (int i = 0; i < nearCars.Count; i++)
                {
                    if (nearCars[i].running)
                    {
                        // Neighbours within 5 units are flung half a second after the directly hit
                        // car.
                        StartCoroutine(nearCars[i].GiveCrashForce(transform.position, 0.5f));
                        UiManager.instance.PlayCrashBonusScoreAnim(nearCars[i].transform.position);


                    }

                }


                // Freezes and empties the bar and slows the car. At 1.5 seconds, DelayAndGoOn and
                // MakeTurboOff restore normal play.
                waiting = true;
                pressedTime = 0;
                pressedFillAmount = 0;

                UiManager.instance.UpdateTurboBar(pressedFillAmount);
                slow = 0.4f;

                Invoke("PlayTransparentAnim", 0.25f);
                Invoke("DelayAndGoOn", 1.5f);
                Invoke("MakeTurboOff", 1.5f);
                crashParticle.transform.position = transform.position;
                // Stop followed by Play restarts the effect even if it is still playing.
                crashParticle.Stop();
                crashParticle.Play();




            }
            else
            {
                UiManager.instance.GameOver();

                // roundDuration sums the completed levels' times. It is reported on game over only
                // when nonzero, then cleared.
                if (roundDuration > 0)
                {
                    MyGa.instance.RoundDuration(roundDuration);

                }

                roundDuration = 0;
           
            }

        }


    }

    void PlayTransparentAnim()
    {
        GetComponent<Animation>().Play();
    }

    void MakeTurboOn()
    {
        isTurboOn = true;
        turboParticle.SetActive(true);
        normalParticle.SetActive(false);
        Camera.main.transform.DOShakePosition(1, 0.3f, 4, 90, false, true);
    }

    void MakeTurboOff()
    {
        isTurboOn = false;
        turboParticle.SetActive(false);
        normalParticle.SetActive(true);
    }

    void DelayAndGoOn()
    {
        waiting = false;
        slow = 1;
    }
}
