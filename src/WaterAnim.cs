/*
 * Gives a water mesh a scrolling material shared with other water of the same speed, tiling and
 * group. The material comes from the nearest WatersAnimReference above the mesh. With autoUvScale,
 * the tiling follows the object's world x and z scale.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Common;

public class WaterAnim : MonoBehaviour, PooledObjectListener
{
    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private bool autoUvScale = true;
    [SerializeField]
    private Vector2 uvScale = Vector2.one;
    [SerializeField]
    private string group = "default";

    /// <summary>
    /// The speed only picks a material if it is set before Start runs, or before OnReset for pooled
    /// objects.
    /// </summary>
    public void Setup(float speed)
    {
        this.speed = speed;
    }

    private void Start()
    {
        if (autoUvScale)
        {
            uvScale.x = transform.lossyScale.x;
            uvScale.y = transform.lossyScale.z;
        }

        var waterRef = GetComponentInParent<WatersAnimReference>();
        if (waterRef != null)
        {
            GetComponent<MeshRenderer>().sharedMaterial = waterRef.GetMaterialForSpeed(speed, uvScale, group);
        }
    }

    public void OnRelease()
    {
    }

    public void OnReset()
    {
        // A reset from the pool repeats the material lookup with the current scale and speed.
        Start();
    }
}
