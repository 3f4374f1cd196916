/*
 * Drives the activity window through the Game helpers and checks what a player would see. Each
 * test resets the server's JSON state, optionally changed by a delegate, then logs in and opens
 * the window. It switches tabs and presses row buttons by sending OnClick, then compares row text,
 * the tab's hhhd dot, the new-items alert's goods and the server state. Tests close the window
 * when done, and Open closes it first, so a window left open by a failed test does not block the
 * next test. Alert, Goods, Message and Server are internal because InvestPlanTests reuses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Game.Module.Activity;
using Com.Game.Module.CommonNewItemsAlert;
using Com.Game.Module.Waiting;
using com.game.manager;
using com.game.Public.Message;
using LitJson;
using UnityEngine;
using Xunit;

public class ActivityTests
{
    private const string View = "UIRoot/ActivityView";

    [Fact]
    public void LoginTabOffersTheDaysUpToTodayAndClaimsDayThree()
    {
        Open(null);
        List<ActivityItem> rows = Rows("901tab_dl", 6);
        Assert.Equal(new string[] { "Day 2 [Get]", "Day 3 [Get]", "Day 4 Not yet", "Day 5 Not yet", "Day 6 Not yet", "Day 7 Not yet" },
            rows.Select(Show));
        Assert.True(Dot("901tab_dl"));

        // Claims day 3 while day 2 is still offered. Claim returns the alert's goods, and only the
        // clicked row turns Claimed.
        Assert.Equal("100001x40 200002x2", Claim(rows[1], "Login gift received"));
        Assert.Equal("Day 3 Claimed", Show(rows[1]));
        // The dot stays on because day 2 still shows [Get]. On the level tab, by contrast, the
        // last claim turns the dot off.
        Assert.True(Dot("901tab_dl"));
        // The server's claimed list gains only day 3, so day 2 stays unclaimed there too.
        Assert.Equal("[1,3]", Server("loginGift", "claimed"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void LevelTabOffersTheLevelsReachedAndItsDotGoesWithTheLastClaim()
    {
        // Gifts 1 and 2 are already in the server's claimed list, so three rows remain and only
        // level 30 is offered.
        Open(state => state["levelGift"]["claimed"] = JsonMapper.ToObject("[1,2]"));
        List<ActivityItem> rows = Rows("902tab_dj", 3);
        Assert.Equal(new string[] { "Reach level 30 [Get]", "Reach level 40 Not yet", "Reach level 50 Not yet" }, rows.Select(Show));
        Assert.True(Dot("902tab_dj"));

        Assert.Equal("100001x120 200012x3 200013x1", Claim(rows[0], "Level gift received"));
        Assert.Equal("Reach level 30 Claimed", Show(rows[0]));
        // No row is left with an enabled button, so the dot goes off after this claim.
        Assert.False(Dot("902tab_dj"));
        Assert.Equal("[1,2,3]", Server("levelGift", "claimed"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void OnlineTabCountsDownThenItsGiftCanBeClaimed()
    {
        // The role has been online for 58 seconds, two seconds short of the first gift at one
        // minute. So the row starts as Not yet and the dot is off.
        Open(state => state["onlineGift"]["loginTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 58);
        List<ActivityItem> rows = Rows("904tab_zx", 5);
        Assert.Equal("Online for 1 minutes Not yet", Show(rows[0]));
        Assert.False(Dot("904tab_zx"));

        // RunUntil runs up to 2000 frames with a 2 ms sleep each, at least four seconds. That
        // covers the two seconds left before the gift falls due.
        Game.RunUntil(() => rows[0].status == StatusReward.Get, "the first online gift to fall due");
        Assert.Equal("Online for 1 minutes [Get]", Show(rows[0]));
        Assert.True(Dot("904tab_zx"));
        Assert.Equal("100001x10", Claim(rows[0], "Online gift received"));
        Assert.Equal("Online for 1 minutes Claimed", Show(rows[0]));
        Assert.Equal("Online for 5 minutes Not yet", Show(rows[1]));
        Assert.False(Dot("904tab_zx"));
        // This reads OnlineGiftTime as the countdown to the 5-minute gift: 300 s less the roughly
        // 60 s already online gives at most 240. The lower bound of 230 leaves about ten seconds
        // for the test's own run.
        Assert.InRange(ActivityMode.Instance.OnlineGiftTime, 230f, 240f);
        // For this gift the server keeps a single number, not a list as for the other gifts.
        Assert.Equal("1", Server("onlineGift", "claimed"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void FightPointTabOffersThePointsReachedAndClaimsOne()
    {
        Open(null);
        List<ActivityItem> rows = Rows("902tab_zl", 5);
        Assert.Equal(new string[] { "Fight point 1000 [Get]", "Fight point 5000 [Get]", "Fight point 10000 [Get]",
            "Fight point 20000 Not yet", "Fight point 50000 Not yet" }, rows.Select(Show));
        Assert.True(Dot("902tab_zl"));

        Assert.Equal("100001x100 200006x2 200009x1", Claim(rows[2], "Fight point gift received"));
        Assert.Equal("Fight point 10000 Claimed", Show(rows[2]));
        // Two more rows still show [Get], so the dot stays on.
        Assert.True(Dot("902tab_zl"));
        Assert.Equal("[3]", Server("fightPointGift", "claimed"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void AnnouncementTabsShowEachNoticeAndThePopupShowsTheNextUntilNoneAreLeft()
    {
        Open(null);
        Assert.Equal("News", Game.Text(View + "/left/grid/1/name"));
        Assert.Equal("Update", Game.Text(View + "/left/grid/2/name"));
        Assert.Equal("Welcome", Game.Text(View + "/right_gonggao/desc/label"));
        Assert.Equal("Welcome to the new servers. Log in every day for rewards.", Game.Text(View + "/right_gonggao/panel/gonggao"));
        Game.Click(View + "/left/grid/2");
        Assert.Equal("Update notes", Game.Text(View + "/right_gonggao/desc/label"));
        Assert.Equal("The king war now has a finals round.", Game.Text(View + "/right_gonggao/panel/gonggao"));
        Game.Click(View + "/btn_close");

        // Each press of btn_notice shows the next notice. The last entry, "|", is what the popup
        // shows once none are left: an empty title joined to an empty text.
        foreach (string notice in new string[] { "Recharge week|Recharge this week for extra rewards.",
            "Super gifts|New value packs are in the invest window.", "|" })
        {
            Game.Click("UIRoot/MainInterfaceView/btn_notice");
            Game.RunUntil(() => Shown(ActivityNoticeView.Instance.gameObject), "the notice popup");
            Assert.Equal(notice, Game.Text("UIRoot/ActivityNoticeView/titel") + "|" + Game.Text("UIRoot/ActivityNoticeView/scrollview/txt"));
            Game.Click("UIRoot/ActivityNoticeView/btn_close");
        }
    }

    [Fact]
    public void WeChatPaybackOnlyInTestModeAndCdKeyTabs()
    {
        // The payback tab is hidden with test mode off and shown with it on. SetTestMode waits
        // until ActivityMode agrees before the window opens.
        SetTestMode(false);
        Open(null);
        Assert.False(Game.Find<UIToggle>(View + "/left/grid/905tab_payback").gameObject.activeSelf);
        Game.Click(View + "/btn_close");
        SetTestMode(true);
        Open(null);
        Assert.True(Game.Find<UIToggle>(View + "/left/grid/905tab_payback").gameObject.activeSelf);
        // Right after opening, none of the six reward panels shows. The default tab is an
        // announcement, and Panels does not count its right_gonggao panel.
        Assert.Equal(string.Empty, Panels());

        Game.Click(View + "/left/grid/903tab_wx");
        Assert.Equal("wx", Panels());
        Assert.Equal("Follow our WeChat account and get a gift pack", Game.Text(View + "/desc/label"));
        Assert.Equal("2015.01.01~2030.01.01", Game.Text(View + "/right_wx/time"));
        Assert.Equal("One gift pack for each role", Game.Text(View + "/right_wx/rule"));
        Assert.Equal("100001x50 200001x2 200002x1",
            Goods(new int[] { 0, 1, 2 }.Select(i => Game.Find<ItemContainer>(View + "/right_wx/items/" + i))));
        Assert.False(Dot("903tab_wx"));

        Game.Click(View + "/left/grid/905tab_payback");
        Assert.Equal("payback", Panels());
        Assert.Equal("Test server payback: what you paid comes back as diamonds.", Game.Text(View + "/desc/label"));
        Game.Click(View + "/left/grid/906tab_cdkey");
        Assert.Equal("Enter a CD key to get its gift.", Game.Text(View + "/desc/label"));
        // Panels does not list the cdkey panel, so it is checked on its own, before and after
        // switching to the login tab.
        Assert.True(GameObject.Find(View + "/right_cdkey").activeSelf);
        Game.Click(View + "/left/grid/901tab_dl");
        Assert.False(GameObject.Find(View + "/right_cdkey").activeSelf);
        Assert.Equal("dl", Panels());
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void QqInviteShowsTheServersCount()
    {
        Game.ResetState(state => state["qqInviteCount"] = 7);
        Game.LogIn();
        Game.Click("UIRoot/MainInterfaceView/btn_qqinvite");
        // Both conditions are needed: Game.Text fails the test outright when the label does not
        // exist, and the count may arrive some frames after the view appears.
        Game.RunUntil(() => GameObject.Find("UIRoot/QQInviteFriendView/count") != null
            && Game.Text("UIRoot/QQInviteFriendView/count") == "Friends invited: 7", "the QQ invite count");
        Game.Click("UIRoot/QQInviteFriendView/btn_close");
    }

    [Fact]
    public void RefusedClaimShowsTheErrorAndChangesNothing()
    {
        Open(null);
        List<ActivityItem> rows = Rows("901tab_dl", 6);
        // The server state changes after the rows are drawn. The client still offers day 2, but
        // the server already holds it as claimed and refuses.
        Game.ResetState(state => state["loginGift"]["claimed"] = JsonMapper.ToObject("[1,2]"));
        // The message label is blanked first, so the wait below can match only the refusal and not
        // an earlier message with the same text.
        UILabel message = Message();
        rows[0].btn_get.gameObject.SendMessage("OnClick");
        Game.RunUntil(() => message.text == "Already claimed", "the error's word");
        // Twenty more frames let any late effect of the refused reply show. Only then are the row,
        // dot, alert, waiting view and server state checked as unchanged.
        Game.RunFrames(20);
        Assert.Equal("Day 2 [Get]", Show(rows[0]));
        Assert.True(Dot("901tab_dl"));
        Assert.False(CommonNewItemsAlertView.Instance.IsOpened);
        Assert.False(WaitingView.Instance.IsOpened);
        Assert.Equal("[1,2]", Server("loginGift", "claimed"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void ClaimingAnEarlierDayKeepsTheDotWhileALaterDayIsOpen()
    {
        Open(null);
        List<ActivityItem> rows = Rows("901tab_dl", 6);
        // Claiming day 2 first leaves day 3 offered, which keeps the dot on.
        Assert.Equal("100001x30 200001x2", Claim(rows[0], "Login gift received"));
        Assert.Equal("Day 2 Claimed", Show(rows[0]));
        Assert.Equal("Day 3 [Get]", Show(rows[1]));
        Assert.True(Dot("901tab_dl"));
        Game.Click(View + "/btn_close");
    }

    /// <summary>Resets the server's state, then opens the activity window from the main interface (closed first where a failed test left it open).</summary>
    private static void Open(Action<JsonData> change)
    {
        Game.ResetState(change);
        Game.LogIn();
        ActivityView.Instance.CloseView();
        Game.Click("UIRoot/MainInterfaceView/btn_activity");
        Game.RunUntil(() => Shown(ActivityView.Instance.gameObject) && !WaitingView.Instance.IsOpened, "the activity window");
        // The frame in which the window's tabs start and show only the panel of the tab that is on.
        Game.RunFrames(1);
    }

    /// <summary>Switches to a reward tab: the rows of its panel, once all count of them are made.</summary>
    private static List<ActivityItem> Rows(string tab, int count)
    {
        Game.Click(View + "/left/grid/" + tab);
        // The panel name is the tab name after "tab_". For "901tab_dl", IndexOf gives 3, plus 4 is
        // 7, and Substring(7) is "dl", so rows are read from right_dl/grid.
        string panel = "right_" + tab.Substring(tab.IndexOf("tab_") + 4);
        // Waiting for an exact count, not just any rows, keeps a half-built grid from being
        // returned. A grid that never reaches count fails the test.
        Game.RunUntil(() => Game.Rows<ActivityItem>(View + "/" + panel + "/grid").Count == count, count + " rows in " + panel);
        return Game.Rows<ActivityItem>(View + "/" + panel + "/grid");
    }

    private static string Show(ActivityItem row)
    {
        string button = row.btn_get.label.text;
        // An enabled button's label is bracketed and a disabled one's is not, e.g. "Day 3 [Get]"
        // against "Day 4 Not yet".
        return row.FindInChild<UILabel>("condition").text + " " + (row.btn_get.isEnabled ? "[" + button + "]" : button);
    }

    private static bool Dot(string tab)
    {
        return GameObject.Find(View + "/left/grid/" + tab + "/hhhd").activeSelf;
    }

    /// <summary>The reward panels that show, each by its tab's ending.</summary>
    private static string Panels()
    {
        // Endings are listed in this fixed order whatever the click order, and an empty string
        // means none shows. The cdkey and announcement panels are not included.
        return string.Join(" ", new string[] { "dl", "dj", "zl", "wx", "zx", "payback" }.Where(panel => GameObject.Find(View + "/right_" + panel).activeSelf));
    }

    private static bool Shown(GameObject go)
    {
        return go != null && go.activeSelf;
    }

    private static string Claim(ActivityItem row, string title)
    {
        // The row's button is already at hand, so OnClick goes to it directly rather than through
        // a path lookup as in Game.Click.
        row.btn_get.gameObject.SendMessage("OnClick");
        return Alert(title);
    }

    /// <summary>Waits for the new-items alert, checks its title, and returns its goods; closes it.</summary>
    internal static string Alert(string title)
    {
        Game.RunUntil(() => Shown(CommonNewItemsAlertView.Instance.gameObject) && !WaitingView.Instance.IsOpened, "the new-items alert");
        Assert.Equal(title, Game.Text("UIRoot/CommonNewItemsAlertView/title"));
        string goods = Goods(Game.Rows<ItemContainer>("UIRoot/CommonNewItemsAlertView/grid"));
        Game.Click("UIRoot/CommonNewItemsAlertView/btn_close");
        return goods;
    }

    internal static string Goods(IEnumerable<ItemContainer> slots)
    {
        // Each slot becomes goodsId, "x" and count, joined by spaces, e.g. "100001x40 200002x2".
        // No slots give an empty string.
        return string.Join(" ", slots.Select(slot => slot.goodsId + "x" + slot.count));
    }

    /// <summary>The label of the game's messages, blanked so that the next one can be told.</summary>
    internal static UILabel Message()
    {
        MessageManager.Show(string.Empty);
        return Game.Find<UILabel>("UIRoot/Message");
    }

    /// <summary>A part of the server's state, as JSON: path is member names and array indexes.</summary>
    internal static string Server(params object[] path)
    {
        // This is the same lock that ResetState and the tests take when they change State, held
        // for the whole walk.
        lock (Game.Server.Lock)
        {
            JsonData data = Game.Server.State;
            foreach (object key in path)
            {
                // Int keys index arrays, and every other key is cast to string as a member name.
                // So ("payActivities", 0, "rows", 1, "state") reads the second row of the first
                // activity, and a key of any other type throws InvalidCastException.
                data = key is int ? data[(int)key] : data[(string)key];
            }
            return data.ToJson();
        }
    }

    /// <summary>The server's test mode, asked again as on entering the game.</summary>
    private static void SetTestMode(bool on)
    {
        Game.ResetState(state => state["testMode"] = on);
        Game.LogIn();
        // LogIn does nothing when the main interface is already open, so the test mode has to be
        // asked for again here.
        ActivityMode.Instance.QueryTestMode();
        Game.RunUntil(() => ActivityMode.Instance.isTestMode == on, "the test mode");
    }
}
