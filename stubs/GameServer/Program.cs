// Stand-in for the game's server: starts it on 127.0.0.1 at the port given on the command line
// (7450 when none is), then takes one command a line on standard input:
//   ok | maintenance | upgrade URL     what the gateway answers from then on
//   newversion URL                     OK, with an optional new version
//   abtest ID VARIANT VARIANT...       run an A/B test with those variants
//   publish TYPE FILE                  serve FILE, that config type's JSON, as its content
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
                case "publish":
                    string[] publish = words.Length > 1 ? words[1].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                    if (publish.Length < 2)
                    {
                        Console.WriteLine("publish TYPE FILE");
                        continue;
                    }
                    try
                    {
                        server.Publish(publish[0], System.IO.File.ReadAllText(publish[1]));
                        Console.WriteLine("publishing " + publish[0] + " from " + publish[1]);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("cannot publish: " + e.Message);
                    }
                    continue;
                case "quit":
                    server.Stop();
                    return;
                default:
                    Console.WriteLine("commands: ok, maintenance, upgrade URL, newversion URL, abtest ID VARIANT..., publish TYPE FILE, quit");
                    continue;
            }
            Console.WriteLine("gateway answers " + words[0]);
        }
        server.Stop();
    }
}
