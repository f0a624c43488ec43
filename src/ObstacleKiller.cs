/*
 * Obstacle handler that kills the linked kayak and, if the obstacle has an ObstacleDisableOnKill,
 * turns off its collider. With no kayak linked it does nothing.
 */
using UnityEngine;

public class ObstacleKiller : IObstacleHandler
{

    public KayakController kayakController;

    public override void OnCollideObstacle(Obstacle obstacle)
    {
        if (kayakController)
        {
            kayakController.Die();

            var obsDisable = obstacle.GetComponent<ObstacleDisableOnKill>();
            if (obsDisable)
            {
                obsDisable.OnKill();
            }
        }
    }
}
