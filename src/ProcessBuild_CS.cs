using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class ProcessBuild_CS : MonoBehaviour
{
    // a buildPostprocessor processes only ONE platform per time
    // Run multiple postprocessors if you need to do different operations for different platforms.

#if UNITY_EDITOR
	[UnityEditor.Callbacks.PostProcessBuild(1)]
	public static void OnPostprocessBuild(BuildTarget target, string path)
	{
	}
#endif
}
