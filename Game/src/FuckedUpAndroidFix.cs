using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Impossible.Engine;
using Impossible.Engine.Json;

public static class FuckedUpAndroidFix {
	/// <summary>
	/// Bundled files sit inside the app package, so they are read through WWW with a jar: URL under
	/// the package's assets folder.
	/// </summary>
	public static string packagePath = "jar:file://" + Application.dataPath + "!/assets/";
	
	private static WWW CreateLoader(string path) {
		return new WWW(packagePath + path);
	}

	public static IEnumerator UncompressDataFiles() {
		Debug.Log("### uncompressing files");
		WWW loader = CreateLoader("manifest.json");
		yield return loader;

		Directory.CreateDirectory(Paths.AppContentPersistencePath);
		// The manifest must be a JSON array of file names relative to that assets folder.
		var json = JsonMapper.ToObject<List<string>>(loader.text);
		
		foreach (var fileName in json) {
			Debug.Log("### updating file: " + fileName);
			loader = CreateLoader(fileName);
			yield return loader;
			
			// Every listed file is downloaded, but only files that were read and do not exist yet
			// are written. An existing copy is never overwritten.
			if (loader.error == null && VirtualFile.Resolve(fileName) == null) {
				Debug.Log("### copying file: " + fileName);
				FileStream file = VirtualFile.Create(fileName);
				var fileData = loader.bytes;
				file.Write(fileData, 0, fileData.Length);
				file.Close();
			}
		}
		Debug.Log("### finished uncompressing files");
	}
}
