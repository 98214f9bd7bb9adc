/*
 * Persists the static savedGames list of Character to one file under the persistent data path with
 * BinaryFormatter. Save overwrites the file; Load replaces the list only if the file exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class SaveLoad {

	//Размещение сейва
	private const string FileName = "/savedGamesZalbeRex.gd";

	//Список игроков
	public static List<Character> savedGames = new List<Character>();

	//Функция сохранения игры
	public static void Save () {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + FileName);
		bf.Serialize(file, SaveLoad.savedGames);
		file.Close();
	}

	//Функция загрузки игры
	public static void Load () {
		if (File.Exists(Application.persistentDataPath + FileName)) {
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(Application.persistentDataPath + FileName, FileMode.Open);
			// finally closes the stream even when deserialization throws; the exception still
			// propagates and savedGames stays unchanged.
			try {
				SaveLoad.savedGames = (List<Character>)bf.Deserialize(file);
			} finally {
				file.Close();
			}
		}
	}


}
