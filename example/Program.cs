// The start: `dotnet run --project example`, then one command a line on standard input.
using System;

public static class Program {
	public static void Main () {
		Game.New(Environment.TickCount);
		Console.WriteLine(Game.Show());
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim() != "") {
				Console.WriteLine("> " + line.Trim());
				Console.WriteLine(Game.Do(line));
			}
		}
	}
}
