using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter output = new StringWriter();
	Host host;

	/// <summary>A new launch of the app on that scene, then the player's actions.</summary>
	void Launch(string scene, params string[] actions)
	{
		host = new Host(output, scene);
		Do(actions);
	}

	void Do(params string[] actions)
	{
		foreach (string action in actions)
			host.Do(action);
	}

	static GameObject Find(string name) { return GameObject.Find(name); }

	static string Label(string name) { return Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void FirstLaunchHoldsTheTermsUntilAgreed()
	{
		Launch("splash", "wait 12.5");
		Assert.Equal("splash", Application.loadedLevelName);
		Assert.True(Find("terms").activeSelf);

		Do("click iagree");
		Assert.Equal(1, PlayerPrefs.GetInt("terms"));
		Assert.Null(Find("terms"));
		Do("wait 2.4");
		Assert.Equal("splash", Application.loadedLevelName);
		Do("wait 0.2");
		Assert.Equal("loadingPage", Application.loadedLevelName);
	}

	[Fact]
	public void StartRunsFromTheSplashIntoLevelOne()
	{
		Launch("splash", "wait 1", "click iagree", "wait 3", "wait 11", "wait 0.1");
		Assert.Equal("gameScene", Application.loadedLevelName);
		Assert.Equal("149", Label("timer"));
		Assert.Contains("label timer: 149", output.ToString());
	}
}
