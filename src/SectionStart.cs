/*
 * Marks the start of a section in a scene and carries a debug section name; its gizmo hook draws
 * nothing.
 */
using UnityEngine;

public class SectionStart : MonoBehaviour
{
#pragma warning disable 0414
    public string debugSectionName = "SectionName";
#pragma warning restore 0414

    private void OnDrawGizmos()
    {

    }
}
