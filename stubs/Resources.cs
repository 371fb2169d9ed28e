// Stand-in for the engine's Resources: files in the Resources folder beside the program, by path
// without extension. A .wav file gives an AudioClip named after it, any other file a TextAsset.
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0)
				return null;
			if (Path.GetExtension(files[0]) == ".wav")
			{
				byte[] wave = File.ReadAllBytes(files[0]);
				float length = (wave.Length - 44) / (float)System.BitConverter.ToInt32(wave, 28);
				return new AudioClip(Path.GetFileName(path), length);
			}
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(files[0]) };
		}
	}
}
