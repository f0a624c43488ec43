/*
 * Edit-mode object that survives one editor Start after Init, then destroys itself on any later
 * non-playing Start.
 */
using UnityEngine;


[ExecuteInEditMode]
public class TestLevelOnStart : MonoBehaviour
{
	public LevelDef levelDef;
	bool keepOnce;

	public void Init(LevelDef level)
	{
		levelDef = level;
		keepOnce = true;
	}

	public void Start()
	{
		if (!Application.isPlaying)
		{
			if (keepOnce)
			{
				keepOnce = false;
			}
			else
			{
				DestroyImmediate(gameObject);	
			}
		}
	}
}
