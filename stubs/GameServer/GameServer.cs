// Stand-in for the game's server. It is not the real server: it listens on 127.0.0.1, reads the
// client's own messages (the gateway headers, the user-service envelopes and the batches of
// com.torvinex.rpc, in the framing of com.torvinex.network.NetworkClient), keeps players in
// memory, and answers login and each command with what that command needs. It can be told to
// answer maintenance or a new version for every message, and serves the content published to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.cms;
using com.torvinex.cms.model;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.orca.commands;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using raksha;

public class GameServer
{
    private class Player
    {
        public string cinta;
        public string ticket;
        public UserProfileTO profile;
    }

    private readonly TcpListener listener;
    private readonly object gate = new object();
    private readonly List<Player> players = new List<Player>();
    private GatewayStatus status = GatewayStatus.OK;
    private VersionInfoTO newVersion;
    private readonly List<ABTest> abTests = new List<ABTest>();
    private readonly List<TcpClient> clients = new List<TcpClient>();
    // The content served, by config type: the shipped config until other content is published.
    private readonly Dictionary<string, RakshaDatabase> content = new Dictionary<string, RakshaDatabase>
    {
        { Config.GameHandle.Name, Config.SharedBaked },
        { Config.LangHandle.Name, Config.LangHandle.Baked },
    };

