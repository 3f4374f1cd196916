// Stand-in for the game's servers (not rebuilt): the TCP game protocol, one thread per client.
// Each request is answered from the state and the config tables, under Lock; a claim that
// succeeds changes the state. Codes: 0 granted, 1 already claimed, 2 not reached yet, 3 VIP level
// too low, 4 sold out or limit reached, 5 no such line or item.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using LitJson;

public partial class GameServer
{
    private const long LoginGifts = 1000001;
    private const long LevelGifts = 1000003;
    private const long OnlineGifts = 1000004;
    private const long FightPointGifts = 1000005;

    private void AcceptClients()
    {
        while (!stopping)
        {
            TcpClient client;
            try
            {
                client = tcp.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            lock (clients)
            {
                clients.Add(client);
            }
            Background(() => Serve(client));
        }
    }

    /// <summary>Reads the client's packets and writes the answers, until it or the server closes.</summary>
    private void Serve(TcpClient client)
    {
        try
        {
            NetworkStream stream = client.GetStream();
            byte[] head = new byte[4];
            while (!stopping)
            {
                stream.ReadExactly(head, 0, 4);
                int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                if (length < 2 || length > 1 << 20)
                {
                    break;
                }
                byte[] packet = new byte[length];
                stream.ReadExactly(packet, 0, length);
                foreach (PacketWriter reply in Handle(packet[0] + "_" + packet[1], new PacketReader(packet[2..])))
                {
                    byte[] bytes = reply.ToArray();
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        }
        catch (Exception)
        {
        }
        lock (clients)
        {
            clients.Remove(client);
        }
        client.Close();
    }

    /// <summary>Answers one request under Lock, and logs it.</summary>
    private List<PacketWriter> Handle(string key, PacketReader body)
    {
        List<PacketWriter> replies;
        try
        {
            lock (Lock)
            {
                replies = Answers(key, body);
            }
        }
        catch (Exception e)
        {
            Log("tcp " + key + " not answered: " + e.GetType().Name);
            return new List<PacketWriter>();
        }
        string sent = replies == null ? "unknown, not answered" : replies.Count == 0 ? "needs no answer"
            : "answered " + string.Join(" ", replies.Select(r => r.Module + "_" + r.Command));
        Log("tcp " + key + " " + sent);
        return replies ?? new List<PacketWriter>();
    }

    /// <summary>The answer to a request and the pushes that follow it, in order; null for a request it does not know.</summary>
    private List<PacketWriter> Answers(string key, PacketReader body)
    {
        JsonData role = At(State, "role", "{}");
        JsonData loginGift = At(State, "loginGift", "{}");
        JsonData lines = At(State, "lines", "{}");
        return key switch
        {
            "1_0" => Login(body.String(), body.UShort()),
            "29_0" => Reply(Numbers(new PacketWriter(29, 0).Byte(Num(loginGift, "today")), At(loginGift, "claimed", "[]"), 1)),
            "29_1" => ClaimGift(1, LoginGifts, "loginGift", body.Byte(), Num(loginGift, "today")),
            "29_5" => Reply(new PacketWriter(29, 5).UInt(OnlineRemain()).Byte(Num(At(State, "onlineGift", "{}"), "claimed"))),
            "29_6" => ClaimOnline(),
            "29_7" => Reply(Numbers(new PacketWriter(29, 7), At(At(State, "levelGift", "{}"), "claimed", "[]"), 1)),
            "29_8" => ClaimGift(8, LevelGifts, "levelGift", body.Byte(), Num(role, "level")),
            "29_41" => Reply(Numbers(new PacketWriter(29, 41), At(At(State, "fightPointGift", "{}"), "claimed", "[]"), 4)),
            "29_42" => ClaimGift(42, FightPointGifts, "fightPointGift", body.UInt(), Num(role, "fightPoint")),
            "29_20" => Reply(new PacketWriter(29, 20).Byte(Num(State, "testMode") != 0 ? 1 : 0)),
            "29_39" => Reply(new PacketWriter(29, 39).UShort(Num(State, "qqInviteCount"))),
            "29_40" => Reply(Notices(body.Byte())),
            "29_11" => Reply(InvestmentInfo()),
            "29_12" => Investment(12, body.UShort()),
            "29_13" => Investment(13, body.UShort()),
            "29_14" => Reply(PayActivities()),
            "29_16" => ClaimPayActivity(body.UInt(), body.Byte()),
            "29_30" => SuperGifts(),
            "29_32" => ClaimSuperGift(body.UInt(), body.Byte()),
            "29_37" => FacebookShare(body.Byte()),
            "4_1" => Reply(Numbers(new PacketWriter(4, 1).UInt(Num(lines, "current")), At(lines, "list", "[]"), 4)),
            "4_2" => ChangeLine(body.UInt()),
            "45_3" => Order((int)body.UInt(), body.String()),
            "45_30" => ConfirmOrder(body.String(), body.UInt()),
            "45_7" => Noted("tcp 45_7 token " + body.String() + ", bill " + body.String()),
            "45_31" => Noted("tcp 45_31 orders " + string.Join(" ", Enumerable.Range(0, body.Byte()).Select(i => body.String()).ToList())),
            _ => null,
        };
    }

    /// <summary>Answers the role, notes the login time, and pushes what a client gets on entering.</summary>
    private List<PacketWriter> Login(string account, ushort serverId)
    {
        JsonData role = At(State, "role", "{}");
        List<PacketWriter> replies = Reply(new PacketWriter(1, 0).UShort(0).UInt(Num(role, "id")).String(Text(role, "name"))
            .Byte(Num(role, "level")).UInt(Num(role, "fightPoint")).Byte(Num(role, "vip")).UInt(Num(role, "vipExp"))
            .Byte(Num(role, "job")).UInt(Now()));
        At(State, "onlineGift", "{}")["loginTime"] = Now();
        Log("tcp login of account " + account + " on server " + serverId);
        JsonData weixin = Get(State, "weixinGift");
        if (weixin != null && weixin.IsObject)
        {
            replies.Add(KeyValues(new PacketWriter(29, 17).String(Text(weixin, "title")).String(Text(weixin, "top"))
                .String(Text(weixin, "rule")).String(Text(weixin, "way")).UInt(Num(weixin, "startTime"))
                .UInt(Num(weixin, "endTime")), At(weixin, "goods", "[]")));
        }
        JsonData pay = At(State, "pay", "{}");
        replies.Add(Numbers(new PacketWriter(45, 1).UShort(Num(pay, "monthCardDays")), At(pay, "paid", "[]"), 4));
        JsonData kingWar = At(State, "kingWar", "{}");
        JsonData result = Get(kingWar, "result");
        if (result != null && result.IsObject)
        {
            JsonData winner = Get(result, "role");
            replies.Add(new PacketWriter(50, 1).Byte(Num(result, "rank")).UInt(Num(winner, "id")).String(Text(winner, "name"))
                .Byte(Num(winner, "lvl")).Byte(Num(winner, "job")));
        }
        replies.Add(new PacketWriter(50, 2).UShort(Num(kingWar, "finalsRank")));
        replies.Add(new PacketWriter(50, 3).Byte(Num(kingWar, "primaryPhase")));
        return replies;
    }

    /// <summary>
    /// 29_1, 29_8 and 29_42: claims the gift of index (from 1) of a gift list if its need is at
    /// most have, adding index to the "claimed" list of the state's giftKey. Answers code, index.
    /// </summary>
    private List<PacketWriter> ClaimGift(byte command, long list, string giftKey, long index, long have)
    {
        List<long> needs = Gifts(list);
        JsonData claimed = At(At(State, giftKey, "{}"), "claimed", "[]");
        int code = index < 1 || index > needs.Count ? 5 : Find(claimed, null, index) != null ? 1 : needs[(int)index - 1] > have ? 2 : 0;
        if (code == 0)
        {
            claimed.Add(index);
        }
        Granted(code, "29_" + command + " gift " + index + " of list " + list);
        return Reply(new PacketWriter(29, command).UShort(code).Number(index, command == 42 ? 4 : 1));
    }

    /// <summary>Seconds until the next online gift is due: its minutes after login less the time online.</summary>
    private long OnlineRemain()
    {
        JsonData online = At(State, "onlineGift", "{}");
        long claimed = Num(online, "claimed");
        List<long> minutes = Gifts(OnlineGifts);
        long since = Num(online, "loginTime") > 0 ? Now() - Num(online, "loginTime") : 0;
        return claimed < minutes.Count ? Math.Max(0, minutes[(int)claimed] * 60 - since) : 0;
    }

    /// <summary>Claims the next online gift where it is due; answers code and the claimed count.</summary>
    private List<PacketWriter> ClaimOnline()
    {
        JsonData online = At(State, "onlineGift", "{}");
        long claimed = Num(online, "claimed");
        int code = claimed >= Gifts(OnlineGifts).Count ? 1 : OnlineRemain() > 0 ? 2 : 0;
        if (code == 0)
        {
            online["claimed"] = ++claimed;
        }
        Granted(code, "29_6 online gift " + (claimed + (code == 0 ? 0 : 1)));
        return Reply(new PacketWriter(29, 6).UShort(code).Byte(claimed));
    }

    private PacketWriter Notices(byte type)
    {
        List<JsonData> notices = At(State, "notices", "[]").Cast<JsonData>().Where(notice => Num(notice, "type") == type).ToList();
        PacketWriter writer = new PacketWriter(29, 40).Byte(type).Byte(notices.Count);
        foreach (JsonData notice in notices)
        {
            writer.UShort(Num(notice, "order")).String(Text(notice, "tag")).String(Text(notice, "title")).String(Text(notice, "content"));
        }
        return writer;
    }

    /// <summary>No item while the plan is not bought; else one whose values are the claimed row ids.</summary>
    private PacketWriter InvestmentInfo()
    {
        JsonData plan = At(State, "investPlan", "{}");
        PacketWriter writer = new PacketWriter(29, 11);
        return Num(plan, "bought") != 0 ? Numbers(writer.Byte(1), At(plan, "claimed", "[]"), 4) : writer.Byte(0);
    }

    /// <summary>29_12 buys the plan (id: the row that tells its VIP need); 29_13 claims the row of id.</summary>
    private List<PacketWriter> Investment(byte command, ushort id)
    {
        JsonData plan = At(State, "investPlan", "{}");
        JsonData claimed = At(plan, "claimed", "[]");
        JsonData row = Find(investmentTable, "id", id);
        JsonData role = At(State, "role", "{}");
        bool bought = Num(plan, "bought") != 0;
        string[] need = Text(row, "need").Split(',');
        long level = need.Length >= 2 ? long.Parse(need[1].Trim()) : 0;
        int code = row == null ? 5 : command == 12 ? (Num(role, "vip") < Num(row, "vip_limit") ? 3 : bought ? 1 : 0)
            : !bought || level > Num(role, "level") ? 2 : Find(claimed, null, id) != null ? 1 : 0;
        if (code == 0 && command == 12)
        {
            plan["bought"] = true;
        }
        else if (code == 0)
        {
            claimed.Add((long)id);
        }
        Granted(code, "29_" + command + " investment plan row " + id);
        return code == 0 ? Reply(new PacketWriter(29, command).UShort(0), InvestmentInfo()) : Reply(new PacketWriter(29, command).UShort(code));
    }

    private PacketWriter PayActivities()
    {
        JsonData activities = At(State, "payActivities", "[]");
        PacketWriter writer = new PacketWriter(29, 14).Byte(activities.Count);
        for (int i = 0; i < activities.Count; i++)
        {
            JsonData rows = At(activities[i], "rows", "[]");
            writer.UInt(Num(activities[i], "id")).String(Text(activities[i], "tag")).String(Text(activities[i], "desc"))
                .UInt(Num(activities[i], "value")).Byte(rows.Count);
            for (int j = 0; j < rows.Count; j++)
            {
                KeyValues(writer.Byte(Num(rows[j], "index")).UInt(Num(rows[j], "need")).Byte(Num(rows[j], "state")), At(rows[j], "reward", "[]"));
            }
        }
        return writer;
    }

    /// <summary>A row of state 1 (reached) becomes 2 (claimed); then 29_15 tells the activity's row states.</summary>
    private List<PacketWriter> ClaimPayActivity(uint id, byte index)
    {
        JsonData activity = Find(At(State, "payActivities", "[]"), "id", id);
        JsonData rows = activity == null ? null : At(activity, "rows", "[]");
        JsonData row = Find(rows, "index", index);
        int code = row == null ? 5 : Num(row, "state") == 2 ? 1 : Num(row, "state") == 1 ? 0 : 2;
        List<PacketWriter> replies = Reply(new PacketWriter(29, 16).UShort(code).UInt(id).Byte(index));
        if (Granted(code, "29_16 pay activity " + id + " row " + index) == 0)
        {
            row["state"] = 2;
            PacketWriter update = new PacketWriter(29, 15).Byte(1).UInt(id).UInt(Num(activity, "value")).Byte(rows.Count);
            for (int j = 0; j < rows.Count; j++)
            {
                update.UInt(Num(rows[j], "index")).UInt(Num(rows[j], "state"));
            }
            replies.Add(update);
        }
        return replies;
    }

    /// <summary>29_30 the super gifts, then 29_33 every row's limit and VIP need.</summary>
    private List<PacketWriter> SuperGifts()
    {
        JsonData gifts = At(State, "superGifts", "[]");
        PacketWriter info = new PacketWriter(29, 30).Byte(gifts.Count);
        PacketWriter limits = new PacketWriter(29, 33).Byte(Enumerable.Range(0, gifts.Count).Sum(i => At(gifts[i], "rows", "[]").Count));
        for (int i = 0; i < gifts.Count; i++)
        {
            JsonData gift = gifts[i];
            JsonData rows = At(gift, "rows", "[]");
            info.UInt(Num(gift, "id")).Byte(Num(gift, "type")).String(Text(gift, "tag")).String(Text(gift, "desc"))
                .String(Text(gift, "subdesc")).UInt(Num(gift, "startTime")).UInt(Num(gift, "endTime")).Byte(rows.Count);
            for (int j = 0; j < rows.Count; j++)
            {
                JsonData row = rows[j];
                KeyValues(info.Byte(Num(row, "index")).UInt(Num(row, "value")).Byte(Num(row, "count")).Byte(Num(row, "limit"))
                    .Byte(Num(row, "vip")).Byte(Num(row, "state")), At(row, "reward", "[]"));
                limits.UInt(Num(gift, "id")).Byte(Num(row, "index")).Byte(Num(row, "limit")).Byte(Num(row, "vip"));
            }
        }
        return Reply(info, limits);
    }

    /// <summary>
    /// A paid row (state 1) is claimed, back to state 0. In state 0 a diamond gift's row (type 1) is
    /// bought, count + 1, where the VIP level and the limit allow; a paid gift's row is not paid yet.
    /// </summary>
    private List<PacketWriter> ClaimSuperGift(uint id, byte index)
    {
        JsonData gift = Find(At(State, "superGifts", "[]"), "id", id);
        JsonData row = gift == null ? null : Find(At(gift, "rows", "[]"), "index", index);
        bool paid = Num(row, "state") == 1;
        bool soldOut = Num(row, "count") >= Num(row, "limit");
        int code = row == null ? 5 : paid ? 0 : Num(gift, "type") != 1 ? (soldOut ? 4 : 2)
            : Num(At(State, "role", "{}"), "vip") < Num(row, "vip") ? 3 : soldOut ? 4 : 0;
        PacketWriter answer = new PacketWriter(29, 32).UShort(code).UInt(id).Byte(index);
        if (Granted(code, "29_32 super gift " + id + " row " + index) != 0)
        {
            return Reply(answer);
        }
        row["state"] = 0;
        row["count"] = paid ? Num(row, "count") : Num(row, "count") + 1;
        return Reply(answer, new PacketWriter(29, 31).UInt(id).Byte(index).Byte(Num(row, "count")).Byte(0));
    }

    private List<PacketWriter> FacebookShare(byte type)
    {
        int code = Granted(Num(State, "fbShared") != 0 ? 1 : 0, "29_37 facebook share reward, type " + type);
        State["fbShared"] = true;
        return Reply(new PacketWriter(29, 37).UShort(code));
    }

    private List<PacketWriter> ChangeLine(uint line)
    {
        JsonData lines = At(State, "lines", "{}");
        int code = Granted(Find(At(lines, "list", "[]"), null, line) != null ? 0 : 5, "4_2 line " + line);
        if (code == 0)
        {
            lines["current"] = (long)line;
        }
        return Reply(new PacketWriter(4, 2).UShort(code).UInt(Num(lines, "current")));
    }

    /// <summary>45_3: a new order id for a payment, "order-{role id}-{number}".</summary>
    private List<PacketWriter> Order(int amount, string productId)
    {
        JsonData pay = At(State, "pay", "{}");
        pay["nextOrder"] = Num(pay, "nextOrder") + 1;
        string order = "order-" + Num(At(State, "role", "{}"), "id") + "-" + Num(pay, "nextOrder");
        Log("tcp 45_3 order " + order + " for " + amount + " (" + productId + ")");
        return Reply(new PacketWriter(45, 3).UShort(0).String(order));
    }

    /// <summary>45_30: records a confirmed order in the state's pay "confirmed" list.</summary>
    private List<PacketWriter> ConfirmOrder(string billno, uint money)
    {
        JsonData order = JsonMapper.ToObject("{}");
        order["billno"] = billno;
        order["money"] = (long)money;
        At(At(State, "pay", "{}"), "confirmed", "[]").Add(order);
        Log("tcp 45_30 order " + billno + " of " + money + " confirmed");
        return Reply(new PacketWriter(45, 30).UShort(0).String(billno));
    }

    /// <summary>Logs a request that gets no answer.</summary>
    private static List<PacketWriter> Noted(string line)
    {
        Log(line);
        return Reply();
    }

    private static List<PacketWriter> Reply(params PacketWriter[] packets)
    {
        return new List<PacketWriter>(packets);
    }

    /// <summary>Logs a claim's outcome and returns its code.</summary>
    private static int Granted(int code, string what)
    {
        Log(what + (code == 0 ? " granted" : " refused, code " + code));
        return code;
    }

    /// <summary>Writes a list of numbers, each of size bytes (1 or 4).</summary>
    private static PacketWriter Numbers(PacketWriter writer, JsonData numbers, int size)
    {
        writer.Byte(numbers.Count);
        for (int i = 0; i < numbers.Count; i++)
        {
            writer.Number(Num(numbers[i]), size);
        }
        return writer;
    }

    /// <summary>Writes [[key, value], ...] as a list of PKeyValue (two uints each).</summary>
    private static PacketWriter KeyValues(PacketWriter writer, JsonData pairs)
    {
        writer.Byte(pairs.Count);
        for (int i = 0; i < pairs.Count; i++)
        {
            writer.UInt(Num(pairs[i][0])).UInt(Num(pairs[i][1]));
        }
        return writer;
    }
}
