/*
 * Draws a string as one child sprite GameObject per character, taking glyphs from the hud_elements
 * sprites loaded in Start. Font 0 uses sprites with one-character names and lowercases the text;
 * font 1 uses names containing f_ and matches on their third character. SetText rebuilds every
 * letter and breaks lines at the two-character sequence backslash-n. It then centers each line
 * horizontally and the whole block vertically on this object's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_TextBox : MonoBehaviour {

	public string Text;
	public Color TextColor;
	public int SortingOrder = 10;

	public float Size;

	public int Font;
	/// <summary>
	/// Extra advance, in sprite pixels, added after each letter for fonts 0 and 1.
	/// </summary>
	int[] FontSpacingX = new int[2] {6, 0};
	List<List<Sprite>> Characters = new List<List<Sprite>>();

	List<int> LeftSpacing = new List<int>();
	List<List<GameObject>> Lines = new List<List<GameObject>>();

	// Use this for initialization
	void Start () 
	{
		Characters.Add (new List<Sprite>());
		Characters.Add (new List<Sprite>());
		
		Sprite[] Sprites = Resources.LoadAll<Sprite>("hud_elements");

		for (int i = 0; i < Sprites.Length; i++)
		{
			if (Sprites[i].name.Length == 1)
			{
				Characters[0].Add(Sprites[i]);
			}
			else if (Sprites[i].name.Contains("f_"))
			{
				Characters[1].Add(Sprites[i]);
			}
		}
		
		SetText(Text);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// Recolors only the current letters; TextColor keeps its value, so the next SetText goes back
	/// to it.
	/// </summary>
	public void SetColor(Color color)
	{
		for (int i = 0; i < Lines.Count; i++)
		{
			for (int j = 0; j < Lines[i].Count; j++)
			{
				Lines[i][j].GetComponent<SpriteRenderer>().color = color;
			}
		}
	}

	/// <summary>
	/// Needs Start to have filled Characters first. Every line must hold at least one letter,
	/// because centering reads each line's first and last letters, so empty text or a trailing \n
	/// leaves an empty line.
	/// </summary>
	public void SetText(string localText)
	{
		if (Font == 0)
			localText = localText.ToLower ();

		for (int i = 0; i < Lines.Count; i++)
		{
			for (int j = 0; j < Lines[i].Count; j++)
			{
				Lines[i][j].transform.position += new Vector3(100, 0, 0);	
				
				Destroy(Lines[i][j]);
			}	
		}

		LeftSpacing.Clear();
		Lines.Clear();
		Vector3 CurPos = new Vector3(transform.position.x, transform.position.y, -2);
		Lines.Add(new List<GameObject>());
		LeftSpacing.Add (0);

		for (int i = 0; i < localText.Length; i++)
		{
			if (localText[i] == '\\' && i + 1 < localText.Length && localText[i + 1] == 'n')
			{
				// Line n starts 0.9 × Size × n below the box.
				CurPos = new Vector3(transform.position.x, transform.position.y - Size * Lines.Count * 0.9f, -2);
				Lines.Add(new List<GameObject>());
				LeftSpacing.Add (0);
				i++;
			}
			else
			{
				char letter = localText[i];
				
				if (letter == ' ')
				{
					letter = '_'; 
				}

				GameObject Letter = new GameObject("letter");
				Letter.AddComponent<SpriteRenderer>();
				Letter.GetComponent<SpriteRenderer> ().sortingOrder = SortingOrder;
				Letter.GetComponent<SpriteRenderer> ().material.renderQueue = 0;
				Letter.GetComponent<SpriteRenderer>().sprite = GetLetter(letter);
				Letter.GetComponent<SpriteRenderer>().color = TextColor;
				Letter.tag = tag;
				
				// Half the advance comes before placing a letter and half after, at 0.005 world
				// units per pixel times Size; with 20-pixel glyphs, font 0 and Size 1, letters sit
				// 0.26 apart.
				CurPos += new Vector3((Letter.GetComponent<SpriteRenderer>().sprite.rect.width + FontSpacingX[Font]) * 0.005f * Size, 0, 0);
				Letter.transform.parent = transform;
				Letter.transform.position = CurPos;
				Letter.transform.localScale = new Vector3(Size, Size, 1);
				
				Lines[Lines.Count - 1].Add(Letter);

				CurPos += new Vector3((Letter.GetComponent<SpriteRenderer>().sprite.rect.width + FontSpacingX[Font] + GetCustomSpacing(letter)) * 0.005f * Size, 0, 0);
				// Font 1 kerning, which is negative, is also summed per line for the width
				// correction below.
				LeftSpacing[Lines.Count - 1] += GetCustomSpacing(letter);
			}
		}

		// The last line's vertical offset, corrected by the height difference of first letters;
		// e.g. two lines of equal-height letters at Size 1 give −0.9, so every letter moves up
		// 0.45.
		float FinalHeight = (Lines[Lines.Count - 1][0].transform.position.y - transform.position.y);
		FinalHeight += Lines[Lines.Count - 1][0].GetComponent<SpriteRenderer>().sprite.rect.height * 0.005f * Size;
		FinalHeight -= Lines[0][0].GetComponent<SpriteRenderer>().sprite.rect.height * 0.005f * Size;

		for (int i = 0; i < Lines.Count; i++)
		{
			float FinalWidth = (Lines[i][Lines[i].Count - 1].transform.position.x - transform.position.x);
			FinalWidth += Lines[i][Lines[i].Count - 1].GetComponent<SpriteRenderer>().sprite.rect.width * 0.005f * Size;
			FinalWidth -= Lines[i][0].GetComponent<SpriteRenderer>().sprite.rect.width * 0.005f * Size;
			FinalWidth -= LeftSpacing[i] * 0.005f * Size;

			for (int j = 0; j < Lines[i].Count; j++)
			{
				Lines[i][j].transform.position -= new Vector3(FinalWidth / 2, FinalHeight / 2, 0);
			}	
		}
	}

	int GetCustomSpacing(char letter)
	{
		if (Font == 1)
		{
			if (letter == 'G')
				return -80;
			if (letter == 'g')
				return -20;
			if (letter == 'r')
				return -5;

			if (letter == 'L')
				return -60;
			if (letter == 'S')
				return -30;
			if (letter == 'H')
				return -40;
			if (letter == 'F')
				return -30;
			if (letter == 'T')
				return -100;

		}

		return 0;
	}

	/// <summary>
	/// Returns null when no sprite matches, and SetText reads the sprite's rect straight after, so
	/// every character used needs a glyph.
	/// </summary>
	Sprite GetLetter(char letter)
	{
		if (Font == 0)
		{
			for (int i = 0; i < Characters[0].Count; i++)
			{
				if (Characters[0][i].name[0] == letter)
				{
					return Characters[0][i];
				}
			}
		}
		else
		{
			for (int i = 0; i < Characters[1].Count; i++)
			{
				if (Characters[1][i].name[2] == letter)
				{
					return Characters[1][i];
				}
			}
		}

		return null;
	}
}
