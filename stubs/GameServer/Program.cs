// Stand-in for the game's server: starts it on 127.0.0.1 at the port given on the command line
// (7450 when none is), then takes one command a line on standard input:
//   ok | maintenance | upgrade URL     what the gateway answers from then on
//   newversion URL                     OK, with an optional new version
//   abtest ID VARIANT VARIANT...       run an A/B test with those variants
//   quit
using System;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 7450;
        var server = new GameServer(port);
        server.Start();
        Console.WriteLine("game server stand-in listening on 127.0.0.1:" + server.Port);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "ok":
                    server.Answer(com.torvinex.network.proto.GatewayStatus.OK);
                    break;
                case "maintenance":
                    server.Answer(com.torvinex.network.proto.GatewayStatus.MAINTENANCE);
                    break;
                case "upgrade":
                    server.Answer(com.torvinex.network.proto.GatewayStatus.UPGRADE, words.Length > 1 ? words[1] : string.Empty);
                    break;
                case "newversion":
                    server.Answer(com.torvinex.network.proto.GatewayStatus.OK, words.Length > 1 ? words[1] : string.Empty, false);
                    break;
                case "abtest":
                    string[] test = words.Length > 1 ? words[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
                    if (test.Length < 3)
                    {
                        Console.WriteLine("abtest ID VARIANT VARIANT...");
                        continue;
                    }
                    server.RunAbTest(test[0], test.Skip(1).ToArray());
                    Console.WriteLine("running A/B test " + test[0]);
                    continue;
                case "quit":
                    server.Stop();
                    return;
                default:
                    Console.WriteLine("commands: ok, maintenance, upgrade URL, newversion URL, abtest ID VARIANT..., quit");
                    continue;
            }
            Console.WriteLine("gateway answers " + words[0]);
        }
        server.Stop();
    }
}
