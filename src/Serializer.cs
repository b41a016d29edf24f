using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the player's save file in Application.persistentDataPath and turns the
/// per-department question info into the text the backend keeps.
/// </summary>
public static class Serializer
{
	/// <summary>
	/// JsonUtility cannot serialize a bare list, so the questions info travels inside this holder.
	/// </summary>
	[Serializable]
	private class ReputationsHolder
	{
		public List<ReputationForDepartment> Reputations;
	}

	/// <summary>
	/// Returns the player data saved under fileName, or null when there is no such file or it
	/// cannot be read.
	/// </summary>
	public static CarwashPlayerInfoSpec LoadPlayerData(string fileName)
	{
		string path = GetPath(fileName);
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			string json = File.ReadAllText(path);
			if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(json.Trim()))
			{
				return null;
			}
			return JsonUtility.FromJson<CarwashPlayerInfoSpec>(json);
		}
		catch (Exception e)
		{
			Debug.LogWarning("Could not load player data from " + path + " : " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Writes the data to a temporary file first and then moves it over the old save, so an
	/// interrupted write never leaves a half-written save behind.
	/// </summary>
	public static void SavePlayerData(string fileName, CarwashPlayerInfoSpec spec)
	{
		string path = GetPath(fileName);
		string tempPath = path + ".tmp";
		try
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(tempPath, JsonUtility.ToJson(spec, true));
			if (File.Exists(path))
			{
				File.Replace(tempPath, path, null);
			}
			else
			{
				File.Move(tempPath, path);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Could not save player data to " + path + " : " + e.Message);
		}
	}

	public static string SerializePlayerQuestionsData(List<ReputationForDepartment> reputations)
	{
		ReputationsHolder holder = new ReputationsHolder();
		holder.Reputations = reputations ?? new List<ReputationForDepartment>();
		return JsonUtility.ToJson(holder);
	}

	/// <summary>
	/// Empty or unreadable text gives an empty list.
	/// </summary>
	public static List<ReputationForDepartment> DeserializePlayerQuestionsData(string text)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim()))
		{
			return new List<ReputationForDepartment>();
		}
		try
		{
			ReputationsHolder holder = JsonUtility.FromJson<ReputationsHolder>(text);
			if (holder == null || holder.Reputations == null)
			{
				return new List<ReputationForDepartment>();
			}
			return holder.Reputations;
		}
		catch (Exception e)
		{
			Debug.LogWarning("Could not read questions data : " + e.Message);
			return new List<ReputationForDepartment>();
		}
	}

	private static string GetPath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}
}
