// The host's start: dotnet run --project example [SAVE-FOLDER]; commands on standard input.
using System;

public static class Program {
	public static void Main(string[] args) {
		Host host = new Host(args.Length > 0 ? args[0] : "save");
		string line;
		while ((line = Console.ReadLine()) != null && host.Run(line)) {
		}
	}
}
