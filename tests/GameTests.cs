using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// One transcript for the whole test: the output of every Launch in it builds up here, so
	/// Contains checks look across all of them.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	Host host;

	/// <summary>A new launch of the app on that scene, then the player's actions.</summary>
	void Launch(string scene, params string[] actions)
	{
		// The old host is dropped; the new one empties the previous scene as it loads this one.
		host = new Host(output, scene);
		Do(actions);
	}

	void Do(params string[] actions)
	{
		foreach (string action in actions)
			host.Do(action);
	}

	/// <summary>
	/// Only active objects are found, so Assert.Null on it means the object is hidden or absent.
	/// </summary>
	static GameObject Find(string name) { return GameObject.Find(name); }

	/// <summary>
	/// Throws, failing the test, if the named label isn't active.
	/// </summary>
	static string Label(string name) { return Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void FirstLaunchHoldsTheTermsUntilAgreed()
	{
		// 12.5 s is 625 frames, and the splash still waits while the terms stay up.
		Launch("splash", "wait 12.5");
		Assert.Equal("splash", Application.loadedLevelName);
		Assert.True(Find("terms").activeSelf);

		Do("click iagree");
		Assert.Equal(1, PlayerPrefs.GetInt("terms"));
		Assert.Null(Find("terms"));
		// The two waits straddle the load, which must come between 2.4 and 2.6 s after agreeing.
		Do("wait 2.4");
		Assert.Equal("splash", Application.loadedLevelName);
		Do("wait 0.2");
		Assert.Equal("loadingPage", Application.loadedLevelName);
	}

	[Fact]
	public void StartRunsFromTheSplashIntoLevelOne()
	{
		// Agree at 1 s; 3 s covers the splash's delay, 11 s the loading page's load time, and 0.1
		// s lets the game scene start; the 149 is read from the transcript.
		Launch("splash", "wait 1", "click iagree", "wait 3", "wait 11", "wait 0.1");
		Assert.Equal("gameScene", Application.loadedLevelName);
		Assert.Contains("label timer: 149", output.ToString());
	}

	static VehicleController Car() { return Find("car").GetComponent<VehicleController>(); }

	[Fact]
	public void SteeringWheelTurnsTheFrontWheelsAndSpringsBack()
	{
		// The touch starts 100 px above the wheel's centre (-300, -200) and drags to 100 px right
		// of it, a quarter turn clockwise: -90 on the wheel, and 90 / 500 * 15 = 2.7 degrees on
		// the front wheels.
		Launch("gameScene", "wait 0.1", "press steer -300 -100", "drag -200 -200", "wait 0.02");
		Assert.Equal(-90, Find("steer").transform.rotation.eulerAngles.z);
		Assert.Equal(90f / 500 * 15, Car().wheelFL.steerAngle, 3);

		for (int step = 1; step <= 72; step++)
		{
			// Each drag goes 10 degrees further round the circle of radius 100, clockwise from up:
			// step 1 is at 100 degrees and step 72 at 810, two more turns than the -500 stop the
			// next checks expect.
			double turn = (90 + 10 * step) * Math.PI / 180;
			Do(FormattableString.Invariant($"drag {-300 + 100 * Math.Sin(turn)} {-200 + 100 * Math.Cos(turn)}"));
		}
		Do("wait 0.02");
		Assert.Equal(-500, Find("steer").transform.rotation.eulerAngles.z);
		Assert.Equal(15, Car().wheelFR.steerAngle, 3);

		// After letting go, one second is enough for the wheel and the steering to come back to 0.
		Do("release steer", "wait 1");
		Assert.Equal(0, Find("steer").transform.rotation.eulerAngles.z);
		Assert.Equal(0, Car().wheelFL.steerAngle);
	}

	[Fact]
	public void WheelModelsSitOnTheirSuspension()
	{
		Launch("gameScene", "wait 0.02");
		// In the expected heights, 0.4 is the wheel radius above the flat ground at y = 0 for a
		// wheel 0.5 up, and 1.8 is the lifted 2 less the suspension distance 0.2.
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
		// Back to forward gear before braking; rpm is set by hand since nothing simulates the
		// wheels, and the expected brake torque at 500 rpm is 50 + 72.
		Do("release acciBtn", "click garebase", "rpm 500", "wait 0.02", "press brkBtn 0 0", "wait 0.02");
		Assert.Equal(50 + 72, Car().wheelRL.brakeTorque);
		Assert.True(Find("breaksnd").GetComponent<AudioSource>().isPlaying);

		Do("release brkBtn", "rpm 1500", "press acciBtn 0 0", "wait 0.02");
		Assert.Equal(0, Car().wheelRL.motorTorque);
	}

	[Fact]
	public void RunningIntoABlockCrashes()
	{
		// Hitting the plain ground neither shows the score panel nor sets a finish type.
		Launch("gameScene", "wait 0.1", "hit ground", "wait 0.02");
		Assert.Null(Find("scorePanel"));
		Assert.Equal(0, GameConstant.finishType);

		// Three seconds after a block hit the crash screen is up and the timer still reads 149, so
		// the countdown has not gone on.
		Do("hit block", "wait 3");
		Assert.NotNull(Find("scorePanel/crashScr"));
		Assert.True(Find("car").rigidbody.isKinematic);
		Assert.Equal(1, GameConstant.finishType);
		Assert.Equal("149", Label("timer"));
	}

	[Fact]
	public void EnteringTheParkWinsTheLevel()
	{
		// Level 1 won: the star data keeps nine slots split by "|", with 3 stars in the first, and
		// the next level is both stored and made current.
		Launch("gameScene", "pref snd 1", "pref level 1", "wait 0.1", "enter park", "wait 0.02");
		Assert.NotNull(Find("scorePanel/winnerScr"));
		Assert.NotNull(Find("nextBtn"));
		Assert.True(Find("car").rigidbody.isKinematic);
		Assert.Equal("3||||||||", PlayerPrefs.GetString("starData"));
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
		Assert.Equal(2, GameConstant.levelNo);

		// Winning level 2 with level 5 already reached keeps the stored 5.
		Launch("gameScene", "pref snd 1", "pref level 5");
		GameConstant.levelNo = 2;
		Do("wait 0.1", "enter park", "wait 0.02");
		Assert.Equal(5, PlayerPrefs.GetInt("level"));

		// Level 9 is the last: the finish sound plays, the level goes back to 1 and there is no
		// next button.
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
			// Reset before each call, so only level 2's slot, the second, can change.
			PlayerPrefs.SetString("starData", "1|1|1|1|1|1|1|1|1");
			// postStarData is private, so it is called by reflection with the seconds left.
			typeof(VehicleUI).GetMethod("postStarData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ui, new object[] { left });
			Assert.Equal("1|" + stars + "|1|1|1|1|1|1|1", PlayerPrefs.GetString("starData"));
		}
	}

	[Fact]
	public void TermsLinkLaterLaunchAndDefaults()
	{
		// Opening the terms link leaves the terms up; before agreeing, an earlier level pref stays
		// and snd keeps the 0 that GetInt gives for a missing key.
		Launch("splash", "pref level 4", "wait 0.1", "click link");
		Assert.Contains("opened http://www.studio.example/privacy/", output.ToString());
		Assert.NotNull(Find("terms"));
		Assert.Equal(4, PlayerPrefs.GetInt("level"));
		Assert.Equal(0, PlayerPrefs.GetInt("snd"));

		// Already agreed: no terms, the four settings read 1 though the launch emptied the prefs,
		// and the loading page comes between 4.9 and 5.1 s.
		Launch("splash", "pref terms 1", "wait 0.1");
		Assert.Null(Find("terms"));
		Assert.All(new[] { "level", "snd", "music", "vib" }, key => Assert.Equal(1, PlayerPrefs.GetInt(key)));
		Do("wait 4.8");
		Assert.Equal("splash", Application.loadedLevelName);
		Do("wait 0.2");
		Assert.Equal("loadingPage", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingPageCountsUpWhileTheGameLoads()
	{
		// The page starts at 00%; each second adds 10% and shows that step's texture, and at 11 s,
		// the load time the Host sets, the game scene loads.
		Launch("loadingPage", "wait 0.02");
		Assert.Equal("00%", Label("percent"));
		for (int step = 1; step <= 10; step++)
		{
			Do("wait 1");
			Assert.Equal(step * 10 + "%", Label("percent"));
			Assert.Same(Find("loading").GetComponent<loadingScript1>().perText[step - 1], Find("progress").GetComponent<UITexture>().mainTexture);
		}
		Do("wait 1");
		Assert.Equal("gameScene", Application.loadedLevelName);
	}

	[Fact]
	public void LevelStartsWithItsTimeObstaclesAndView()
	{
		Launch("gameScene");
		GameConstant.levelNo = 3;
		Do("wait 0.04");
		// Level 3's timer and label, and only its own obstacle group shown.
		Assert.Equal("129", Label("timer"));
		Assert.Equal("Level  3", Label("level"));
		Assert.Equal(new[] { "obstacles3" }, Engine.objects.Where(o => o.name.StartsWith("obstacles") && o.activeSelf).Select(o => o.name));
		// The arrow at (0, 3, 0) turns to group 3's park at (-8, 0, 30): Atan2(-8, 30) is -14.93
		// degrees.
		Assert.Equal(-14.93f, Find("arrow").transform.rotation.eulerAngles.y, 2);
		Assert.NotNull(Find("car/backCam"));
		Assert.Null(Find("car/frontCam"));
		Assert.Equal(new Vector3(300, 400, 0), Find("garebase").transform.localPosition);

		// gameMode 1 puts the gear button in another place.
		Launch("gameScene", "pref gameMode 1", "wait 0.02");
		Assert.Equal(new Vector3(-250, 200, 0), Find("garebase").transform.localPosition);
	}

	[Fact]
	public void CountdownRunsOutIntoTheTimeOutScreen()
	{
		Launch("gameScene");
		GameConstant.levelNo = 9;
		// 51 frames, so the level-9 clock has ticked once, to 68; it reaches 0 after 68 s more,
		// and the time-out screen shows only one second later.
		Do("wait 1.02");
		Assert.Equal("68", Label("timer"));
		Do("wait 68");
		Assert.Equal("0", Label("timer"));
		Assert.Null(Find("scorePanel"));
		Do("wait 1");
		Assert.NotNull(Find("scorePanel/timeOutScr"));
		Assert.True(Find("car").rigidbody.isKinematic);
		Assert.Equal(3, GameConstant.finishType);
	}

	[Fact]
	public void PauseStopsTheGameAndPlayGoesOn()
	{
		// Paused at 0.1 s, three seconds of frames leave the game clock and the timer unchanged
		// and the sound muted.
		Launch("gameScene", "pref snd 1", "wait 0.1", "click pauseBtn", "wait 3");
		Assert.Equal(0.1f, Time.time, 3);
		Assert.Equal("149", Label("timer"));
		Assert.NotNull(Find("playBtn"));
		Assert.Equal(0, AudioListener.volume);

		Do("click playBtn", "wait 1");
		Assert.Equal("148", Label("timer"));
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void GearSwitchesBetweenForwardAndReverse()
	{
		Launch("gameScene", "wait 0.02", "click garebase");
		Assert.Equal(-1, GameConstant.moveDic);
		Assert.NotNull(Find("garebase/back"));
		Do("click garebase");
		Assert.Equal(1, GameConstant.moveDic);
		Assert.Null(Find("garebase/back"));
	}

	[Fact]
	public void CameraButtonSwitchesRearAndFront()
	{
		Launch("gameScene", "wait 0.02", "click cameraBtn");
		Assert.Null(Find("car/backCam"));
		Assert.NotNull(Find("car/frontCam"));
		Do("click cameraBtn");
		Assert.NotNull(Find("car/backCam"));
	}

	[Fact]
	public void SoundButtonsTurnEverySourceOffAndOn()
	{
		// sndOn is the button that turns sound off: the music source and every other one are
		// disabled; sndOff turns every source but music back on.
		Launch("gameScene", "pref snd 1", "pref music 0", "wait 0.02", "click sndOn");
		Assert.False(Find("music").GetComponent<AudioSource>().enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("snd"));
		Assert.Equal(0, AudioListener.volume);
		Assert.DoesNotContain(Engine.objects, o => o.name != "music" && o.GetComponent<AudioSource>()?.enabled == true);
		Do("click sndOff");
		Assert.Equal(1, PlayerPrefs.GetInt("snd"));
		Assert.Equal(1, AudioListener.volume);
		Assert.DoesNotContain(Engine.objects, o => o.name != "music" && o.GetComponent<AudioSource>()?.enabled == false);

		// Launched with sound off and music on: the music source stays enabled though the volume
		// is 0, sndOn is hidden and the engine sound doesn't play.
		Launch("gameScene", "pref snd 0", "pref music 1", "wait 0.02");
		Assert.True(Find("music").GetComponent<AudioSource>().enabled);
		Assert.Equal(0, AudioListener.volume);
		Assert.Null(Find("sndOn"));
		Assert.False(Find("engineSnd").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void ButtonsLeadToTheirScenesAndTheStore()
	{
		foreach ((string button, string scene) in new[] { ("tryAgain", "loadingPage"), ("nextBtn", "loadingPage"), ("close", "loadingPage"), ("mainMenu", "menuPage") })
		{
			Launch("gameScene", "wait 0.02");
			// Sent straight to the object, found among all objects, since these buttons sit inside
			// the hidden score panel where the Host's click can't reach them.
			Engine.objects.Find(o => o.name == button).SendMessage("OnClick");
			Do("wait 0.02");
			Assert.Equal(scene, Application.loadedLevelName);
		}
		Launch("gameScene", "wait 0.02");
		Engine.objects.FindAll(o => o.name == "moregame").ForEach(o => o.SendMessage("OnClick"));
		// Both moregame buttons open the store: splitting the transcript on its address gives
		// three parts, so it appears twice.
		Assert.Equal(3, output.ToString().Split("opened market://search?q=pub:Example+Studio").Length);
	}

	[Fact]
	public void TiltSteersInGameModeOne()
	{
		// Tilt mode has no steering wheel; a small tilt of 0.05 gives no steering, 0.6 gives the
		// 15-degree limit and 0.2 half of it.
		Launch("gameScene", "pref gameMode 1", "wait 0.02");
		Assert.Null(Find("steer"));
		foreach ((string tilt, float steering) in new[] { ("0.2", 7.5f), ("0.05", 0f), ("0.6", 15f) })
		{
			Do("tilt " + tilt + " -0.5", "wait 0.04");
			Assert.Equal(steering, Car().wheelFL.steerAngle, 3);
		}
	}

	[Fact]
	public void BackgroundLetsGoOfThePedals()
	{
		// Going to the background while the accelerator is held leaves no motor torque after
		// coming back.
		Launch("gameScene", "wait 0.02", "press acciBtn 0 0", "background", "foreground", "wait 0.02");
		Assert.Equal(0, Car().wheelRL.motorTorque);
	}
}
