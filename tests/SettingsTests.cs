/*
 * Tests the system settings window: its toggles saved and read back, the account and password
 * actions routed to TestSdk, and line switching gated by level. Toggles names the checkboxes in a
 * fixed order. Shown reads them as a string of 1s and 0s in that order, and Change clicks some by
 * index, closes the window and returns the text saved under the SystemSetting key. OpenSettings
 * waits for the server's current-line answer, so reads made after it see the final label.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Game.Module.SystemSetting;
using com.game.consts;
using com.game.Public.LocalVar;
using Xunit;

public class SettingsTests
{
    private const string View = "UIRoot/SystemSettingView/";
    private const string Window = View + "window/";
    private const string Lines = View + "fenxian/scrollview/grid";

    /// <summary>
    /// Both Shown's digits and Change's indexes follow this order, so index 8 is ckbQuality_0 and
    /// index 9 is ckbQuality_1.
    /// </summary>
    private static readonly string[] Toggles = { "chkMusic", "chkAudio", "chkPlayer", "ckbOpenChat", "ckbWorldVoice",
        "ckbGuildVoice", "ckbTeamVoice", "ckbPrivateVoice", "ckbQuality_0", "ckbQuality_1" };

    [Fact]
    public void SettingsKeepTheirValuesWhenReopenedAndAfterARestart()
    {
        Game.ResetState();
        Game.LogIn();
        OpenSettings();
        Assert.Equal("Account ID: 10001", Game.Text(Window + "txt_userId"));
        Assert.Equal("Version: 1.0.0", Game.Text(Window + "txt_version"));
        // In the fresh state every toggle is on except ckbQuality_0, the ninth.
        Assert.Equal("1111111101", Shown());
        // Change returns the saved comma-separated text, which has nine values here against ten
        // toggles.
        Assert.Equal("0,0,1,1,0,1,0,1,0", Change(0, 1, 2, 3, 4, 6, 8));

        // A new start of the program has the mode's first values; the saved ones are read back.
        SystemSettingMode mode = SystemSettingMode.Instance;
        // The mode's fields are set to other values here, but reopening shows the saved settings.
        // WorldVoice and TeamVoice are set true yet show off.
        mode.SceneVolumn = 50;
        mode.EffectVolumn = 70;
        mode.HidePlayer = mode.HideMainViewChat = false;
        mode.WorldVoice = mode.TeamVoice = true;
        mode.GameQuality = SystemSettingMode.GAME_QUALITY_GOOD;
        OpenSettings();
        Assert.Equal("0000010110", Shown());
        // Clicking guild voice (5) and private voice (7) turns them off again.
        Assert.Equal("0,0,1,1,0,0,0,0,0", Change(5, 7));
    }

    [Fact]
    public void ChangeAccountReachesTheSdkAndThePasswordIsCheckedFirst()
    {
        Game.ResetState();
        Game.LogIn();
        using TestSdk sdk = new TestSdk();
        OpenSettings();
        // On the default channel only the change-account button is shown, and clicking it calls
        // SDKUserCenter once.
        Assert.False(Entering.Shown(Window + "btn_chg_psw"));
        Game.Click(Window + "BtnChangeAccount");
        Assert.Equal(1, sdk.UserCentres);
        Game.Click(Window + "btn_close");

        sdk.Channel(GameConst.SDK_OFFICIAL_ENGLISH);
        OpenSettings();
        // The English channel swaps that button for the password button.
        Assert.False(Entering.Shown(Window + "BtnChangeAccount"));
        Game.Click(Window + "btn_chg_psw");
        Assert.True(Entering.Shown(View + "password"));
        // Each entry is old|new|confirm. The first four are rejected in turn, and only "a|b|b"
        // reaches CallChgPswApi, recorded as "change a to b".
        foreach (string typed in new string[] { "|b|b", "a||b", "a|b|", "a|b|c", "a|b|b" })
        {
            Game.Find<UIInput>(View + "password/inp_oldpsw").value = typed.Split('|')[0];
            Game.Find<UIInput>(View + "password/inp_psw").value = typed.Split('|')[1];
            Game.Find<UIInput>(View + "password/inp_psw_confirm").value = typed.Split('|')[2];
            Game.Click(View + "password/btn_change");
        }
        Assert.Equal(new string[] { "old password is empty", "new password is empty", "new password is empty",
            "two new password is not same", "change a to b" }, sdk.Eng.Calls);
        Game.Click(View + "password/bg/btn_close");
        Assert.False(Entering.Shown(View + "password"));
        Assert.True(Entering.Shown("UIRoot/SystemSettingView"));
        Game.Click(Window + "btn_close");
    }

    [Fact]
    public void LinesOpenAtLevelFortyAndSwitchingClosesTheWindows()
    {
        try
        {
            // Level 39 is one short of the 40 that lines need.
            Entering.Enter(state => state["role"]["level"] = 39);
            OpenSettings();
            Game.Click(Window + "fenxianButton");
            Assert.Equal("Reach level 40 to change lines", Game.Text("UIRoot/Message"));
            Assert.False(Entering.Shown(View + "fenxian"));
            Game.Click(Window + "btn_close");

            Entering.Enter(state => state["role"]["level"] = 40);
            OpenSettings();
            Game.Click(Window + "fenxianButton");
            Assert.Equal(new string[] { "1 line", "2 line", "3 line" }, LineRows());
            // Row 000 is the line the role is already on.
            Game.Click(Lines + "/000");
            Assert.Equal("You are on this line already", Game.Text("UIRoot/Message"));
            // The mall is opened first so the switch can be seen closing it as well.
            Game.Click("UIRoot/MainInterfaceView/btn_mall");
            Game.RunUntil(() => Entering.Shown("UIRoot/MallMainView"), "the mall");
            Game.Click(Lines + "/001");
            Game.RunUntil(() => Game.Text("UIRoot/Message") == "Switched to line 2 successfully", "the line switched");
            Assert.False(Entering.Shown("UIRoot/SystemSettingView"));
            Assert.False(Entering.Shown("UIRoot/MallMainView"));
            Assert.True(Entering.Shown("UIRoot/MainInterfaceView"));
            lock (Game.Server.Lock)
            {
                Assert.Equal(102, (int)Game.Server.State["lines"]["current"]);
            }

            OpenSettings();
            Assert.Equal("2 (current line)", Game.Text(Window + "fenxianButton/Label"));
            Game.Click(Window + "fenxianButton");
            Assert.Equal(new string[] { "1 line", "2 line", "3 line" }, LineRows());
            Game.Click(Window + "btn_close");
        }
        finally
        {
            // Entering with no change restores the default level for later tests.
            Entering.Enter(null);
        }
    }

    /// <summary>Opens the window, once the server's answer named the current line.</summary>
    private static void OpenSettings()
    {
        Game.Click("UIRoot/MainInterfaceView/btn_setting");
        // The label ends with "(current line)" only after the server has answered, so waiting for
        // it avoids reading a stale label.
        Game.RunUntil(() => Entering.Shown("UIRoot/SystemSettingView") && Game.Text(Window + "fenxianButton/Label").EndsWith("(current line)"), "the settings");
    }

    /// <summary>Clicks the toggles, closes the window, and gives what it saved.</summary>
    private static string Change(params int[] toggles)
    {
        foreach (int toggle in toggles)
        {
            Game.Click(Window + Toggles[toggle]);
        }
        Game.Click(Window + "btn_close");
        // Read after btn_close, the click that is followed by the saved text.
        return LocalVarManager.GetString("SystemSetting", string.Empty);
    }

    /// <summary>Each toggle on (1) or off (0).</summary>
    private static string Shown()
    {
        return string.Concat(Toggles.Select(toggle => Game.Find<UIToggle>(Window + toggle).value ? "1" : "0"));
    }

    private static List<string> LineRows()
    {
        Assert.True(Entering.Shown(View + "fenxian"));
        // Row texts come from each Button's label, one per line.
        return Game.Rows<Button>(Lines).Select(row => row.label.text).ToList();
    }
}
