/*
 * Empty component with no behaviour of its own.
 */
using Common;
using UnityEngine;

public class RandomSpawnable : MonoBehaviour {

}