    public GameServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public void Start()
    {
        listener.Start();
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Stops listening and drops the connected clients.
    /// </summary>
    public void Stop()
    {
        listener.Stop();
        lock (clients)
        {
            clients.ForEach(c => c.Close());
            clients.Clear();
        }
    }

    /// <summary>
    /// What the gateway answers from now on. A new version carries the store address: forced, it
    /// comes with the upgrade status; optional, with OK.
    /// </summary>
    public void Answer(GatewayStatus answer, string upgradeUrl = null, bool forced = true)
    {
        lock (gate)
        {
            status = answer;
            newVersion = upgradeUrl == null ? null : new VersionInfoTO { appleUpgradeUrl = upgradeUrl, androidUpgradeUrl = upgradeUrl, forcedUpgrade = forced };
        }
    }

    /// <summary>
    /// Runs an A/B test with these variants, shared evenly; clients list the running tests.
    /// </summary>
    public void RunAbTest(string id, string[] variants)
    {
        lock (gate)
        {
            abTests.Add(new ABTest { id = id, state = ABTestState.ABTestRunning, variants = variants.Select(v => new ABTestVariant { id = v, percent = (uint)(100 / variants.Length) }).ToArray() });
        }
    }

    /// <summary>
    /// What the admin's publish carries: a config type and its content, here its JSON as in
    /// Resources/config, is served from now on.
    /// </summary>
    public void Publish(string type, string json)
    {
        lock (gate)
        {
            RakshaDatabase held;
            if (!content.TryGetValue(type, out held))
            {
                throw new ArgumentException("no content type " + type);
            }
            content[type] = (RakshaDatabase)RakshaJson.Deserialize(json, held.GetType());
        }
    }

    private void AcceptLoop()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                lock (clients)
                {
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        catch (InvalidOperationException)
        {
            // Stopped before the loop first waited.
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            Stream stream = client.GetStream();
            try
            {
                byte[] headerBytes, payload;
                while (NetworkClient.ReadMessage(stream, out headerBytes, out payload))
                {
                    var header = ProtoInput.FromBytes<ClientServerMessageHeader>(headerBytes);
                    var reply = new ServerClientMessageHeader { id = header.id };
                    byte[] answer = null;
                    lock (gate)
                    {
                        reply.status = status;
                        reply.newversion = newVersion;
                        if (status == GatewayStatus.OK)
                        {
                            answer = header.service == "userservice" ? UserService(payload) : Batch(header.service, payload);
                        }
                    }
                    byte[] frame = NetworkClient.Frame(reply, answer);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
                // Stopped while serving.
            }
            catch (Exception e)
            {
                // A message that cannot be read ends this client's connection, not the server.
                Console.Error.WriteLine("game server: " + e);
            }
        }
    }

    private byte[] UserService(byte[] payload)
    {
        var request = ProtoInput.FromBytes<BaseReq>(payload);
        var response = new BaseResp { id = request.id, type = request.type, status = ReqRepStatus.NOT_FOUND };
        if (request.type == ReqRepType.AllInOneLogin && request.reqAllInOneLogin != null)
        {
            Player player = Login(request.reqAllInOneLogin);
            response.status = ReqRepStatus.OK;
            response.respAllInOneLogin = new RespAllInOneLogin { cinta = player.cinta, clide = player.profile.clide, authenticationTicket = player.ticket };
        }
        return response.ToBytes();
    }

    /// <summary>
    /// The player of the device's cinta, else of the username, else a new one.
    /// </summary>
    private Player Login(ReqAllInOneLogin login)
    {
        Player player = players.FirstOrDefault(p => !string.IsNullOrEmpty(login.cinta) && p.cinta == login.cinta)
            ?? players.FirstOrDefault(p => !string.IsNullOrEmpty(login.username) && p.profile.username == login.username);
        if (player == null)
        {
            player = new Player { cinta = Guid.NewGuid().ToString("N"), profile = NewProfile() };
            player.profile.username = login.username;
            players.Add(player);
        }
        player.ticket = Guid.NewGuid().ToString("N");
        return player;
    }

    /// <summary>
    /// A new player starts with the config's initial setup.
    /// </summary>
    private static UserProfileTO NewProfile()
    {
        var setup = Config.Shared.Settings.InitialSetup;
        return new UserProfileTO
        {
            clide = Guid.NewGuid().ToString("N"),
            resources = setup.resources.Select(r => new Resource { type = r.type, amount = r.amount }).ToArray(),
            power = setup.power,
            karts = new UserKartDataTO { selectedKartId = setup.karts_id[0], kartLevels = setup.karts_id.Select(id => new KartLevels { kartId = id, level = 1 }).ToArray() },
            characters = new UserCharacterDataTO { selectedCharacterId = setup.characters_id[0], ownedCharacters = setup.characters_id },
            modelVersion = 1,
        };
    }

    private byte[] Batch(string service, byte[] payload)
    {
        var batch = ProtoInput.FromBytes<BatchRequest>(payload);
        var response = new BatchResponse { id = batch.id, serverTime = DateUtils.DateTimeToUnixMs(DateTime.UtcNow) };
        Player player = players.FirstOrDefault(p => !string.IsNullOrEmpty(batch.authenticationTicket) && p.ticket == batch.authenticationTicket);
        if (player == null)
        {
            response.error = new RpcError { code = 403, message = "not authorised" };
            return response.ToBytes();
        }
        response.responses = batch.requests.Select(request =>
        {
            var answer = new Response { id = request.id, rpcType = request.rpcType };
            try
            {
                ProtoItem body = service == "cms" ? Content(request) : Game(player, request);
                answer.body = body == null ? null : body.ToBytes();
            }
            catch (Exception e)
            {
                answer.error = new RpcError { code = 404, message = e.Message };
            }
            return answer;
        }).ToArray();
        return response.ToBytes();
    }

    private ProtoItem Content(Request request)
    {
        switch ((CMSType)request.rpcType)
        {
            case CMSType.GetABTests:
                return new GetABTestsResp { abTests = abTests.ToArray() };
            case CMSType.AllocateABTests:
                return null;
            case CMSType.GetCMSMetaInfo:
                return new GetCMSMetaInfoResp { serverCmsMetaInfos = content.Select(c => new CMSMetaInfo { type = c.Key, version = c.Value.GetVersion() ?? string.Empty }).ToArray() };
            case CMSType.GetCMS:
                return new GetCMSResp { payload = content[ProtoInput.FromBytes<GetCMSReq>(request.body).cmsType].ToBytes() };
            default:
                throw new InvalidOperationException("unknown cms type " + request.rpcType);
        }
    }

    /// <summary>
    /// Audits need no answer: the resources that the client sends beside each one are kept as the
    /// player's, and the name, the player level, the shop's boxes, kart upgrades and daily
    /// challenge tries as they change; the debug console's profile replaces the player's.
    /// </summary>
    private ProtoItem Game(Player player, Request request)
    {
        switch ((RpcType)request.rpcType)
        {
            case RpcType.SyncPlayer:
                string name = ProtoInput.FromBytes<SyncReq>(request.body).newPlayerName;
                if (!string.IsNullOrEmpty(name))
                {
                    player.profile.username = name;
                }
                return new SyncResp { player = player.profile };
            case RpcType.ReconcileOfflinePlay:
                UserProfileTO offline = ProtoInput.FromBytes<ReconcileOfflinePlayReq>(request.body).player;
                offline.clide = player.profile.clide;
                player.profile = offline;
                return new ReconcileOfflinePlayResp { player = offline };
            case RpcType.DebugSetPlayerProfile:
                // The debug console's cheat: the profile it sends becomes the player's.
                UserProfileTO debug = ProtoInput.FromBytes<DebugSetPlayerProfileAudit>(request.body).debugPlayer;
                debug.clide = player.profile.clide;
                player.profile = debug;
                goto default;
            case RpcType.SaveRaceResult:
                return new SaveRaceResultResp { power = player.profile.power };
            case RpcType.OpenGacha:
                uint boxId = ProtoInput.FromBytes<OpenGachaReq>(request.body).gachaBoxId;
                AddBox(player, boxId, -1);
                var rewards = Gacha(boxId);
                var characters = player.profile.characters;
                var karts = player.profile.karts;
                characters.ownedCharacters = characters.ownedCharacters.Union(rewards.SelectMany(r => r.characterIds)).ToArray();
                karts.ownedSkins = karts.ownedSkins.Union(rewards.SelectMany(r => r.kartSkinIds)).ToArray();
                karts.ownedTints = karts.ownedTints.Union(rewards.SelectMany(r => r.kartTintIds)).ToArray();
                return new OpenGachaResp { rewards = rewards };
            case RpcType.SavePlayerName:
                player.profile.username = ProtoInput.FromBytes<SavePlayerName>(request.body).username;
                goto default;
            case RpcType.PlayerLevelUp:
                player.profile.playerLevel = ProtoInput.FromBytes<PlayerLevelUpAudit>(request.body).fromLevel + 1;
                goto default;
            case RpcType.BuyShopItem:
                AddBox(player, Config.Shared.GetShopItemById(ProtoInput.FromBytes<BuyShopItemAudit>(request.body).shopItemId).gachaBox.id, 1);
                goto default;
            case RpcType.KartLevelUp:
                var levelUp = ProtoInput.FromBytes<KartLevelUpAudit>(request.body);
                player.profile.karts.kartUpgradingId = levelUp.kartId;
                player.profile.karts.kartUpgradeStartTimeMsecs = levelUp.startTimeMsecs;
                goto default;
            case RpcType.KartUpgradeComplete:
            case RpcType.PayToSkipKart:
                // The kart that was upgrading goes up a level.
                var upgraded = player.profile.karts.kartLevels.FirstOrDefault(k => k.kartId == player.profile.karts.kartUpgradingId);
                if (upgraded == null)
                {
                    upgraded = new KartLevels { kartId = player.profile.karts.kartUpgradingId };
                    player.profile.karts.kartLevels = player.profile.karts.kartLevels.Concat(new[] { upgraded }).ToArray();
                }
                upgraded.level++;
                player.profile.karts.kartUpgradingId = 0;
                goto default;
            case RpcType.StartRace:
                // A daily challenge's start is counted by difficulty; another challenge counts anew.
                var start = ProtoInput.FromBytes<StartRaceAudit>(request.body);
                if (start.raceType == RaceType.DailyChallenge)
                {
                    var daily = player.profile.dailyChallenge;
                    if (daily == null || daily.eventId != start.eventId)
                    {
                        daily = player.profile.dailyChallenge = new DailyChallengeTO { eventId = start.eventId };
                    }
                    daily.enrollTimeMsecs = start.startTimeMsecs;
                    daily.easyCount += start.difficulty == DailyChallengeDifficulty.Easy ? 1 : 0;
                    daily.mediumCount += start.difficulty == DailyChallengeDifficulty.Medium ? 1 : 0;
                    daily.hardCount += start.difficulty == DailyChallengeDifficulty.Hard ? 1 : 0;
                }
                goto default;
            case RpcType.NA:
                throw new InvalidOperationException("unknown rpc type " + request.rpcType);
            default:
                var header = request.header == null ? null : ProtoInput.FromBytes<com.torvinex.orca.commands.RequestHeader>(request.header);
                if (header != null && header.lockStepResourcesValidation.Length > 0)
                {
                    player.profile.resources = header.lockStepResourcesValidation;
                }
                return null;
        }
    }

    /// <summary>
    /// The player's count of that box changes by count, never below none.
    /// </summary>
    private static void AddBox(Player player, uint boxId, int count)
    {
        var inventory = player.profile.inventory ?? (player.profile.inventory = new UserInventoryTO());
        var item = inventory.gachaBoxes.FirstOrDefault(b => b.itemId == boxId);
        if (item == null)
        {
            item = new UserInventoryItem { itemId = boxId };
            inventory.gachaBoxes = inventory.gachaBoxes.Concat(new[] { item }).ToArray();
        }
        item.itemCount = Math.Max(0, item.itemCount + count);
    }

    /// <summary>
    /// Each unit of each output of the box draws one prize of its set, by weight, as the game
    /// draws offline.
    /// </summary>
    private RewardTO[] Gacha(uint boxId)
    {
        var box = Config.Shared.GetGachaBoxById(boxId);
        if (box == null)
        {
            throw new InvalidOperationException("no gacha box " + boxId);
        }
        var currencies = Config.Shared.Settings.Currencies;
        var rewards = new List<RewardTO>();
        foreach (var output in box.outputs)
        {
            var prizes = Config.Shared.GachaPrize.Where(p => p.gachaSetId == output.gachaSetId && p.weight > 0).ToList();
            for (int i = 0; i < output.quantity && prizes.Count > 0; i++)
            {
                var prize = OpenGachaCommand.PickPrize(prizes);
                rewards.Add(new RewardTO
                {
                    resources = new[] { new Resource { type = currencies.soft.id, amount = prize.soft }, new Resource { type = currencies.premium.id, amount = prize.premium } }.Where(r => r.amount > 0).ToArray(),
                    characterIds = prize.character == null ? new string[0] : new[] { prize.character.id },
                    kartSkinIds = prize.kartSkin == null ? new uint[0] : new[] { prize.kartSkin.id },
                    kartTintIds = prize.kartTint == null ? new uint[0] : new[] { prize.kartTint.id },
                });
            }
        }
        return rewards.ToArray();
    }
}
