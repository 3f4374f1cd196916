using com.game.module.login;
using com.game.vo;
using Xunit;

public class LoginTests
{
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
}
