/*
 * Covers the mall's pay list and the path from a row click to the platform SDK, plus the Entering
 * helpers that the settings tests also use. Entering.Enter comes back into the game through the
 * login view after rewriting the server state, so the role, VIP and pay values in a test come from
 * its change. TestSdk installs itself as Main.MySDKManager and as the English SDK instance when it
 * is made, and it records every pay, optionally answering it with RetCode. Dispose puts fresh
 * managers back and clears the channel and run mode, so each test holds it in a using. Kept,
 * Credit and Confirmed read the device-stored order keys and the server state to show what a pay
 * changed.
 */
using System;
using System.Collections.Generic;
using Assets.Plugins.SDKManager;
using Assets.Scripts.com.game.module.KingWar;
using Com.Game;
using com.game;
using com.game.consts;
using com.game.module.login;
using com.game.module.Mall;
using com.game.Public.LocalVar;
using com.game.start;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>Shared by the mall, settings and king war tests.</summary>
public static class Entering
{
    /// <summary>
    /// Enters the game again through the login view (the harness logs in once), so that what the server
    /// sends on entering comes from the state as changed, with no king war result unless change adds one.
    /// </summary>
    public static void Enter(Action<JsonData> change)
    {
        // The login comes before the state reset, so the views it opened have loaded and any king
        // war alert it raised can be closed before the game is entered again.
        Game.LogIn();
        Game.RunUntil(() => !WWW.Busy(3), "the views loading");
        Game.RunFrames(3);
        // The alert appears only when a king war result was sent. Closing it here keeps it from
        // staying open across the new entry.
        if (GameObject.Find("UIRoot/KingWarAlert") != null)
        {
            Game.Click("UIRoot/KingWarAlert/window/btn_close");
        }
        Game.ResetState(state =>
        {
            // The result is cleared before change runs, so a change can still add one.
            state["kingWar"]["result"] = null;
            change?.Invoke(state);
        });
        // Entering is detected by MyPrimaryInfo being replaced with a new object, so the reference
        // from before is kept for the comparison below.
        object last = KingWarMode.Instance.MyPrimaryInfo;
        LoginView.Instance.OpenView();
        Game.Click("UIRoot/LoginView/btn_enter");
        Game.RunUntil(() => KingWarMode.Instance.MyPrimaryInfo != last && !WWW.Busy(3), "entering the game");
        Game.RunFrames(3);
    }

    public static bool Shown(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null && go.activeSelf;
    }
}

/// <summary>
/// The platform's SDKs (made after the game started) until disposed: pays are kept and answered
/// with RetCode (null: the stand-in's unpaid answer).
/// </summary>
public class TestSdk : SDKManager, IDisposable
{
    /// <summary>
    /// Holds every payData passed to SDKPay, in order, whether or not it was answered.
    /// </summary>
    public readonly List<SDKPayData> Pays = new List<SDKPayData>();
    public readonly English Eng = new English();
    /// <summary>
    /// When null, SDKPay hands the pay on to the base SDKManager. Any other value is answered at
    /// once through payCallback with this retCode.
    /// </summary>
    public string RetCode;
    /// <summary>
    /// Counts SDKUserCenter calls, which do nothing else here.
    /// </summary>
    public int UserCentres;

    /// <summary>
    /// Records tips, password changes and inventory queries as text in Calls. The settings tests
    /// read the password check messages from the ShowTip entries.
    /// </summary>
    public class English : EngAndroidSDKManager
    {
        public readonly List<string> Calls = new List<string>();

        public override void ShowTip(string tip)
        {
            Calls.Add(tip);
        }

        public override void CallChgPswApi(string oldPassword, string newPassword)
        {
            Calls.Add("change " + oldPassword + " to " + newPassword);
        }

        public override void QueryInventory()
        {
            Calls.Add("query");
        }
    }

    public TestSdk()
    {
        // The SDK is installed on construction, so anything clicked after new TestSdk() routes its
        // pays and account calls here.
        Main.MySDKManager = this;
        EngAndroidSDKManager.SetInstance(Eng);
    }

    /// <summary>The channel, as the platform sets it.</summary>
    public void Channel(string type)
    {
        // The same channel goes into both AppStart.SDKType and this manager's SDKType; Dispose
        // clears AppStart.SDKType again.
        AppStart.SDKType = SDKType = type;
    }

