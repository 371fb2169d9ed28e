using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Number conversion for values read from book records, the documents folder and its files, zip
/// extraction and the JSON reader for books and config.
/// </summary>
public static class BBSystemHelper
	{
	/// <summary>
	/// A boxed int, long or double, or a numeric string; null gives 0. Fractions are cut off.
	/// </summary>
	public static int intFromHashObject(object value)
		{
		return (int)Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

	public static string documentsDirectory()
		{
		return UnityEngine.Application.persistentDataPath;
		}

	public static void saveStringToFile(string text, string file)
		{
		File.WriteAllText(file, text);
		}

	public static string stringWithContentsOfFile(string file)
		{
		if (!File.Exists(file))
			return null;
		return File.ReadAllText(file);
		}

	public static void writeDataToFile(string file, byte[] data, bool append)
		{
		using (FileStream stream = new FileStream(file, append ? FileMode.Append : FileMode.Create))
			stream.Write(data, 0, data.Length);
		}

	public static string lastPathComponent(string path)
		{
		return Path.GetFileName(path);
		}

	/// <summary>
	/// Extracts every file of the (password protected) zip into the folder and returns the paths
	/// written, in the zip's order; a damaged zip gives those written before the damage.
	/// </summary>
	public static List<string> extractZipFile(string zipFile, string password, string folder)
		{
		List<string> written = new List<string>();
		try
			{
			using (ZipFile zip = new ZipFile(zipFile))
				{
				zip.Password = password;
				foreach (ZipEntry entry in zip)
					{
					if (!entry.IsFile)
						continue;
					string path = Path.Combine(folder, entry.Name);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					using (Stream input = zip.GetInputStream(entry))
					using (FileStream output = File.Create(path))
						input.CopyTo(output);
					written.Add(path);
					}
				}
			}
		catch (ZipException)
			{
			}
		return written;
		}

	/// <summary>
	/// Reads JSON into Hashtable objects, ArrayList arrays, strings, ints (doubles where the number
	/// has a fraction or does not fit), bools and null.
	/// </summary>
	public static object objectFromJSON(string json)
		{
		using (JsonDocument document = JsonDocument.Parse(json))
			return objectFromElement(document.RootElement);
		}

	static object objectFromElement(JsonElement element)
		{
		switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				Hashtable record = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					record[property.Name] = objectFromElement(property.Value);
				return record;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(objectFromElement(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				if (element.TryGetInt32(out int number))
					return number;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
