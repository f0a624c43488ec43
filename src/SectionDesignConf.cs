using UnityEngine;


#if UNITY_EDITOR
using UnityEditor;
#endif // UNITY_EDITOR

[CreateAssetMenu(fileName = "KayakConf", menuName = "Kayak/New Section Design Config")]
public class SectionDesignConf : ScriptableObject
{


	public LevelSection editingSection;
}
