using UnityEngine;

/// <summary>
/// Extensions for classes inheriting MonoBehaviours or Unity Objects
/// </summary>
public static class MonoBehaviourExtensions
{
	/// <summary>
	/// Finds a dependency of a given Unity Object.
	/// The search begins in the given object and up in the transform parents.
	/// If unsuccessful, the search works down the transform children
	/// If unsuccessful, the object's scene gets searched
	/// </summary>
	/// <typeparam name="T">The dependency type</typeparam>
	/// <param name="monoBehaviour">The object that the dependency is needed for</param>
	/// <returns>The dependency or null if not found</returns>
	public static T FindDependency<T>(this MonoBehaviour monoBehaviour) where T : Component
	{
		// This checks the object itself before its parents, and it only finds components on active
		// objects.
		T dependency = monoBehaviour.GetComponentInParent<T>();
		if (dependency != null) { return dependency; }

		// Passing true also finds components on inactive children, unlike the parent search above.
		dependency = monoBehaviour.GetComponentInChildren<T>(true);
		if (dependency != null) { return dependency; }

		// This finds only active objects, and takes whichever one Unity returns when there are
		// several.
		dependency = Object.FindObjectOfType<T>();
		if (dependency != null) { return dependency; }

		Debug.LogWarning($"Dependency of type {typeof(T)} not found for {monoBehaviour.gameObject.name}");
		return default;
	}
}
