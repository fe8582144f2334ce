/*
 * Holds the persisted game state and controls its binary form through ISerializable. GetObjectData
 * writes each scalar under its field name and writes Characters and Circles one element per key;
 * the matching constructor reads the same keys back. Costs and the name tables are never written,
 * so they always come from the field initializers.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData : ISerializable
{
	public bool SoundIsOn = true;
	public int BestScore;
	public int BestHeight;
	public int TotalSouls;
	public int CurrentCharacter;
	public int NumberOfCharacters = 27;
	public bool LikeIt = false;
	public bool RateIt = false;
	public bool Tutorial = false;
	public bool Notification = false;
	public bool NoAds = false;

	public int GameRun = 0;

	public int DaysInRow = 0;
	/// <summary>
	/// −1 means no day has been recorded yet; C_Storage.GetDayInRow checks for it.
	/// </summary>
	public int LastDayOfYear = -1;
	public bool[] Characters = new bool[27];
	/// <summary>
	/// Ascending soul prices indexed by character; index 0 is free.
	/// </summary>
	public int[] Costs = new int[27]{0, 10, 15, 20, 25, 30, 50, 60, 70, 100, 120, 150, 200, 250, 300, 500, 600, 700, 1000, 1200, 1500, 2000, 2500, 3000, 5000, 6000, 7000};

	public bool[] Circles = new bool[9];
	public string[] CircleNames = new string[9] {"Limbo", "Lust", "Gluttony", "Greed", "Anger", "Heresy ", "Violence ", "Fraud", "Betrayal "};
	public string[] CircleNumbers = new string[9] {"circle i", "circle ii", "circle iii", "circle iv", "circle v", "circle vi", "circle vii", "circle viii", "circle ix"};
	public string[] CharactersNames = new string[27] {"sinner", "banker", "lawyer", "thief", "killer", "worker", "noisy guy", "mask", "politician", "jason", "vampire", "tire", "machine", "benny", "wizard", "clown", "cthulhu", "iceberg", "lord", "hunter", "red eye", "martini", "lion", "pop star", "fuhrer", "osama", "judas"};

	/// <summary>
	/// Used by SaveLoad for a fresh state; the field initializers supply all defaults.
	/// </summary>
	public SaveData (){}
	
	public SaveData (SerializationInfo info, StreamingContext ctxt)
	{
		// SerializationInfo.GetValue throws when a key is missing, so a key added to GetObjectData
		// cannot be read from a file written without it.
		BestScore = (int) info.GetValue ("BestScore", typeof(int));
		BestHeight = (int) info.GetValue ("BestHeight", typeof(int));
		TotalSouls = (int) info.GetValue ("TotalSouls", typeof(int));
		CurrentCharacter = (int) info.GetValue ("CurrentCharacter", typeof(int));
		NumberOfCharacters = (int) info.GetValue ("NumberOfCharacters", typeof(int));
		SoundIsOn = (bool) info.GetValue ("SoundIsOn", typeof(bool));
		LikeIt = (bool) info.GetValue ("LikeIt", typeof(bool));
		RateIt = (bool) info.GetValue ("RateIt", typeof(bool));
		Tutorial = (bool) info.GetValue ("Tutorial", typeof(bool));
		NoAds = (bool) info.GetValue ("NoAds", typeof(bool));
		Notification = (bool) info.GetValue ("Notification", typeof(bool));
		GameRun = (int) info.GetValue ("GameRun", typeof(int));
		LastDayOfYear = (int) info.GetValue ("LastDayOfYear", typeof(int));
		DaysInRow = (int) info.GetValue ("DaysInRow", typeof(int));
		
		// The loop count comes from the stored NumberOfCharacters, which must not exceed the
		// 27-element Characters array.
		for (int i = 0; i < NumberOfCharacters; i++)
		{
			Characters[i] = (bool) info.GetValue ("Characters" + i, typeof(bool));
		}

		// 27 / 3 gives 9, the length of Circles.
		for (int i = 0; i < NumberOfCharacters / 3; i++)
		{
			Circles[i] = (bool) info.GetValue ("Circles" + i, typeof(bool));
		}
	}
	
	public void GetObjectData (SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("BestScore", BestScore);
		info.AddValue("BestHeight", BestHeight);
		info.AddValue("TotalSouls", TotalSouls);
		info.AddValue("CurrentCharacter", CurrentCharacter);
		info.AddValue("NumberOfCharacters", NumberOfCharacters);
		info.AddValue("SoundIsOn", SoundIsOn);
		info.AddValue("LikeIt", LikeIt);
		info.AddValue("RateIt", RateIt);
		info.AddValue("Tutorial", Tutorial);
		info.AddValue("NoAds", NoAds);
		info.AddValue("Notification", Notification);
		info.AddValue("GameRun", GameRun);
		info.AddValue("LastDayOfYear", LastDayOfYear);
		info.AddValue("DaysInRow", DaysInRow);
		for (int i = 0; i < NumberOfCharacters; i++)
		{
			// Keys run Characters0 … Characters26 for 27 characters; the reading loop must build
			// the same names.
			info.AddValue("Characters" + i, Characters[i]);
		}

		for (int i = 0; i < NumberOfCharacters / 3; i++)
		{
			info.AddValue("Circles" + i, Circles[i]);
		}
	}
}
