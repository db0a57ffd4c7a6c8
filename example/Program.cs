/*
 * Reads one command per line from standard input and drives the scene that Scene.Build sets up;
 * wait advances time and prints a status line. A --seed argument fixes Unity's random seed, and
 * otherwise the tick count seeds it. Numbers parse with the invariant culture, so the decimal
 * separator is always a point.
 */
using System;
using System.Globalization;

public static class Program
{
	const string Help = "commands: start | tilt DEGREES | touch X Y | untouch | wait SECONDS";

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	public static void Main(string[] args)
	{
		int seed = Environment.TickCount;
		if(args.Length >= 2 && args[0] == "--seed")
			seed = int.Parse(args[1], CultureInfo.InvariantCulture);
		UnityEngine.Random.seed = seed;
		Scene.Build();

		string line;
		while((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0)
				continue;
			try
			{
				if(w[0] == "start" && w.Length == 1)
					PO.Title.StartGame();
				else if(w[0] == "tilt" && w.Length == 2)
					Scene.Tilt(Num(w[1]));
				else if(w[0] == "touch" && w.Length == 3)
					Scene.Touch(Num(w[1]), Num(w[2]));
				else if(w[0] == "untouch" && w.Length == 1)
					Scene.Untouch();
				else if(w[0] == "wait" && w.Length == 2)
				{
					Scene.Wait(Num(w[1]));
					Console.WriteLine(Scene.Status());
				}
				else
					Console.WriteLine("unknown: " + line.Trim() + "; " + Help);
			}
			catch(FormatException)
			{
				// A malformed number in any command is reported here, and the loop goes on to the
				// next line.
				Console.WriteLine("bad number: " + line.Trim() + "; " + Help);
			}
		}
	}
}
