/*
 * Creates empty files under a RalviRio folder in the user's Internet cache, remembers every path
 * it created, and deletes them all on request.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class TempFileCache {

	string path;
	List<string> files;

	public TempFileCache() {
		path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), "RalviRio");
		Directory.CreateDirectory(path);
		files = new List<string>();
	}

	public string CreateFile(string filename) {
		if (filename == null) {
			throw new ArgumentNullException("filename");
		}
		string fullPath = Path.Combine(this.path, filename);
		// On a name clash a counter is added until a free name is found: if the name and "name
		// (1)" both exist, the file becomes "name (2)" followed by the SafeGetExtension suffix.
		if (File.Exists(fullPath)) {
			string prefix = Path.GetFileNameWithoutExtension(filename);
			string suffix = PathHelpers.SafeGetExtension(filename);
			int i = 0;
			do {
				i++;
				fullPath = Path.Combine(this.path, prefix + " (" + i.ToString() + ")" + suffix);
			} while (File.Exists(fullPath));
		}
		this.files.Add(fullPath);
		File.WriteAllBytes(fullPath, new byte[0]);
		return fullPath;
	}

	public void DeleteAll() {
		for (int i = this.files.Count - 1; i >= 0; i--) {
			string fullPath = this.files[i];
			if (File.Exists(fullPath)) {
				try {
					File.SetAttributes(fullPath, FileAttributes.Normal);
					File.Delete(fullPath);
				} catch {
				}
			}
			this.files.RemoveAt(i);
		}
	}

}
