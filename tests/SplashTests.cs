using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SplashTests
{
	static TimedScript Splash()
	{
		Engine.buildScene = scene =>
		{
			if (scene != "splash")
				return;
			TimedScript splash = new GameObject("splash").AddComponent<TimedScript>();
			splash.SceneName = "loadingPage";
			splash.terms = new GameObject("terms");
			splash.iagree = new GameObject("iagree");
			splash.link = new GameObject("link");
		};
		Engine.Launch("splash");
		return GameObject.Find("splash").GetComponent<TimedScript>();
	}

	static void Wait(float seconds)
	{
		for (int i = 0; i < seconds / 0.02f; i++)
			Engine.Frame();
	}

	[Fact]
	public void FirstLaunchHoldsTheTermsUntilAgreed()
	{
		TimedScript splash = Splash();
		Wait(12.5f);
		Assert.Equal("splash", Application.loadedLevelName);
		Assert.True(splash.terms.activeSelf);

		splash.iagree.SendMessage("OnClick");
		Assert.Equal(1, PlayerPrefs.GetInt("terms"));
		Assert.False(splash.terms.activeSelf);
		Wait(2.4f);
		Assert.Equal("splash", Application.loadedLevelName);
		Wait(0.2f);
		Assert.Equal("loadingPage", Application.loadedLevelName);
	}
}
