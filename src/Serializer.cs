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
	/// Returns the player data saved under fileName, or null when there is no such file.
	/// </summary>
	public static CarwashPlayerInfoSpec LoadPlayerData(string fileName)
	{
		string path = GetPath(fileName);
		if (!File.Exists(path))
		{
			return null;
		}
		return JsonUtility.FromJson<CarwashPlayerInfoSpec>(File.ReadAllText(path));
	}

	public static void SavePlayerData(string fileName, CarwashPlayerInfoSpec spec)
	{
		File.WriteAllText(GetPath(fileName), JsonUtility.ToJson(spec, true));
	}

	public static string SerializePlayerQuestionsData(List<ReputationForDepartment> reputations)
	{
		ReputationsHolder holder = new ReputationsHolder();
		holder.Reputations = reputations;
		return JsonUtility.ToJson(holder);
	}

	public static List<ReputationForDepartment> DeserializePlayerQuestionsData(string text)
	{
		return JsonUtility.FromJson<ReputationsHolder>(text).Reputations;
	}

	private static string GetPath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}
}
