using System.Linq;
using UnityEngine;
using Xunit;

public class MainSceneTests
{
    [Fact]
    public void M1_FirstStartRunsTheStartupFlowAndLoadsTheLocalData()
    {
        Play.ToMenu();
        Assert.Null(Play.Popup("PopupPolicy(Clone)"));
        Assert.NotEqual("", Net_ST.I.LOADTEXT("LOGIN_UID", ""));
        Assert.Equal("false", Net_ST.I.LOADTEXT("IS_FIRST_PLAY", ""));
        Assert.True(STD.I.MAINMENU_POLICY);
    }
}
