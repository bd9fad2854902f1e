// The engine's part, which Unity does for the game: builds each scene that the code loads, wired as its
// scene file would be, runs frames on the stand-in (stubs/) and hands in the player's actions, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Host
{
	/// <summary>
	/// Where the transcript goes: each action echoed after "&gt; ", then the engine's reports and
	/// Show's state, indented two spaces.
	/// </summary>
	readonly TextWriter output;
	/// <summary>
	/// The object last pressed, which gets OnDrag on each drag; null after release or when the
	/// pressed name wasn't found.
	/// </summary>
	GameObject held;

	public static void Main()
	{
		Host host = new Host(Console.Out, "splash");
		string line;
		while ((line = Console.ReadLine()) != null)
			host.Do(line);
	}

	public Host(TextWriter output, string firstScene)
	{
		this.output = output;
		// Both hooks must be set before Launch, which calls report and then buildScene while
		// loading the first scene; unset, buildScene is null and the launch throws.
		Engine.report = line => output.WriteLine("  " + line);
		Engine.buildScene = Build;
		// The loading page's ten steps all show before the game scene is loaded.
		Engine.loadTime = 11;
		// A new launch of the app plays from level 1.
		GameConstant.levelNo = 1;
		// Launch zeroes both clocks, sets timeScale to 1 and empties PlayerPrefs before loading,
		// so each new Host starts fresh whatever ran before.
		Engine.Launch(firstScene);
	}

	public void Do(string line)
	{
		output.WriteLine("> " + line);
		// Repeated spaces give no empty words; a missing argument, or an empty line, throws
		// IndexOutOfRangeException and a bad number FormatException, both caught below.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a[0])
			{
				case "wait":
					// One frame per 0.02 s, the engine's frame time, rounded to the nearest count:
					// "wait 0.1" runs 5 frames and "wait 12.5" 625; zero or less runs none.
					for (int i = (int)Math.Round(Number(a[1]) / 0.02); i > 0; i--)
						Engine.Frame();
					break;
				case "click":
					Send(a[1], "OnClick", null);
					break;
				case "press":
					UICamera.lastTouchPosition = new Vector2(Number(a[2]), Number(a[3]));
					held = Send(a[1], "OnPress", true);
					break;
				case "release":
					Send(a[1], "OnPress", false);
					held = null;
					break;
				case "drag":
					// The delta is the move since the last touch: after "press steer -300 -100",
					// "drag -200 -200" sends (100, -100); the position updates even with nothing
					// held.
					Vector2 last = UICamera.lastTouchPosition;
					UICamera.lastTouchPosition = new Vector2(Number(a[1]), Number(a[2]));
					if (held != null)
						held.SendMessage("OnDrag", new Vector2(UICamera.lastTouchPosition.x - last.x, UICamera.lastTouchPosition.y - last.y));
					break;
				case "tilt":
					Input.acceleration = new Vector3(Number(a[1]), Number(a[2]), 0);
					break;
				case "rpm":
					GameObject carObject = Find("car");
					if (carObject != null)
					{
						VehicleController car = carObject.GetComponent<VehicleController>();
						// Nothing simulates the wheels, so this is the only source of rpm, the
						// same on all four.
						car.wheelFL.rpm = car.wheelFR.rpm = car.wheelRL.rpm = car.wheelRR.rpm = Number(a[1]);
					}
					break;
				case "hit":
				case "enter":
					GameObject other = Find(a[1]);
					if (other != null && a[0] == "hit")
						Send("car", "OnCollisionEnter", new Collision { gameObject = other });
					else if (other != null)
						Send("car", "OnTriggerEnter", other.GetComponent<Collider>());
					break;
				case "background":
				case "foreground":
					// Inactive objects get the message too; the list is copied first, since any
					// object a handler makes joins Engine.objects.
					foreach (GameObject o in Engine.objects.ToArray())
						o.SendMessage("OnApplicationPause", a[0] == "background");
					break;
				case "pref":
					PlayerPrefs.SetInt(a[1], (int)Number(a[2]));
					break;
				default:
					output.WriteLine("  unknown action: " + line);
					break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			output.WriteLine("  can't read: " + line);
		}
		Show();
	}

	/// <summary>
	/// Invariant culture, so "0.5" reads as a half on any machine; other text throws
	/// FormatException, which Do catches.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	GameObject Find(string name)
	{
		GameObject o = GameObject.Find(name);
		if (o == null)
			output.WriteLine("  no active object " + name);
		return o;
	}

	GameObject Send(string name, string message, object value)
	{
		GameObject o = Find(name);
		if (o != null)
			o.SendMessage(message, value);
		return o;
	}

	/// <summary>
	/// The game clock stands still while timeScale is 0; labels print in creation order, and the
	/// car line, while the car is active, shows front-left steering and rear-left torques.
	/// </summary>
	void Show()
	{
		output.WriteLine("  [" + Application.loadedLevelName + ", game time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s]");
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<UILabel>() != null))
			output.WriteLine("  label " + o.name + ": " + o.GetComponent<UILabel>().text);
		GameObject carObject = GameObject.Find("car");
		if (carObject != null)
		{
			VehicleController car = carObject.GetComponent<VehicleController>();
			output.WriteLine(FormattableString.Invariant($"  car: steering {car.wheelFL.steerAngle}, motor {car.wheelRL.motorTorque}, brake {car.wheelRL.brakeTorque}, speed {car.currentSpeed}"));
		}
	}

	/// <summary>
	/// Parenting comes before SetActive; objects start active, so only active false reports
	/// "hidden: " while the scene is built.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		GameObject o = new GameObject(name);
		if (parent != null)
			o.transform.parent = parent.transform;
		o.SetActive(active);
		return o;
	}

	static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
	{
		return Make(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Called by Engine.Load after it has emptied the scene; any other name only gets a message and
	/// leaves the scene empty.
	/// </summary>
	void Build(string scene)
	{
		switch (scene)
		{
			case "splash":
				TimedScript splash = Add<TimedScript>("splash");
				splash.SceneName = "loadingPage";
				splash.terms = Make("terms");
				splash.iagree = Make("iagree", splash.terms);
				splash.link = Make("link", splash.terms);
				break;
			case "loadingPage":
				loadingScript1 loading = Add<loadingScript1>("loading");
				loading.ProgressTexture = Add<UITexture>("progress");
				loading.perLabel = Add<UILabel>("percent");
				loading.perText = Enumerable.Range(0, 10).Select(i => new Texture2D(1, 1)).ToArray();
				break;
			case "gameScene":
				BuildGame();
				break;
			default:
				output.WriteLine("  " + scene + ": its script (the menu's) is not among these files");
				break;
		}
	}

	void BuildGame()
	{
		Make("ground");
		VehicleUI ui = Add<VehicleUI>("ui");
		VehicleController car = Add<VehicleController>("car");
		car.gameObject.AddComponent<Rigidbody>();
		ui.currentvehicle = car.gameObject;
		car.wheelFL = Wheel(car, "FL", -0.8f, 1.3f, out car.wheelFLTrans);
		car.wheelFR = Wheel(car, "FR", 0.8f, 1.3f, out car.wheelFRTrans);
		car.wheelRL = Wheel(car, "RL", -0.8f, -1.3f, out car.wheelRLTrans);
		car.wheelRR = Wheel(car, "RR", 0.8f, -1.3f, out car.wheelRRTrans);
		Add<Camera>("backCam", car.gameObject);
		Add<Camera>("frontCam", car.gameObject);

		ui.music = Sound("music");
		ui.soundAcc = car.soundAcc = Sound("soundAcc");
		ui.breaksnd = car.breaksnd = Sound("breaksnd");
		ui.engineSnd = car.engineSnd = Sound("engineSnd");
		ui.crashSnd = Sound("crashSnd");
		car.crashSnd = ui.crashSnd.GetComponent<AudioSource>();
		ui.timeOutSnd = Sound("timeOutSnd");
		ui.levelUpSnd = Sound("levelUpSnd");
		ui.gameFinishSnd = Sound("gameFinishSnd");

		ui.gearBtn = Make("garebase");
		ui.front = Make("front", ui.gearBtn);
		ui.backBtn = Make("back", ui.gearBtn, false);
		ui.playBtn = Make("playBtn", null, false);
		ui.pauseBtn = Make("pauseBtn");
		ui.pauseCollider = Make("pausePanel", null, false);
		ui.camChangeBtn = Make("cameraBtn");
		ui.sndOnBtn = Make("sndOn");
		ui.sndOffBtn = Make("sndOff");
		ui.topLeftMoreGame = Make("moregame");
		ui.acciBtn = Make("acciBtn");
		ui.brkBtn = Make("brkBtn");
		ui.timerTxt = Add<UILabel>("timer").gameObject;
		ui.lvlTxt = Add<UILabel>("level");
		ui.rightPivat = Make("rightPivot").transform;
		ui.rightPivat.localPosition = new Vector3(400, -300, 0);
		ui.leftPivat = Make("leftPivot").transform;
		ui.leftPivat.localPosition = new Vector3(-400, -300, 0);

		// Hidden, so nothing under it can be found until it is shown; its three result screens
		// also start hidden, so showing one needs both.
		ui.scrPanel = car.scrPanel = Make("scorePanel", null, false);
		ui.crashScr = car.crashScr = Make("crashScr", ui.scrPanel, false);
		ui.winnerScr = Make("winnerScr", ui.scrPanel, false);
		ui.timeOutScr = Make("timeOutScr", ui.scrPanel, false);
		ui.popUpLvlTxt = Add<UILabel>("popUpLevel", ui.scrPanel);
		ui.homeBtn = Make("mainMenu", ui.scrPanel);
		// A second moregame: GameObject.Find takes the first active one in creation order, so
		// "click moregame" reaches the top-left one while that is shown.
		ui.moreGameBtn = Make("moregame", ui.scrPanel);
		ui.closeBtn = Make("close", ui.scrPanel);
		ui.tryAgainBtn = Make("tryAgain", ui.scrPanel);
		ui.NextLvlBtn = Make("nextBtn", ui.scrPanel, false);

		// Hidden groups, so "enter park" and "hit block" reach only the park or block of the group
		// that is shown.
		ui.obsArr = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			ui.obsArr[i] = Make("obstacles" + (i + 1), null, false);
			// Parks stand 4 apart at z 30: group 1 at x -16, group 3 (i = 2) at x -8.
			Add<Collider>("park", ui.obsArr[i]).transform.localPosition = new Vector3(i * 4 - 16, 0, 30);
			Add<Collider>("block", ui.obsArr[i]).gameObject.tag = "block";
		}

		rotateSteer steer = Add<rotateSteer>("steer");
		// The UI camera maps world x and y straight to pixels, so this is the wheel's centre on
		// screen; "press steer -300 -100" touches 100 px above it.
		steer.transform.position = new Vector3(-300, -200, 0);
		steer.camera = Add<Camera>("uiCamera");
		steer.vhCont = car;
		car.carStr = steer.gameObject;
		ui.arrowObj = Add<ArrowDirection>("arrow");
		ui.arrowObj.transform.position = new Vector3(0, 3, 0);
	}

	/// <summary>
	/// Collider and model share a local place under the car, half a unit up; the model's transform
	/// comes back through out into the car's field.
	/// </summary>
	static WheelCollider Wheel(VehicleController car, string place, float x, float z, out Transform model)
	{
		WheelCollider wheel = Add<WheelCollider>("wheel" + place, car.gameObject);
		wheel.radius = 0.4f;
		wheel.suspensionDistance = 0.2f;
		wheel.transform.localPosition = new Vector3(x, 0.5f, z);
		model = Make("wheel" + place + "Model", car.gameObject).transform;
		model.localPosition = wheel.transform.localPosition;
		return wheel;
	}

	static GameObject Sound(string name)
	{
		return Add<AudioSource>(name).gameObject;
	}
}
