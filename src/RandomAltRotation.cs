/*
 * On each enable, sets the local rotation to altRotation with a one in two chance, otherwise
 * leaving the rotation unchanged.
 */
using UnityEngine;

public class RandomAltRotation : MonoBehaviour {

    [SerializeField]
    Vector3 altRotation = Vector3.zero;

    void OnEnable()
    {
        if (Random.Range(0,2) == 0)
        {
            transform.localRotation = Quaternion.Euler(altRotation);
        }
    }
}
