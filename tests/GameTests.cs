using System;
using System.IO;
using System.Reflection;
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

	static VehicleController Car() { return Find("car").GetComponent<VehicleController>(); }

	[Fact]
	public void SteeringWheelTurnsTheFrontWheelsAndSpringsBack()
	{
		Launch("gameScene", "wait 0.1", "press steer -300 -100", "drag -200 -200", "wait 0.02");
		Assert.Equal(-90, Find("steer").transform.rotation.eulerAngles.z);
		Assert.Equal(90f / 500 * 15, Car().wheelFL.steerAngle, 3);

		for (int step = 1; step <= 72; step++)
		{
			double turn = (90 + 10 * step) * Math.PI / 180;
			Do(FormattableString.Invariant($"drag {-300 + 100 * Math.Sin(turn)} {-200 + 100 * Math.Cos(turn)}"));
		}
		Do("wait 0.02");
		Assert.Equal(-500, Find("steer").transform.rotation.eulerAngles.z);
		Assert.Equal(15, Car().wheelFR.steerAngle, 3);

		Do("release steer", "wait 1");
		Assert.Equal(0, Find("steer").transform.rotation.eulerAngles.z);
		Assert.Equal(0, Car().wheelFL.steerAngle);
	}

	[Fact]
	public void WheelModelsSitOnTheirSuspension()
	{
		Launch("gameScene", "wait 0.02");
		Car().wheelRR.transform.localPosition = new Vector3(0.8f, 2, -1.3f);
		Do("wait 0.02");
		Assert.Equal(0.4f, Car().wheelFLTrans.position.y, 3);
		Assert.Equal(1.8f, Car().wheelRRTrans.position.y, 3);
	}

	[Fact]
	public void PedalsDriveAndBrakeTheCar()
	{
		Launch("gameScene", "pref snd 1", "wait 0.1", "press acciBtn 0 0", "wait 0.02");
		Assert.Equal(Car().maxTorque, Car().wheelRL.motorTorque);
		Do("release acciBtn", "wait 0.02");
		Assert.Equal(0, Car().wheelRR.motorTorque);

		Do("click garebase", "press acciBtn 0 0", "wait 0.02");
		Assert.Equal(-Car().maxTorque, Car().wheelRR.motorTorque);
		Do("release acciBtn", "click garebase", "rpm 500", "wait 0.02", "press brkBtn 0 0", "wait 0.02");
		Assert.Equal(50 + 72, Car().wheelRL.brakeTorque);
		Assert.True(Find("breaksnd").GetComponent<AudioSource>().isPlaying);

		Do("release brkBtn", "rpm 1500", "press acciBtn 0 0", "wait 0.02");
		Assert.Equal(0, Car().wheelRL.motorTorque);
	}

	[Fact]
	public void RunningIntoABlockCrashes()
	{
		Launch("gameScene", "wait 0.1", "hit ground", "wait 0.02");
		Assert.Null(Find("scorePanel"));
		Assert.Equal(0, GameConstant.finishType);

		Do("hit block", "wait 3");
		Assert.NotNull(Find("scorePanel/crashScr"));
		Assert.True(Find("car").rigidbody.isKinematic);
		Assert.Equal(1, GameConstant.finishType);
		Assert.Equal("149", Label("timer"));
	}

	[Fact]
	public void EnteringTheParkWinsTheLevel()
	{
		Launch("gameScene", "pref snd 1", "pref level 1", "wait 0.1", "enter park", "wait 0.02");
		Assert.NotNull(Find("scorePanel/winnerScr"));
		Assert.NotNull(Find("nextBtn"));
		Assert.True(Find("car").rigidbody.isKinematic);
		Assert.Equal("3||||||||", PlayerPrefs.GetString("starData"));
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
		Assert.Equal(2, GameConstant.levelNo);

		Launch("gameScene", "pref snd 1", "pref level 5");
		GameConstant.levelNo = 2;
		Do("wait 0.1", "enter park", "wait 0.02");
		Assert.Equal(5, PlayerPrefs.GetInt("level"));

		Launch("gameScene", "pref snd 1", "pref level 9");
		GameConstant.levelNo = 9;
		Do("wait 0.1", "enter park", "wait 0.02");
		Assert.True(Find("gameFinishSnd").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(1, GameConstant.levelNo);
		Assert.Null(Find("nextBtn"));
	}

	[Fact]
	public void StarsFollowTheSecondsLeft()
	{
		Launch("gameScene", "pref snd 1");
		GameConstant.levelNo = 2;
		Do("wait 0.1");
		VehicleUI ui = Find("ui").GetComponent<VehicleUI>();
		// Level 2 has 140 s; 140 / 3 is 46 in integer division, the band's width.
		foreach ((int left, string stars) in new[] { (46, "1"), (47, "2"), (92, "2"), (93, "3") })
		{
			PlayerPrefs.SetString("starData", "1|1|1|1|1|1|1|1|1");
			typeof(VehicleUI).GetMethod("postStarData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ui, new object[] { left });
			Assert.Equal("1|" + stars + "|1|1|1|1|1|1|1", PlayerPrefs.GetString("starData"));
		}
	}
}
