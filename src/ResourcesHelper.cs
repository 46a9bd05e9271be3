using UnityEngine;
using System.IO;

/// <summary>
/// Resources helper.
/// </summary>
public static class ResourcesHelper {
	
	/// <summary>
	/// Finds the resource of the specified file.
	/// </summary>
	/// <returns>The resource.</returns>
	/// <param name="file">File.</param>
	/// <typeparam name="T">Resource type.</typeparam>
	public static T FindResource <T> (string file) where T : Object {
		string resource_file = FindPathRecource(file);
		T resource = null;
		// An empty path means no file matched. In that case a warning is logged and null is
		// returned.
		if (resource_file != string.Empty) {
			// The as-cast yields null on a type mismatch as well, and that is logged as a load
			// error.
			resource = Resources.Load(resource_file) as T;
			if (resource == null) {
				Debug.LogError("Error loading '" + file + "'");
			} else {
				Debug.Log("'" + file + "' loaded");
			}
		} else {
			Debug.LogWarning("'" + file + "' not found!");
		}
		return resource;
	}	
	
	/// <summary>
	/// Finds the path resource.
	/// </summary>
	/// <returns>The path resource.</returns>
	/// <param name="file">File.</param>
	public static string FindPathRecource(string file) {
		string filename = Path.GetFileName(file);
		// Searches Application.dataPath and its subfolders. The prefix pattern can also match
		// longer names and .meta files, and files[0] is whichever comes first.
		string[] files = Directory.GetFiles(Application.dataPath, filename + "*", SearchOption.AllDirectories);
		string resource_file = string.Empty;
		if (files.Length > 0) {
			resource_file = files[0];
			resource_file = resource_file.Replace("\\", "/");
			int path_len = resource_file.LastIndexOf("Resources");
			if (path_len > 0) {
				// Example: ".../Resources/Foo.prefab" becomes "Foo.prefab", and the extension is
				// stripped below, giving "Foo".
				resource_file = resource_file.Substring(path_len + "Resources".Length + 1, resource_file.Length - (path_len + "Resources".Length + 1));
			}
			path_len = resource_file.LastIndexOf(".");
			if (path_len > 0)
				resource_file = resource_file.Substring(0, path_len);
		}
		return resource_file;
	}
}