    public override void SDKPay(SDKPayData payData)
    {
        Pays.Add(payData);
        if (RetCode == null)
        {
            base.SDKPay(payData);
            return;
        }
        // The answer carries retCode from RetCode and saveNum as the amount's text, for example
        // "68" for the 68 row.
        JsonData answer = new JsonData();
        answer["retCode"] = RetCode;
        answer["saveNum"] = payData.amount.ToString();
        payCallback(answer);
    }

    public override void SDKUserCenter()
    {
        UserCentres++;
    }

    public void Dispose()
    {
        // Run mode 1 is restored because the order test sets it to 0 for the test pay. The default
        // managers stop later tests from reaching this SDK.
        AppStart.SDKType = null;
        AppStart.RunMode = 1;
        Main.MySDKManager = new SDKManager();
        EngAndroidSDKManager.SetInstance(new EngAndroidSDKManager());
    }
}

public class MallTests
{
    private const string Pay = "UIRoot/MallMainView/pay/";
    private const string Grid = Pay + "scrollView/grid";
    /// <summary>
    /// Device keys that hold pending orders and their money as '#'-joined lists, kept in step:
    /// "pay-10001-1#pay-10001-2" goes with "6#30".
    /// </summary>
    private const string Orders = "Tencent_Pay_Order_List";
    private const string Moneys = "Tencent_Pay_Money_List";

    [Fact]
    public void PayListShowsTheRowsOfThePayModeAndTheVipProgress()
    {
        Entering.Enter(null);
        OpenMall();
        // Rows are named mode_amount. In pay mode 1 that gives 1_6 to 1_648 plus the month card
        // 1_25, and "hot" marks rows whose tj child is active.
        Assert.Equal(new string[]
        {
            "1_6|60 diamonds|6 CNY|[03cc04]First pay: +60 bonus diamonds", "1_30|300 diamonds|30 CNY|",
            "1_68|680 diamonds|68 CNY|[03cc04]First pay: +680 bonus diamonds|hot", "1_128|1280 diamonds|128 CNY|Bonus: +100 diamonds",
            "1_328|3280 diamonds|328 CNY|Bonus: +300 diamonds|hot", "1_648|6480 diamonds|648 CNY|Bonus: +800 diamonds",
            "1_25|Month card: 250 diamonds|25 CNY|[03cc04]Diamonds every day for 30 days[-]",
        }, Rows());
        // The role is VIP 1 with 50 of 100 experience, so it needs 100 - 50 = 50 CNY more and the
        // slider sits at 50/100 = 0.5.
        Assert.Equal("Pay [03cc04]50[-] CNY more to reach VIP 2", Game.Text(Pay + "vip/recharge_tips"));
        Assert.Equal("50/100", Game.Text(Pay + "vip/exp_progress_bar/progress_value"));
        Assert.Equal(0.5f, Game.Find<UISlider>(Pay + "vip/exp_progress_bar").value);

        Game.Click(Pay + "vip/btn_vip");
        Game.RunUntil(() => Entering.Shown("UIRoot/VIPView"), "the VIP view");
        Assert.False(Entering.Shown("UIRoot/MallMainView"));
        Assert.Equal("VIP1 50/100", Game.Text("UIRoot/VIPView/level") + " " + Game.Text("UIRoot/VIPView/exp"));
        Game.Click("UIRoot/VIPView/btn_close");

        // The pay mode is static, so finally puts it back; otherwise later tests would see the
        // mode 2 rows.
        MallMainView.currSelectPayMode = MONEY_PAY_MODE.Other;
        try
        {
            OpenMall();
            Assert.Equal(new string[] { "2_30|300 diamonds|30 CNY|Bonus: +30 diamonds", "2_98|980 diamonds|98 CNY|Bonus: +100 diamonds|hot" }, Rows());
            // Unity's object-to-bool conversion is false for a destroyed object, so this fails if
            // any row of the earlier list is left in the grid.
            Assert.All(Game.Rows<Button>(Grid), row => Assert.True(row, "a destroyed row"));
        }
        finally
        {
            MallMainView.currSelectPayMode = MONEY_PAY_MODE.Normal;
            Game.Click("UIRoot/MallMainView/btn_close");
        }
    }

