using System.IO;
using System.Text.Json;

/// <summary>
/// Keeps an object in a JSON file at the given path.
/// </summary>
public static class Storage
{
	private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

	public static void Save(string path, object data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.WriteAllText(path, JsonSerializer.Serialize(data, data.GetType(), s_options));
	}

	public static T Load<T>(string path)
	{
		return JsonSerializer.Deserialize<T>(File.ReadAllText(path), s_options);
	}

	public static bool IsFileExists(string path)
	{
		return File.Exists(path);
	}
}
