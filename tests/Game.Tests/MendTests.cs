using System.Reflection;
using Xunit;

/// <summary>Members that the first commit left empty, and the settings that Save dropped.</summary>
public class MendTests : SceneTest
{
    [Fact]
    public void OpeningAScreenHidesTheCheckpointFlag()
    {
        Start();
        FieldInfo isShowingCP = typeof(GameManager).GetField("isShowingCP", BindingFlags.Instance | BindingFlags.NonPublic);
        Play("wait 0.5");
        Assert.True((bool)isShowingCP.GetValue(Find<GameManager>()));

        Play("tap ClickOpenSettings");
        Assert.False((bool)isShowingCP.GetValue(Find<GameManager>()));
    }

    [Fact]
    public void KeyCLogsTheSlowMotionState()
    {
        Start();
        Assert.Contains("SLOMO CHECK - Time.timeScale = 1", Play("wait 0.5", "key C"));
        Assert.Contains("SLOMO CHECK - Time.timeScale = 0.1", Play("key S", "key C"));
    }

    [Fact]
    public void HapticsAndSoundChoicesSurviveTheNextStart()
    {
        Start();
        Play("wait 0.5", "tap ClickOpenSettings", "tap Click_HapticsButton", "tap Click_voidButton", "tap ClickCloseSettings");

        GameManager.hapticsDisabled = false;
        GameManager.VoiceDisabled = false;
        Start();
        Play("wait 0.5");
        Assert.True(GameManager.hapticsDisabled);
        Assert.True(GameManager.VoiceDisabled);
        Assert.False(Find<GameManager>().audiosource1.enabled);
    }
}
