/*
 * Wraps the static SaveLoad.Data as persistent settings and progress. Getters call SaveLoad.Load,
 * which reads the file only while Data is still null, and each setter changes one field, then
 * writes the whole object with SaveLoad.Save. Setters do not load first, so Start or a getter must
 * have run before any setter. GetDayInRow keeps a daily streak clamped to 0..3.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class C_Storage : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Loads once at scene start, so later setters find Data already set.
		SaveLoad.Load ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// Counts a streak by day of year. A consecutive day adds 1, capped at 3; the same day returns
	/// 0; any other gap subtracts 1, floored at 0. E.g. last day 100 with streak 2: day 101 gives
	/// 3, day 102 stays at 3, and day 105 gives 2. The first day of a new year after the last day
	/// of the old one counts as a gap.
	/// </summary>
	public int GetDayInRow(int currentDayOfYear)
	{
		SaveLoad.Load ();
		if (SaveLoad.Data.LastDayOfYear == -1)
		{
			// Nothing in this method calls Save, so changes persist with the next setter that does.
			SaveLoad.Data.LastDayOfYear = currentDayOfYear;

			return 0;
		}
		else if (currentDayOfYear - SaveLoad.Data.LastDayOfYear == 0)
		{
			return 0;
		}
		else if (currentDayOfYear - SaveLoad.Data.LastDayOfYear == 1)
		{
			SaveLoad.Data.LastDayOfYear = currentDayOfYear;
			SaveLoad.Data.DaysInRow++;
			if (SaveLoad.Data.DaysInRow > 3)
			{
				SaveLoad.Data.DaysInRow = 3;
			}
			
			return SaveLoad.Data.DaysInRow;
		}
		else
		{
			SaveLoad.Data.LastDayOfYear = currentDayOfYear;
			SaveLoad.Data.DaysInRow--;
			if (SaveLoad.Data.DaysInRow < 0)
			{
				SaveLoad.Data.DaysInRow = 0;
			}

			return SaveLoad.Data.DaysInRow;
		}
	}

	public bool GetLikeIt()
	{
		SaveLoad.Load ();

		return SaveLoad.Data.LikeIt;
	}

	public bool GetRateIt()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.RateIt;
	}

	public bool GetTutorial()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.Tutorial;
	}

	public bool GetNotification()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.Notification;
	}

	public int GetGameRun()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.GameRun;
	}

	public void SetLikeIt(bool value)
	{
		SaveLoad.Data.LikeIt = value;
		SaveLoad.Save ();
	}

	public void SetRateIt(bool value)
	{
		SaveLoad.Data.RateIt = value;
		SaveLoad.Save ();
	}

	public void SetTutorial(bool value)
	{
		SaveLoad.Data.Tutorial = value;
		SaveLoad.Save ();
	}

	public void AddGameRun()
	{
		SaveLoad.Data.GameRun++;
		SaveLoad.Save ();
	}

	public void ChangeBestScore(int newBestScore)
	{
		SaveLoad.Data.BestScore = newBestScore;
		SaveLoad.Save ();
	}

	public void ChangeBestHeight(int newBestHeight)
	{
		SaveLoad.Data.BestHeight = newBestHeight;
		SaveLoad.Save ();
	}

	public void UnlockCircle(int circle)
	{
		// Unlocking circle 0 also grants character 0 through BuyCharacter, which deducts that
		// character's cost (0 in the default table); Save then runs twice.
		if (circle == 0)
		{
			BuyCharacter (0);
		}

		SaveLoad.Data.Circles[circle] = true;
		SaveLoad.Save ();
	}
	
	public void ChangeTotalSouls(int number)
	{
		// Adds the signed amount, so a negative number spends souls.
		SaveLoad.Data.TotalSouls += number;
		SaveLoad.Save ();
	}

	public void ChangeCurrentCharacter(int character)
	{
		SaveLoad.Data.CurrentCharacter = character;
		SaveLoad.Save ();
	}

	public void ChangeSoundIsOn(bool value)
	{
		SaveLoad.Data.SoundIsOn = value;
		SaveLoad.Save ();
	}

	public void ChangeNotification(bool value)
	{
		SaveLoad.Data.Notification = value;
		SaveLoad.Save ();
	}

	public void ChangeNoAds(bool value)
	{
		SaveLoad.Data.NoAds = value;
		SaveLoad.Save ();
	}

	public bool GetNoAds()
	{
		SaveLoad.Load ();

		return SaveLoad.Data.NoAds;
	}

	public void BuyCharacter(int character)
	{
		SaveLoad.Data.Characters [character] = true;
		// Deducts the cost whatever the current balance; UnlockCharacter grants a character
		// without charging.
		SaveLoad.Data.TotalSouls -= SaveLoad.Data.Costs [character];
		
		SaveLoad.Save ();
	}
	
	public void UnlockCharacter(int character)
	{
		SaveLoad.Data.Characters [character] = true;
		
		SaveLoad.Save ();
	}

	public bool GetSoundIsOn()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.SoundIsOn;
	}

	public int GetCurrentCharacter()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.CurrentCharacter;
	}

	/// <summary>
	/// Character indices run 0..26 and circle indices 0..8, matching the lengths of the SaveData
	/// arrays.
	/// </summary>
	public int GetCharacterCost(int character)
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.Costs [character];
	}

	public bool IsCharacterEnable(int character)
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.Characters [character];
	}

	public int GetNumberOfCharacter()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.NumberOfCharacters;
	}
	
	public string GetCircleNames(int level)
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.CircleNames [level];
	}

	public string GetCircleNumbers(int level)
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.CircleNumbers [level];
	}
	
	public string GetCharactersNames(int character)
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.CharactersNames [character];
	}

	public int GetBestScore()
	{
		SaveLoad.Load ();

		return SaveLoad.Data.BestScore;
	}

	public int GetBestHeight()
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.BestHeight;
	}

	public bool GetCircle(int circle)
	{
		SaveLoad.Load ();
		
		return SaveLoad.Data.Circles [circle];
	}

	public int GetTotalSouls()
	{
		SaveLoad.Load ();

		return SaveLoad.Data.TotalSouls;
	}

	public string GetConditionsDescription(int character)
	{
		SaveLoad.Load ();
		// Builds the text from the same Costs table that BuyCharacter charges.
		return "cost of " + SaveLoad.Data.Costs [character] + " souls";
	}
}
