/*
 * State for one run: alive and god-mode flags, revive count, start time and the run's counters.
 */
using UnityEngine;

public class PlayerGameState : MonoBehaviour
{
    public bool alive = true;
    public bool godMode;
    public int revivedCount;
    public float startRealTime;
    public CoreGameInventory inventory = new CoreGameInventory();
}
