// Stand-in for the maker's game server (not the real one): the console start of GameServer.
using System;
using System.Threading;

public static class ServerProgram
{
	public static void Main(string[] args)
	{
		int port = 8080;
		string lang = "kor";
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = int.Parse(args[++i]);
			else if (args[i] == "--lang") lang = args[++i];
		}
		GameServer server = new GameServer(port, lang);
		server.Start();
		Console.WriteLine("game server stand-in at " + server.BaseUrl + " (default package " + server.DefaultPackage + ")");
		Thread.Sleep(Timeout.Infinite);
	}
}