    [Fact]
    public void TopVipLevelAndARunningMonthCard()
    {
        Entering.Enter(state =>
        {
            // VIP 10 with 60000 experience is the top level, so the tips say so and the bar is
            // full.
            state["role"]["vip"] = 10;
            state["role"]["vipExp"] = 60000;
            // With four days left the month card cannot be bought; the second entry, with three
            // days, shows that it can then.
            state["pay"]["monthCardDays"] = 4;
        });
        try
        {
            using TestSdk sdk = new TestSdk();
            OpenMall();
            Assert.Equal("Highest VIP level reached", Game.Text(Pay + "vip/recharge_tips"));
            Assert.Equal(1f, Game.Find<UISlider>(Pay + "vip/exp_progress_bar").value);
            Game.Click(Grid + "/1_25");
            Assert.Equal("Your month card is still running", Game.Text("UIRoot/Message"));
            // The refused click never reaches the SDK.
            Assert.Empty(sdk.Pays);
            Game.Click("UIRoot/MallMainView/btn_close");

            Entering.Enter(state => state["pay"]["monthCardDays"] = 3);
            OpenMall();
            Game.Click(Grid + "/1_25");
            // The month card row pays 25.
            Assert.Equal(25, Assert.Single(sdk.Pays).amount);
            Game.Click("UIRoot/MallMainView/btn_close");
        }
        finally
        {
            // Entering with no change puts the default VIP and month card back for later tests.
            Entering.Enter(null);
        }
    }

    [Fact]
    public void ARowGoesThroughGoToPayToTheSdkOfEachChannel()
    {
        Game.ResetState();
        Game.LogIn();
        using TestSdk sdk = new TestSdk();
        string before = Credit();
        OpenMall();
        Game.Click(Grid + "/1_68");
        SDKPayData paid = Assert.Single(sdk.Pays);
        // For row 1_68 the pay carries amount 68, product diamond_68, 680 diamonds, role 10001 and
        // payMode 1.
        Assert.Equal("68 diamond_68 680 680 Diamonds 10001 1", paid.amount + " " + paid.productId + " " + paid.productNum + " "
            + paid.productName + " " + paid.roleId + " " + paid.payMode);
        // RetCode is null, so base.SDKPay handles the pay. Twenty frames later neither the
        // server's role and pay data nor the kept orders have changed.
        Game.RunFrames(20);
        Assert.Equal(before, Credit());
        Assert.Equal(string.Empty, Kept(Orders));
        Game.Click("UIRoot/MallMainView/btn_close");

        sdk.Channel(GameConst.SDK_OFFICIAL_ENGLISH);
        OpenMall();
        // On this channel prices are shown in dollars: the 68 row reads $0.68.
        Assert.Equal("$0.68", Game.Text(Grid + "/1_68/price"));
        Game.Click(Grid + "/1_68");
        // On this channel a click first opens the pay channel choice. The SDK sees the second pay
        // only after btn_google is clicked.
        Game.RunUntil(() => Entering.Shown("UIRoot/PaySelectView"), "the pay channel choice");
        Assert.Single(sdk.Pays);
        Game.Click("UIRoot/PaySelectView/btn_google");
        Assert.False(Entering.Shown("UIRoot/PaySelectView"));
        Assert.Equal("google USD", sdk.Pays[1].channel + " " + sdk.Pays[1].extInfo);

        // Channels paying against the server's order ask for it first.
        sdk.Channel(SDKChannelConstants.SDK_JINGLI);
        Game.Click(Grid + "/1_68");
        // This pay reaches the SDK only after the server's order arrives, hence the wait; extInfo
        // then carries that order id.
        Game.RunUntil(() => sdk.Pays.Count == 3, "the pay with the server's order");
        Assert.Equal("order-10001-1", sdk.Pays[2].extInfo);
        Game.Click("UIRoot/MallMainView/btn_close");
    }

