/*
 * Drives the invest window and the share reward through the Game helpers and the ActivityTests
 * helpers for messages, alerts, goods and server state. Open resets the state and logs in, then
 * calls InvestPlanControl's request methods through reflection because that type is internal to
 * the main code. It runs 30 frames so the replies land before the window opens. Tests press
 * buttons inside rows by child name and render each row, tab or gift as one string to compare. The
 * plan test changes the server state in place under its lock, without a reset, so the next request
 * sees the change.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.SDKManager;
using com.game;
using com.game.manager;
using com.game.module.InvestPlan;
using Com.Game.Module.CommonNewItemsAlert;
using UnityEngine;
using Xunit;

public class InvestPlanTests
{
    private const string View = "UIRoot/InvestPlanMainView";

    [Fact]
    public void PlanIsBoughtOnceTheVipAllowsAndRowsTheLevelReachesAreClaimed()
    {
        Open();
        // The button reads Buy only once the plan's info has arrived, so the rows are compared
        // after that.
        Game.RunUntil(() => Game.Text(View + "/investplan/head/btn_queding/label") == "Buy", "the plan's info");
        Assert.Equal("Needs VIP 2 or higher", Game.Text(View + "/investplan/head/info2"));
        Assert.Equal(new string[] { "Reach level 10 to claim 100001x300 Not yet", "Reach level 20 to claim 100001x400 Not yet",
            "Reach level 30 to claim 100001x500 Not yet", "Reach level 40 to claim 100001x600 Not yet",
            "Reach level 50 to claim 100001x1000 Not yet" }, PlanRows().Select(Show));

        UILabel message = ActivityTests.Message();
        Game.Click(View + "/investplan/head/btn_queding");
        Game.RunUntil(() => message.text == "VIP level too low", "the refusal");
        // A refused purchase leaves bought false on the server and keeps the button enabled for a
        // retry.
        Assert.Equal("false", ActivityTests.Server("investPlan", "bought"));
        Assert.True(Game.Find<Button>(View + "/investplan/head/btn_queding").isEnabled);

        // VIP is raised in place under the server's lock, without a reset, so the next buy request
        // is accepted.
        lock (Game.Server.Lock)
        {
            Game.Server.State["role"]["vip"] = 2;
        }
        Game.Click(View + "/investplan/head/btn_queding");
        Game.RunUntil(() => Game.Text(View + "/investplan/head/btn_queding/label") == "Bought", "the plan bought");
        Assert.Equal("Investment plan bought", message.text);
        Assert.False(Game.Find<Button>(View + "/investplan/head/btn_queding").isEnabled);
        List<Transform> rows = PlanRows();
        // After buying, the rows for levels 10 to 30 become claimable, the two higher ones stay
        // Not yet, and the plan's tab shows its dot.
        Assert.Equal(new string[] { "Reach level 10 to claim 100001x300 [Claim]", "Reach level 20 to claim 100001x400 [Claim]",
            "Reach level 30 to claim 100001x500 [Claim]", "Reach level 40 to claim 100001x600 Not yet",
            "Reach level 50 to claim 100001x1000 Not yet" }, rows.Select(Show));
        Assert.True(GameObject.Find(View + "/function/grid/0btn_tz/hhhd").activeSelf);

        // The plan rows' claim button is named btn_quxiao. The wait ends once the row's hasget
        // mark shows.
        Click(rows[1], "btn_quxiao");
        Game.RunUntil(() => Show(rows[1]).EndsWith("taken"), "the row taken");
        Assert.Equal("Reward claimed", message.text);
        // The server records the claimed row's id, 1002, for the second row.
        Assert.Equal("[1002]", ActivityTests.Server("investPlan", "claimed"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void RechargeActivityTabShowsItsRowsAndClaimsOne()
    {
        Open();
        GameObject tab = Tab("Recharge");
        // Recharge starts with a dot because its 300 row is claimable.
        Assert.True(tab.transform.Find("hhhd").gameObject.activeSelf);
        tab.SendMessage("OnClick");
        Assert.Equal("Recharge diamonds to earn rewards", Game.Text(View + "/activities/info"));
        Assert.Equal("Recharged so far: 300", Game.Text(View + "/activities/value"));
        List<Transform> rows = Rows("activities/items/grid");
        Assert.Equal(new string[] { "Recharge 100 Claimed", "Recharge 300 [Get]", "Recharge 1000 Not reached" }, rows.Select(Activity));

        Click(rows[1], "btn_get");
        Game.RunUntil(() => Activity(rows[1]) == "Recharge 300 Claimed", "the row claimed");
        // Claiming the only offered row turns the Recharge dot off, while Spend keeps its own dot.
        Assert.False(tab.transform.Find("hhhd").gameObject.activeSelf);
        Assert.True(Tab("Spend").transform.Find("hhhd").gameObject.activeSelf);
        Tab("Spend").SendMessage("OnClick");
        Assert.Equal("Spend diamonds to earn rewards", Game.Text(View + "/activities/info"));
        // This path reads the state of the second row of the first pay activity.
        Assert.Equal("2", ActivityTests.Server("payActivities", 0, "rows", 1, "state"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void SuperGiftTabsShowLimitsByVipBuyWithDiamondsOrGoToPay()
    {
        Open();
        Tab("Value Packs").SendMessage("OnClick");
        Assert.Equal("Packs paid with money", Game.Text(View + "/haoli/info"));
        List<Transform> rows = Rows("haoli/items/grid");
        // Each string holds the name, the value, the numtip text and its colour, then the button
        // label, or Sold out when btn_get is hidden.
        Assert.Equal(new string[] { "Small Pack 6 CNY VIP 0: 0/1 left red Sold out", "Big Pack 30 CNY VIP 1: 1/2 left green Claim",
            "Huge Pack 98 CNY VIP 2: 1/1 left red Buy" }, rows.Select(Gift));

        UILabel message = ActivityTests.Message();
        Click(rows[0], "btn_get");
        // This is asserted with no frames run, so the refusal for a row with none left happens
        // during the click itself.
        Assert.Equal("None left to buy", message.text);

        // PaySpy stands in for the SDK only around the click. The finally puts the saved manager
        // back even if the click throws.
        PaySpy spy = new PaySpy();
        SDKManager sdk = Main.MySDKManager;
        Main.MySDKManager = spy;
        try
        {
            Click(rows[2], "btn_get");
        }
        finally
        {
            Main.MySDKManager = sdk;
        }
        // After 20 frames the spy holds the product and amount, no alert is open, and the server's
        // count for the row is still 0.
        Game.RunFrames(20);
        Assert.Equal("Huge Pack 98", spy.Paid.productName + " " + spy.Paid.amount);
        Assert.False(CommonNewItemsAlertView.Instance.IsOpened);
        Assert.Equal("0", ActivityTests.Server("superGifts", 0, "rows", 2, "count"));

        Tab("Diamond Shop").SendMessage("OnClick");
        rows = Rows("haoli/items/grid");
        Assert.Equal(new string[] { "Bronze Chest 100 diamonds VIP 0: 3/3 left green Buy", "Silver Chest 500 diamonds VIP 2: 1/1 left red Buy" },
            rows.Select(Gift));
        Click(rows[0], "btn_get");
        Assert.Equal("200012x2", ActivityTests.Alert("Gift rewards received"));
        // Buying one Bronze Chest moves 3/3 left to 2/3 and moves the server's count for that row
        // from 0 to 1.
        Assert.Equal("Bronze Chest 100 diamonds VIP 0: 2/3 left green Buy", Gift(rows[0]));
        Assert.Equal("1", ActivityTests.Server("superGifts", 1, "rows", 0, "count"));
        Game.Click(View + "/btn_close");
    }

    [Fact]
    public void WindowOpenedBeforeTheSuperGiftsArriveShowsThePlanAndTheActivityTabs()
    {
        // Open(false) nulls HaoliInfo after the replies, as if the super gifts had not arrived.
        // Only the plan tab and the two activity tabs are then built.
        Open(false);
        Game.RunUntil(() => Game.Text(View + "/investplan/head/btn_queding/label") == "Buy", "the plan's info");
        Assert.Equal(new string[] { "Investment_plan", "Recharge", "Spend" }, Rows("function/grid").Select(tab => tab.GetComponentInChildren<UILabel>().text));
        Game.Click(View + "/btn_close");
        // The super gifts are asked for again so the mode is not left without them.
        Control("RequestHaoliInfo");
    }

    [Fact]
    public void FacebookShareRewardShowsTheNewItemsAlertOnce()
    {
        Game.ResetState();
        Game.LogIn();
        // The reward method is called with one byte argument. The first call brings the alert and
        // sets fbShared on the server.
        Control("GetFacebookReward", (byte)1);
        Assert.Equal("100001x20", ActivityTests.Alert("Share reward"));
        Assert.Equal("true", ActivityTests.Server("fbShared"));

        // A second call after the share is recorded shows no alert, even after 30 frames.
        Control("GetFacebookReward", (byte)1);
        Game.RunFrames(30);
        Assert.False(CommonNewItemsAlertView.Instance.IsOpened);
    }

    /// <summary>Resets the server's state, asks the activities and super gifts as on entering the game, and opens the invest window
    /// (closed first where a failed test left it open); without superGifts, as before the super gifts' answer has come.</summary>
    private static void Open(bool superGifts = true)
    {
        Game.ResetState();
        Game.LogIn();
        Control("RequestActivitiesInfo");
        Control("RequestHaoliInfo");
        // Thirty frames let both replies arrive before the window opens.
        Game.RunFrames(30);
        if (!superGifts)
        {
            object mode = Game.Internal("com.game.module.InvestPlan.InvestPlanMode");
            // HaoliInfo is a public property of the internal mode, so it is set to null through
            // reflection.
            mode.GetType().GetProperty("HaoliInfo").SetValue(mode, null);
        }
        InvestPlanMainView.Instance.CloseView();
        Game.Click("UIRoot/MainInterfaceView/btn_invest");
        Game.RunUntil(() => GameObject.Find(View + "/investplan") != null && GameObject.Find(View + "/investplan").activeSelf, "the invest window");
    }

    /// <summary>Calls InvestPlanControl, which is internal to the main code, as the login and the platform do.</summary>
    private static void Control(string method, params object[] args)
    {
        object control = Game.Internal("com.game.module.InvestPlan.InvestPlanControl");
        // GetMethod finds the method by name alone, and Invoke passes args as given.
        control.GetType().GetMethod(method).Invoke(control, args);
    }

    private static GameObject Tab(string name)
    {
        // First throws InvalidOperationException when no tab carries that label.
        return Rows("function/grid").First(tab => tab.GetComponentInChildren<UILabel>().text == name).gameObject;
    }

    private static List<Transform> Rows(string grid)
    {
        // Game.Rows<Transform> keeps every active child, since each child has a Transform.
        return Game.Rows<Transform>(View + "/" + grid);
    }

    private static List<Transform> PlanRows()
    {
        return Rows("investplan/scrollView/grid");
    }

    private static void Click(Transform row, string button)
    {
        row.Find(button).gameObject.SendMessage("OnClick");
    }

    private static string Text(Transform row, string label)
    {
        return row.Find(label).GetComponent<UILabel>().text;
    }

    private static string Show(Transform row)
    {
        Button button = row.Find("btn_quxiao").GetComponent<Button>();
        // A showing hasget mark wins over the button and gives "taken". Otherwise an enabled
        // button's label is bracketed.
        string state = row.Find("hasget").gameObject.activeSelf ? "taken" : button.isEnabled ? "[" + button.label.text + "]" : button.label.text;
        return Text(row, "condition") + " " + ActivityTests.Goods(new ItemContainer[] { row.Find("reward").GetComponent<ItemContainer>() }) + " " + state;
    }

    private static string Activity(Transform row)
    {
        Button button = row.Find("btn_get").GetComponent<Button>();
        return Text(row, "need") + " " + (button.isEnabled ? "[" + button.label.text + "]" : button.label.text);
    }

    private static string Gift(Transform row)
    {
        UILabel tip = row.Find("numtip").GetComponent<UILabel>();
        // Colours other than exact green or red are shown as Color's own string.
        string color = tip.color.Equals(Color.green) ? "green" : tip.color.Equals(Color.red) ? "red" : tip.color.ToString();
        string button = row.Find("btn_get").gameObject.activeSelf ? Text(row, "btn_get/label") : "Sold out";
        return Text(row, "name") + " " + Text(row, "value") + " " + tip.text + " " + color + " " + button;
    }

    /// <summary>The SDK stand-in, noting what it was asked to bill; it answers unpaid.</summary>
    private class PaySpy : SDKManager
    {
        public SDKPayData Paid;

        public override void SDKPay(SDKPayData payData)
        {
            Paid = payData;
            // The payment data is noted, then the call is passed on to the base SDKManager.
            base.SDKPay(payData);
        }
    }
}
