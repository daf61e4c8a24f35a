// The game as a player runs it, without a screen: the host builds scene 0, then runs commands from stdin.
using System;

string server = Environment.GetEnvironmentVariable("GAME_SERVER");
string sid = Environment.GetEnvironmentVariable("GAME_SID");
Host host = new Host(string.IsNullOrEmpty(server) ? "http://127.0.0.1:8080/game/" : server, string.IsNullOrEmpty(sid) ? "player-1" : sid);
host.Frames(1);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
	Console.WriteLine("> " + line);
	string output = host.Run(line);
	if (output.Length > 0) Console.WriteLine(output.TrimEnd());
}