    [Fact]
    public void APaidTencentOrderIsKeptUntilTheServerConfirmsIt()
    {
        Game.ResetState();
        Game.LogIn();
        using TestSdk sdk = new TestSdk();
        sdk.Channel(SDKChannelConstants.SDK_YINGYONGBAO);
        // RetCode "0" answers each pay at once as paid on this channel.
        sdk.RetCode = "0";
        OpenMall();
        Game.Click(Grid + "/1_68");
        // The order is kept on the device before the server confirms it. Its id is "pay-", then
        // the role 10001, then fourteen digits.
        string order = Kept(Orders);
        Assert.Matches("^pay-10001-[0-9]{14}$", order);
        Assert.Equal("68", Kept(Moneys));
        // Once the server confirms the order, the kept key is emptied and the server records the
        // order id with its money.
        Game.RunUntil(() => Kept(Orders) == string.Empty, "the order cleared");
        Assert.Equal(new string[] { order + " 68" }, Confirmed());
        Game.Click("UIRoot/MallMainView/btn_close");

        // Orders whose answer never came are sent again on entering the game.
        LocalVarManager.SetString(Orders, "pay-10001-1#pay-10001-2");
        // Two orders are left pending as if their answers never came. The keys split on '#' in
        // step, so pay-10001-1 pairs with 6 and pay-10001-2 with 30.
        LocalVarManager.SetString(Moneys, "6#30");
        Entering.Enter(null);
        Game.RunUntil(() => Kept(Orders) == string.Empty, "the orders cleared");
        Assert.Equal(string.Empty, Kept(Moneys));
        Assert.Equal(new string[] { "pay-10001-1 6", "pay-10001-2 30" }, Confirmed());

        // TestPay has no caller, and PayView is internal.
        object view = Game.Internal("com.game.module.Mall.PayView");
        // TestPay is found by reflection on the runtime type of the internal view.
        Action testPay = () => view.GetType().GetMethod("TestPay").Invoke(view, null);
        sdk.RetCode = null;
        testPay();
        // The test pay has amount 0 and gives 10 diamonds. It is Pays[1] because Pays[0] is the 68
        // row bought above.
        Assert.Equal("0 10 Diamonds", sdk.Pays[1].amount + " " + sdk.Pays[1].productNum + " " + sdk.Pays[1].productName);
        // Run mode 0 turns test pay off, so the SDK gets no further pay and the count stays at 2.
        AppStart.RunMode = 0;
        testPay();
        Assert.Equal("Test pay is off in this mode", Game.Text("UIRoot/Message"));
        Assert.Equal(2, sdk.Pays.Count);

        // GetOrderList: on an English channel entering asks the store for unfinished purchases.
        Assert.Empty(sdk.Eng.Calls);
        // Only entering on the English channel queries the store; the earlier entries on another
        // channel left Calls empty.
        sdk.Channel(GameConst.SDK_OFFICIAL_ENGLISH);
        Entering.Enter(null);
        Assert.Equal("query", Assert.Single(sdk.Eng.Calls));
    }

    private static void OpenMall()
    {
        Game.Click("UIRoot/MainInterfaceView/btn_mall");
        Game.RunUntil(() => Entering.Shown("UIRoot/MallMainView"), "the mall");
    }

    /// <summary>Each row: name, price, words, hot mark.</summary>
    private static List<string> Rows()
    {
        List<string> rows = new List<string>();
        // Each row becomes its Button name followed by its name, price and desc labels, joined by
        // '|', with "|hot" added when the tj child is active.
        foreach (Button row in Game.Rows<Button>(Grid))
        {
            string text = row.name;
            foreach (string part in new string[] { "name", "price", "desc" })
            {
                text += "|" + row.transform.Find(part).GetComponent<UILabel>().text;
            }
            rows.Add(text + (row.transform.Find("tj").gameObject.activeSelf ? "|hot" : string.Empty));
        }
        return rows;
    }

    /// <summary>The orders kept on the device.</summary>
    private static string Kept(string key)
    {
        // A missing key reads as empty, so an empty string means no pending orders.
        return LocalVarManager.GetString(key, string.Empty);
    }

    private static string Credit()
    {
        lock (Game.Server.Lock)
        {
            // Role and pay JSON are read together under the server lock and compared as text
            // before and after a pay, which shows that nothing was credited.
            return Game.Server.State["role"].ToJson() + Game.Server.State["pay"].ToJson();
        }
    }

    private static List<string> Confirmed()
    {
        List<string> orders = new List<string>();
        lock (Game.Server.Lock)
        {
            foreach (JsonData order in Game.Server.State["pay"]["confirmed"])
            {
                // Each confirmed entry becomes "billno money", for example "pay-10001-1 6".
                orders.Add((string)order["billno"] + " " + (long)order["money"]);
            }
        }
        return orders;
    }
}
