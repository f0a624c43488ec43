/*
 * Edit-mode holder for section design references and a refresh flag, able to destroy every object
 * under its transform.
 */
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class SectionDesign : MonoBehaviour
{
	public SectionDesignConf conf;
	public MetaGameController gameController;
	public LevelSection startSection;

	public bool needRefresh;

	void OnEnable()
	{
	}

	// Clean all generated objects
	public void Clean()
	{
		// Children are collected first so destroying them never alters the transform during its
		// own enumeration.
		var children = new List<GameObject>();
		foreach(Transform child in transform)
			children.Add( child.gameObject );
		foreach(var child in children)
			DestroyImmediate(child);
	}
}
