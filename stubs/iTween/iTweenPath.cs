// Stand-in for the iTween visual path editor's iTweenPath component (global namespace): a named list
// of world-space nodes, registered under its name (without regard to case) while it is enabled, so
// that iTween moves can follow it through GetPath.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	private static readonly Dictionary<string, iTweenPath> mPaths = new Dictionary<string, iTweenPath>();

	static iTweenPath()
	{
		// The engine stand-in's reset for tests destroys objects without messages.
		Player.Resetting += () => mPaths.Clear();
	}

	private void OnEnable()
	{
		if (!string.IsNullOrEmpty(pathName)) {
			mPaths[pathName.ToLowerInvariant()] = this;
		}
	}

	private void OnDisable()
	{
		iTweenPath tRegistered;
		if (!string.IsNullOrEmpty(pathName) && mPaths.TryGetValue(pathName.ToLowerInvariant(), out tRegistered)
		    && ReferenceEquals(tRegistered, this)) {
			mPaths.Remove(pathName.ToLowerInvariant());
		}
	}

	// The nodes of the enabled path with that name, or null (with an error logged) when there is none.
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath tPath;
		if (requestedName != null && mPaths.TryGetValue(requestedName.ToLowerInvariant(), out tPath) && tPath != null) {
			return tPath.nodes.ToArray();
		}
		Debug.LogError("iTweenPath.GetPath: no path named \"" + requestedName + "\".");
		return null;
	}
}
