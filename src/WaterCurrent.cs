using UnityEngine;

public class WaterCurrent : MonoBehaviour
{
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
