/*
 * Scores air time by rotation. Each frame, Update compares the water state from WaterZoneHandler
 * with the previous frame and calls EnterAir, UpdateAir or ExitAir. While airborne, yaw changes
 * are unwrapped and summed. The widest swing either way, plus freeAddedRotaion, selects the
 * highest ScoreByRotation tier passed, and reaching a new tier fires onRotation with null rewards.
 * On landing, the held tier is scored through Scorer, which fires onScore with the granted
 * rewards, and its rotation is added to CumulatedScoredRotation.
 */
using Common;
using UnityEngine;

public class AirScorer : MonoBehaviour
{
    [SerializeField]
    float scoreBySeconds;

    [System.Serializable]
    public class ScoreByRotation
    {
        public int rotation;

        [Tooltip("Rewards given when reaching this rotation")]
        public string rewardsId;
    }

    [SerializeField]
    ScoreByRotation[] scoresByRotation;

    [SerializeField]
    [Tooltip("Rotation that is automatically added")]
    int freeAddedRotaion;

    [SerializeField]
    public FX scoreFX;

    [SerializeField]
    private FX rotationFX;

    /// <summary>
    /// Sum of tier rotations landed this game. It grows even when Scorer returned no rewards for
    /// the landing.
    /// </summary>
    public int CumulatedScoredRotation { get; private set; }

    private WaterZoneHandler zoneHandler;

    [SerializeField]
    Scorer scorer;

    void Start()
    {
        // Starts grounded, so a kayak already out of water enters the air on the first Update.
        wasInAir = false;

        this.GetRequiredComponentInChildren<WaterZoneHandler>(ref zoneHandler);
        this.GetRequiredComponent<Scorer>(ref scorer);

        CumulatedScoredRotation = 0;
    }

    void Update()
    {
        bool isInAir = !zoneHandler.IsInWater;

        if (isInAir)
        {
            // The first airborne frame only takes a baseline in EnterAir, and rotation is counted
            // from the next frame.
            if (wasInAir == false)
            {
                EnterAir();
            }
            else
            { 
                UpdateAir();
            }
        }
        else
        {
            if(wasInAir)
            {
                ExitAir();
            }
        }

        wasInAir = isInAir;
    }

    [System.Serializable]
    public class AirScoreEvent : UnityEngine.Events.UnityEvent<AirScorer, ScoreByRotation, CoreGameTUList> { }

    public AirScoreEvent onRotation;
    public AirScoreEvent onScore;

    bool wasInAir;
    float minReachedRotation;
    float maxReachedRotation;
    float cumulatedRotation;
    float lastFrameRotation;
    /// <summary>
    /// Tier held during the current flight. It is null on the ground and before the first threshold
    /// is passed.
    /// </summary>
    ScoreByRotation currentScoreForRotation;

    void EnterAir()
    {
        // Baseline for the next frame's delta. Min and max start at zero so the tally covers only
        // this flight.
        lastFrameRotation = GetRotation();

        minReachedRotation = 0;
        maxReachedRotation = 0;
        cumulatedRotation = 0;
    }

    void UpdateAir()
    {
        float rot = GetRotation();

        // Summing unwrapped deltas lets the total go past 360, so two full spins read 720.
        float dt = GetDeltaRotation(lastFrameRotation, rot);
        cumulatedRotation += dt;

        if (cumulatedRotation < minReachedRotation)
        {
            minReachedRotation = cumulatedRotation;
        }

        if (cumulatedRotation > maxReachedRotation)
        {
            maxReachedRotation = cumulatedRotation;
        }

        // Min and max never shrink during a flight, so the tier can only rise, and a change of
        // tier always means a higher one.
        var score = GetScoreForRotation(GetMaxRotation());
        if (score != null)
        {
            if (currentScoreForRotation == null || score.rotation != currentScoreForRotation.rotation)
            {
                if (scorer.CanScore())
                {
                    onRotation.Invoke(this, score, null);
                    rotationFX.PlayInstance(transform);
                }
            }
        }
        // Stored even when CanScore was false, so a blocked tier is not announced later but is
        // still scored on landing.
        currentScoreForRotation = score;

        lastFrameRotation = rot;
    }

    void ExitAir()
    {
        if (currentScoreForRotation != null)
        {
            var rewards = scorer.Score(currentScoreForRotation.rewardsId);
            if (rewards != null)
            {
                Debug.Log("Final air reward " + currentScoreForRotation + " (maxRotation= " + GetMaxRotation() + ")");
                onScore.Invoke(this, currentScoreForRotation, rewards);
                scoreFX.PlayInstance(transform);
            }

            // Added outside the rewards check, so a landing counts here even when Score returned
            // null.
            CumulatedScoredRotation += currentScoreForRotation.rotation;
        }

        currentScoreForRotation = null;
    }

    /// <summary>
    /// Wraps the yaw difference into -180..180, taking the shorter way round: 350 to 10 gives -340,
    /// then +20, and 10 to 350 gives 340, then -20.
    /// </summary>
    float GetDeltaRotation(float before, float after)
    {
        float dt = after - before;
        if (dt > 180) dt -= 360;
        if (dt < -180) dt += 360;

        return dt;
    }

    float GetRotation()
    {
        return gameObject.transform.localRotation.eulerAngles.y;
    }

    float GetMaxRotation()
    {
        // Example: min -100, max 40 and freeAddedRotaion 30 give max(100, 40) + 30 = 130, so spins
        // either way count the same.
        return Mathf.Max(Mathf.Abs(minReachedRotation), Mathf.Abs(maxReachedRotation))  + freeAddedRotaion;
    }

    /// <summary>
    /// Picks the highest threshold strictly below the value, whatever the array order. With tiers
    /// 180 and 360, a value of 200 selects 180, while exactly 180 selects nothing.
    /// </summary>
    ScoreByRotation GetScoreForRotation(float rotation)
    {
        ScoreByRotation s = null;
        foreach (var rot  in scoresByRotation)
        {
            if (rot.rotation < rotation)
            {
                if(s == null || s.rotation < rot.rotation)
                {
                    s = rot;
                }
            }
            
        }

        return s;
    }
}
