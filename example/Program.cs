using System;

/// <summary>
/// The start: builds the game as the engine would load its scene, then reads one command a line
/// until the input ends, printing the game's state after each.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameHost game = GameHost.Create();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			Console.WriteLine(game.Run(line));
		}
	}
}
