using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void TheLogoFadesInAndOutThenTheMainMenuOpens()
    {
        Load("Intro");
        UnityEngine.UI.Image logo = Find<IntroLoader>().logoImage;
        Step(30);
        Assert.InRange(logo.color.a, 0.3f, 0.7f);
        StepUntil(() => SceneManager.GetActiveScene().name == "Main Menu");
        Step(2);
        Assert.IsType<MainMenuMenu>(UIMenu.Top);
    }
}
