/*
 * Builds a foam particle effect under this object. On Start it instantiates its own copy of the
 * reference particle system and multiplies its start speed by the speed given through Setup. When
 * autoScale is on, it also sizes the emission shape and rate to this object's world scale. Setup
 * has to run before Start for the speed to apply. OnReset reapplies only the shape scale when the
 * object is reused from a pool.
 */
using Common;
using UnityEngine;

public class FoamParticles : MonoBehaviour, PooledObjectListener {
    
    [SerializeField]
    ParticleSystem refParticleSystem = null;

    ParticleSystem particlesystem;

    [SerializeField] float speed = 1.0f;
    [SerializeField] float rateMultiplier = 1.0f;

    [SerializeField] bool autoScale = true;
	
	public void Setup(float speed)
    {
        this.speed = speed;
    }

    // Use this for initialization
    void Start () {
        //varyous pools causing problems but instanciated particle systems are not a real issue
        particlesystem = GameObject.Instantiate(refParticleSystem);
        particlesystem.transform.parent = transform;
        particlesystem.transform.localRotation = Quaternion.identity;
        particlesystem.transform.localScale = Vector3.one;
        particlesystem.transform.localPosition = Vector3.zero;

        //refresh scale
        if(autoScale)
        {
            var shapeModule = particlesystem.shape;
            // Y is zeroed so foam is emitted from a flat X/Z area matching this object's
            // footprint.
            shapeModule.scale = new Vector3(transform.lossyScale.x, 0.0f, transform.lossyScale.z);
        }
        
        var main = particlesystem.main;
        float startSpeedConstant = main.startSpeed.constant;
        main.startSpeed = speed * startSpeedConstant;

        var emission = particlesystem.emission;
        float rateOverTimeConstant = emission.rateOverTime.constant * rateMultiplier;
        if(autoScale)
        {
            // The rate scales with covered area: a 2 by 3 world footprint emits six times the base
            // rate times rateMultiplier.
            rateOverTimeConstant *= Mathf.Abs(transform.lossyScale.x) * Mathf.Abs(transform.lossyScale.z);
        }
        emission.rateOverTime = rateOverTimeConstant;
        
        //auto add OddNegativeScaleAvoider first time
        if(!GetComponent<OddNegativeScaleAvoider>())
        {
            gameObject.AddComponent(typeof(OddNegativeScaleAvoider));
        }
    }

    void OnDrawGizmosSelected()
    {
        var localScale = autoScale ? transform.lossyScale : transform.localScale;
        // Draws a unit cube scaled by the same scale that sizes the emission area when autoScale
        // is on.
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, localScale);
        
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
    }
    
    public void OnRelease()
    {
    }

    public void OnReset()
    {
        if(autoScale && particlesystem != null)
        {
            var shapeModule = particlesystem.shape;
            shapeModule.scale = new Vector3(transform.lossyScale.x, 0.0f, transform.lossyScale.z);
        }
    }
}
