// Stand-in for the round-statistics server, run beside the game: listens at Engine.ini's StatsServiceUri
// and prints each round it is sent, until its standard input ends.
using System;
using System.IO;
using System.Linq;

namespace StatsServer
{
	public static class Program
	{
		public static void Main()
		{
			string uri = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Engine.ini"))
				.Select(l => l.Split('=', 2)).First(kv => kv[0].Trim() == "StatsServiceUri")[1].Trim();
			using (var server = new StatsServer(uri))
			{
				server.RoundPosted += round => Console.WriteLine("round: stake " + round["Staked"] + ", points " + round["TotalPoints"] + ", winnings " + round["Won"]);
				Console.WriteLine("listening at " + uri);
				while (Console.In.ReadLine() != null)
				{
				}
			}
		}
	}
}
