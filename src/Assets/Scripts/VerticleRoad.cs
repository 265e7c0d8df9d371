using UnityEngine;

public enum VerticleType
{
    road,
    bg
}
public class VerticleRoad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
