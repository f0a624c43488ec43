// Stand-in for Unity's physics (not the engine): Rigidbody integration without gravity, colliders, contacts from the host, Raycast finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Force and Impulse exist here; Unity's ForceMode also has Acceleration and
    /// VelocityChange.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float drag, angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        public bool isKinematic;
        Vector3 force, torque;

        // The automatic centre: the stand-in's colliders have no shape, so it lies at the body's origin.
        public void ResetCenterOfMass() { centerOfMass = Vector3.zero; }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            Apply(f, mode, ref force, ref velocity);
        }
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * f, mode); }
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            Apply(t, mode, ref torque, ref angularVelocity);
        }
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * t, mode); }

        // Force/Acceleration accumulate as an acceleration for the step; Impulse/VelocityChange change the velocity at once; a kinematic body takes neither.
        void Apply(Vector3 v, ForceMode mode, ref Vector3 acc, ref Vector3 vel)
        {
            if (isKinematic) return;
            // This stub has no mass, so a force is added straight to the step's acceleration and
            // an impulse straight to the velocity; Unity divides both by the body's mass in these
            // modes.
            if (mode == ForceMode.Impulse) vel += v; else acc += v;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = torque = Vector3.zero; return; }
            velocity = Freeze((velocity + force * dt) * (1f / (1f + drag * dt)), 2);
            angularVelocity = Freeze((angularVelocity + torque * dt) * (1f / (1f + angularDrag * dt)), 16);
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }

        Vector3 Freeze(Vector3 v, int xFlag)
        {
            int c = (int)constraints;
            if ((c & xFlag) != 0) v.x = 0;
            if ((c & xFlag * 2) != 0) v.y = 0;
            if ((c & xFlag * 4) != 0) v.z = 0;
            return v;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
    }

    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        internal Collision(Collider collider, Vector3 point)
        {
            this.collider = collider;
            contacts = new[] { new ContactPoint { point = point } };
        }
        public Collider collider { get; private set; }
        public ContactPoint[] contacts { get; private set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };

        public static int NameToLayer(string layerName)
        {
            // An unknown name gets a new layer number here, whereas Unity returns -1 for a layer
            // that is not defined. For example, the first unknown name finds 5 entries and gets 8
            // + 5 - 5 = 8, and the next gets 9.
            if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = 8 + layers.Count - 5;
            return layer;
        }
    }
}
