using Xunit;

/// <summary>Members that the first commit left empty, and the settings that Save dropped.</summary>
public class MendTests : SceneTest
{
    [Fact]
    public void KeyCLogsTheSlowMotionState()
    {
        Start();
        Assert.Contains("SLOMO CHECK - Time.timeScale = 1", Play("wait 0.5", "key C"));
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
