/*
 * Owns the scene's water materials. Each distinct speed, tiling and group gets one copy of the
 * group's reference material, shared by every water that asks for the same values. Update advances
 * one shared clock and scrolls each copy's texture offset by that clock times its speed and
 * refSpeed, so water with equal speed moves in step. Awake or Reset must run before
 * GetMaterialForSpeed, which reads the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Assertions;

public class WatersAnimReference : MonoBehaviour
{
    [System.Serializable]
    private class WaterMaterialGroup
    {
        public string id;
        public Material refMaterial;
    }

    [System.Serializable]
    private class WaterMaterial
    {
        public Material material;
        public float speed;
        public Vector2 uvTiling;
        public string group;

        public WaterMaterial(Material refMaterial, float speed, Vector2 uvTiling, string group)
        {
            material = new Material(refMaterial);
            material.mainTextureScale = uvTiling;
            this.speed = speed;
            this.uvTiling = uvTiling;
            this.group = group;
        }
    }

    [SerializeField]
    private List<WaterMaterialGroup> refMaterials;
    private List<WaterMaterial> watersMaterials;
    private Vector2 waterOffset = Vector2.zero;
    [SerializeField]
    private float refSpeed = -1;

    void Awake()
    {
        watersMaterials = new List<WaterMaterial>();
    }

    /// <summary>
    /// Drops the list of copies, so materials handed out earlier stop scrolling.
    /// </summary>
    public void Reset()
    {
        watersMaterials = new List<WaterMaterial>();
    }

    void Update()
    {
        waterOffset.y += Time.deltaTime;
        for (int i = 0; i < watersMaterials.Count; ++i)
        {
            var wm = watersMaterials[i];
            // Only the y offset moves, since waterOffset.x stays 0. After 2 seconds with speed 1.5
            // and refSpeed -1, the offset is (0, -3).
            wm.material.mainTextureOffset = waterOffset * wm.speed * refSpeed;
        }
    }

    private WaterMaterial CreateNewMaterialForSpeed(float speed, Vector2 uvTiling, string group)
    {
        var thisGroup = refMaterials.Find((wm) => wm.id == group);
        if (thisGroup == null)
        {
            Debug.LogError("No water material defined for group " + group);
            // An unknown group falls back to the first reference material after logging; with an
            // empty list, this index access throws.
            thisGroup = refMaterials[0];
        }
        var mat = new WaterMaterial(thisGroup.refMaterial, speed, uvTiling, group);
        watersMaterials.Add(mat);
        return mat;
    }

    public Material GetMaterialForSpeed(float speed, Vector2 uvTiling, string group)
    {
        // Matching uses exact float equality, so speeds or tilings that differ slightly get
        // separate materials.
        var mat = watersMaterials.Find((ms) => ms.speed == speed && ms.uvTiling == uvTiling && ms.group == group);
        if (mat == null)
        {
            mat = CreateNewMaterialForSpeed(speed, uvTiling, group);
        }

        return mat.material;
    }
}
