/*
 * Edit-mode tile preview that empties generatedRoot and respawns the tile definition's content
 * under it through LevelGenerator.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class TileDesign : MonoBehaviour
{
	public TileBase tileBase;
	public TileDef tileDef;

	public GameObject generatedRoot;

	void OnEnable()
	{
	}

	void CleanGenerated()
	{
		var children = new List<GameObject>();
		foreach(Transform child in generatedRoot.transform)
			children.Add( child.gameObject );
		foreach(var child in children)
			DestroyImmediate(child);
	}

	public void Regenerate(System.Random random = null)
	{
		CleanGenerated();
		// Without a supplied generator, a new unseeded one is made, so each regeneration can
		// differ.
		if (random == null)
			random = new System.Random();
		LevelGenerator.SpawnTileContent(tileDef, generatedRoot.transform, random);
	}
}
