/*
 * Drives the login flow through the UI: Game.ResetState seeds the server state, then the tests
 * click UIRoot paths and read labels back. OpenServerList starts the game, makes sure the login
 * view is open and all thirty server ids are known, then opens SelectServerView. Its out flag
 * records whether the helper opened the login view itself, so Close undoes only that opening.
 * Tests that change LoginView.Instance.Info or SelectServerMode.Instance.loginServerList restore
 * or clear them, because those singletons carry over from one test to the next.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Game.Module.Waiting;
using com.game.module.login;
using com.game.vo;
using LitJson;
using UnityEngine;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Paths are built by plain concatenation, so this prefix must keep its trailing slash.
    /// </summary>
    private const string List = "UIRoot/SelectServerView/";

    [Fact]
    public void EnterLogsInWithTheDefaultServerAndOpensTheMainInterface()
    {
        Game.ResetState();
        Game.LogIn();
        Assert.Equal("Aria", MeVo.instance.Name);
        Assert.Equal(35, MeVo.instance.Level);
        Assert.Equal(LoginView.Instance.Info.Id, MeVo.instance.serverId);
        Assert.Equal("Aria Lv.35", Game.Text("UIRoot/MainInterfaceView/role"));
    }

    [Fact]
    public void ServerListShowsPagesAndSlotsAndPickingALoggedInServerShowsItOnTheLoginView()
    {
        // Seeds the logged-in ids 28, 99 and 14. Id 99 is beyond the thirty servers and no slot
        // shows it, which is why only loginList slots 1 and 2 end up active.
        Game.ResetState(state => state["logined"] = JsonMapper.ToObject("[28, 99, 14]"));
        ServerInfo before = OpenServerList(out bool reopened);
        try
        {
            // The grid lays the tabs out by name (nothing is laid out in the stand-in).
            List<UIToggle> tabs = Game.Rows<UIToggle>(List + "left/Grid").OrderBy(tab => tab.name).ToList();
            Assert.Equal(new[] { "00000", "00001", "00002" }, tabs.Select(tab => tab.name));
            Assert.Equal(new[] { "19-30 Zones", "7-18 Zones", "1-6 Zones" }, tabs.Select(tab => NGUITools.FindInChild<UILabel>(tab.gameObject, "name").text));
            Assert.Equal(new[] { before.Id.ToString(), "29", "28" }, new[] { 0, 1, 2 }.Select(i => Game.Text(List + "firstList/" + i + "/id")));
            // Tab 00000 holds zones 30 down to 19, twelve slots in all, so slot 0 is server 30 and
            // slot 11 is server 19.
            AssertSlot("severList/0", "30", "Server 30", "[a3a3a3]Opening soon[-]", "icon_page_2");
            AssertSlot("severList/1", "29", "Server 29", "[FED600]New[-]", "icon_page_2");
            AssertSlot("severList/2", "28", "Server 28", "[03cc04]Recommended[-]", "icon_page_2");
            AssertSlot("severList/3", "27", "Server 27", "[db0d0d]Busy[-]", "icon_page_2");
            AssertSlot("severList/11", "19", "Server 19", "[03cc04]Normal[-]", "icon_page_2");

            Game.Click(List + "left/Grid/00001");
            // On the 7-18 tab the slots also count down from 18, so slot 4 is 18 - 4 = 14.
            AssertSlot("severList/4", "14", "Server 14", "[a3a3a3]Closed[-]", "icon_page_4");
            Game.Click(List + "left/Grid/00002");
            // The last tab holds only six zones, 6 down to 1, so slot 5 is server 1 and slot 6
            // stays hidden.
            Assert.Equal("1", Game.Text(List + "severList/5/id"));
            Assert.False(GameObject.Find(List + "severList/6").activeSelf);

            // The mode keeps the list an earlier test fetched: ticking fetches it only while it has none.
            SelectServerMode.Instance.loginServerList = null;
            // Because loginServerList was cleared just above, this click must fetch the logged-in
            // list from the server state seeded at the start.
            Game.Click(List + "logined");
            Game.RunUntil(() => GameObject.Find(List + "loginList/1").activeSelf, "the logged-in servers");
            AssertSlot("loginList/1", "28", "Server 28", "[03cc04]Recommended[-]", "icon_page_2");
            AssertSlot("loginList/2", "14", "Server 14", "[a3a3a3]Closed[-]", "icon_page_4");
            Assert.False(GameObject.Find(List + "loginList/3").activeSelf);
            // The waiting view must have closed again once the answer arrived.
            Assert.False(WaitingView.Instance.IsOpened);

            Game.Click(List + "loginList/1");
            // Picking a logged-in server closes the list window and sets LoginView.Instance.Info
            // to that server.
            Assert.Null(GameObject.Find("UIRoot/SelectServerView"));
            Assert.Equal(28, LoginView.Instance.Info.Id);
            Assert.Equal("28 Zone Server 28 [03cc04]Recommended[-]", Game.Text("UIRoot/LoginView/server/name"));
        }
        finally
        {
            // Entering in later tests uses the default server.
            LoginView.Instance.Info = before;
            // Refreshes the login view's server label from the restored Info.
            LoginView.Instance.SetCurrentServerInfo();
            Close(reopened);
        }
    }

    [Fact]
    public void LoggedInServersThatCannotBeFetchedShowTheNoListMessage()
    {
        Game.ResetState();
        OpenServerList(out bool reopened);
        // Cleared so the click has to fetch; the test then checks that the list is still null
        // after the failed fetch.
        SelectServerMode.Instance.loginServerList = null;
        // Rewriting the query path in settings.txt sends the fetch to /nolist, and Settings.With
        // restores the file even if the click throws.
        Settings.With("/logined?", "/nolist?", () =>
        {
            Game.Click(List + "logined");
            Game.RunUntil(() => !WaitingView.Instance.IsOpened, "the answer");
        });
        Assert.Equal("Could not get your server list", Game.Text("UIRoot/Message"));
        Assert.Null(SelectServerMode.Instance.loginServerList);
        Assert.False(GameObject.Find(List + "loginList/1").activeSelf);
        Game.Click(List + "btn_close");
        Close(reopened);
    }

    /// <summary>The server list opened from the login view; after login the login view is opened again as Main opens it.</summary>
    private static ServerInfo OpenServerList(out bool reopened)
    {
        Game.Start();
        // After a login the login view is closed, so reopened is true only then. Close relies on
        // this flag to undo only an opening this helper made.
        reopened = !LoginView.Instance.IsOpened;
        if (reopened)
        {
            LoginView.Instance.OpenView();
        }
        // The slot asserts rely on all thirty server ids, so the wait covers the id list as well
        // as the view.
        Game.RunUntil(() => LoginView.Instance.gameObject.activeSelf && SelectServerMode.Instance.serverIdList.Count == 30, "the login view");
        Game.Click("UIRoot/LoginView/btn_server");
        Game.RunUntil(() => GameObject.Find("UIRoot/SelectServerView") != null, "the server list");
        // Returns the server that was selected before any click, so callers can restore it
        // afterwards.
        return LoginView.Instance.Info;
    }

    private static void Close(bool reopened)
    {
        if (reopened)
        {
            LoginView.Instance.CloseView();
        }
    }

    private static void AssertSlot(string slot, string id, string name, string state, string icon)
    {
        Assert.True(GameObject.Find(List + slot).activeSelf, slot + " hidden");
        // Each slot has four labels, and qu repeats the id with " Zone" added: id 28 gives "28
        // Zone".
        Assert.Equal(new[] { id, name, id + " Zone", state }, new[] { "id", "name", "qu", "state" }.Select(label => Game.Text(List + slot + "/" + label)));
        Assert.Equal(icon, Game.Find<UISprite>(List + slot + "/icon").spriteName);
    }
}
