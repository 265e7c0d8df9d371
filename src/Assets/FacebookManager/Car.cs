/*
 * Moves one traffic car sideways across the road, wrapping it between the spawn bounds, and knocks
 * it away with physics when it is hit. LevelManager calls StartEngine to pick a skin, facing and
 * signed speed, then calls MyUpdate every frame. MyCar runs GiveCrashForce as a coroutine on a
 * turbo crash; it hands the body to physics and later parks the car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Car : MonoBehaviour
{
    public Vector3 rightForward, leftForward;
    public bool running=false;

    float speed;

    Transform _transform;
    public Rigidbody _rigid;

    public List<GameObject> skins;

    private void Awake()
    {
        _transform = transform;
        _rigid = GetComponent<Rigidbody>();
    }
    void Start()
    {

    }

    /// <summary>
    /// Skin index is UserLevel modulo the skin count, moved one step on a coin flip with
    /// wraparound. For example, level 5 with 3 skins gives 2, and a flip of 1 moves it to 3, which
    /// wraps to 0.
    /// </summary>
    public void StartEngine(Vector3 pos, float _speed, int direction)
    {

        int _selectedSkin = LevelParameters.UserLevel % skins.Count;
        int r = Random.Range(0, 2);
        if (r == 1)
        {
            _selectedSkin++;
            if (_selectedSkin >= skins.Count)
                _selectedSkin = 0;
        }

        for (int i = 0; i < skins.Count; i++)
        {
            if (i == _selectedSkin)
                skins[i].SetActive(true);
            else
                skins[i].SetActive(false);
        }

        if (direction > 0)
        {
            _transform.eulerAngles = rightForward;
            speed = Mathf.Abs(_speed);
        }
        else
        {
            _transform.eulerAngles = leftForward;
            speed = Mathf.Abs(_speed) * -1;
        }

        _transform.position = pos;

        // Kinematic keeps physics from moving the car, so only MyUpdate positions it until a
        // crash.
        _rigid.isKinematic = true;

        running = true;

    }
    //yukarıdan cagrılır
    public void MyUpdate()
    {
        if (!running|| MyCar.gameState==GameState.onGameOver)
            return;

        // Speed carries the direction sign, so this single line moves the car both ways.
        _transform.position += new Vector3(speed * Time.deltaTime, 0, 0);


        if (speed > 0)
        {
            // Wraps around by the full width. With the defaults, x = 10.1 becomes -9.9.
            if (_transform.position.x > LevelManager.rightSpawnPos)
            {
                _transform.position -= new Vector3(LevelManager.rightSpawnPos * 2, 0, 0);
            }
        }
        else if (speed <= 0)
        {
            if (_transform.position.x < LevelManager.leftSpawnPos)
            {
                _transform.position += new Vector3(LevelManager.rightSpawnPos * 2, 0, 0);
            }
        }

        

      
    }

    public IEnumerator GiveCrashForce(Vector3 crushPoint, float waitTime)
    {


        yield return new WaitForSeconds(waitTime);
        Vector3 dir = (_transform.position - crushPoint).normalized;
        // The fixed upward component of 5 lifts the car even when the hit is purely horizontal.
        float force =75;
        _rigid.isKinematic = false;
        _rigid.AddForce(new Vector3(dir.x, 5, dir.z) * force);
        _rigid.AddTorque(dir * 100);
        // Once running is false, MyUpdate leaves the car alone and MyCar ignores further triggers
        // from it.
        running = false;
        Invoke("Stop", 2);
    }

    void Stop()
    {
      
        _rigid.isKinematic = true;
        _transform.position = Vector3.one * -25f;
    }


}
