// The maker's file storage: named files in Application.persistentDataPath, or read from a full path.
using System.IO;
using UnityEngine;

namespace Zenmetor.JSON
{
	public static class StorageManager
	{
		public static void Write(string name, byte[] data)
		{
			string path = Path.Combine(Application.persistentDataPath, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, data);
		}

		public static byte[] Read(string name)
		{
			return ReadFromLocation(Path.Combine(Application.persistentDataPath, name));
		}

		public static byte[] ReadFromLocation(string path)
		{
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
	}
}
