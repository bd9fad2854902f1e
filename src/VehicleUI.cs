/*
 * Runs the in-level HUD of the driving game. On Start it reads sound and layout preferences from
 * PlayerPrefs, wires UIEventListener handlers, enables the level's obstacle set and starts a
 * one-second countdown coroutine. Button clicks are routed by GameObject name, while the pedal
 * buttons forward their press state to the VehicleController. LateUpdate watches the shared
 * GameConstant.winner flag and, once per level, freezes the car, stores the star rating and
 * advances the level; the countdown instead ends the run at zero. Both endings set
 * GameConstant.gameFinish, which stops the timer chain.
 */
#define autoBreak
using UnityEngine;
using System.Collections;

public class VehicleUI : MonoBehaviour
{
	public GameObject currentvehicle;
	public GameObject gearBtn, front, backBtn, playBtn, pauseBtn, camChangeBtn, pauseCollider, timerTxt;
	public GameObject acciBtn, brkBtn;
	RaycastHit hit = new RaycastHit();
	public Camera MainCamera;
	VehicleController vhCtr;
	public UILabel dlog;
	GameObject firstCam;
	GameObject secondCam;
	public GameObject music, soundAcc, breaksnd, engineSnd, crashSnd, timeOutSnd, levelUpSnd, gameFinishSnd;
	public GameObject scrPanel, crashScr, winnerScr, timeOutScr, loading, homeBtn, moreGameBtn, closeBtn,tryAgainBtn,NextLvlBtn;
	public GameObject[] obsArr;
	public UILabel lvlTxt;
	public UILabel popUpLvlTxt;

	public ArrowDirection arrowObj;
	public GameObject[] lightArr;
	public Transform rightPivat, leftPivat;
	public GameObject sndOffBtn,sndOnBtn,topLeftMoreGame;
	float angle;
	/// <summary>
	/// Latches once the win has been handled so that the win block in LateUpdate runs a single
	/// time.
	/// </summary>
	bool winSt;
	bool mouseIsUp = true;
	/// <summary>
	/// Finger ids, where -1 means no finger is tracked; OnApplicationPause resets the accelerator
	/// and brake ids to -1.
	/// </summary>
	int acciFingId = -1;
	int steerFingId = -1;
	int brkFingId = -1;
	/// <summary>
	/// Seconds left in the level. Start lowers it by 10 per level above 1, so level 4 gives 120,
	/// and the countdown coroutine decrements it each second.
	/// </summary>
	int baseTime = 150;

	/// <summary>
	/// Writes this level's star rating into the '|'-separated "starData" PlayerPrefs string and
	/// keeps every other slot as stored. With no stored data the array holds 9 null slots, which
	/// append as empty text, so the result is eight separators plus this level's value.
	/// </summary>
	void postStarData (int remTime)
	{
		string baseData=string.Empty;
		string[] baseDataArr=new string[9];
		baseData=PlayerPrefs.GetString("starData");
		if(baseData!=string.Empty)
		{
			baseDataArr= baseData.Split("|".ToCharArray());
			Debug.Log(baseDataArr.Length);
		}
		// totalLevTime/3 is integer division done before rounding. Level 1: 150 gives starRef 50,
		// so 0 to 50 seconds left earn "1", 51 to 100 earn "2" and 101 to 150 earn "3"; any larger
		// remainder leaves starStr empty.
		int totalLevTime=150-(GameConstant.levelNo-1)*10;
		int starRef=Mathf.RoundToInt(totalLevTime/3);
		string starStr = string.Empty;
		if (starRef >= remTime)
		{
			starStr="1";
		}
		else if (starRef * 2 >= remTime && starRef < remTime)
		{
			starStr = "2";
		}
		else if (starRef * 3 >= remTime && starRef * 2 < remTime)
		{
			starStr = "3";
		}
		
		string resultStarData = string.Empty;
		// Only the slot at index levelNo-1 changes. If the stored list has fewer slots than the
		// level number, nothing is written for this level.
		for (int i=0; i<baseDataArr.Length; i++)
		{
			if ((i)==(GameConstant.levelNo-1))
			{
				resultStarData+=starStr;
			}
			else
			{
				resultStarData+=baseDataArr[i];
			}
			if(i<(baseDataArr.Length-1))
			{
				resultStarData+="|";
			}
			else
			{
				resultStarData+="";
			}
		}
		Debug.Log("result"+resultStarData);
		PlayerPrefs.SetString("starData",resultStarData);
	}

	void Start()
	{
		GameConstant.moveDic = 1;
			// gameMode 1 puts the gear button 150 right of and 500 above the left pivot; any other
			// mode places it 100 left of and 700 above the right pivot.
			if(PlayerPrefs.GetInt("gameMode")==1)
			{
				gearBtn.transform.localPosition=new Vector3(leftPivat.localPosition.x+150,leftPivat.localPosition.y+500,leftPivat.localPosition.z);
			}
			else
			{
				gearBtn.transform.localPosition=new Vector3(rightPivat.localPosition.x-100,rightPivat.localPosition.y+700,rightPivat.localPosition.z);
			}

		// Clears the shared race flags left over from a previous level before play begins.
		GameConstant.winner=false;
		GameConstant.wl1 = false;
		GameConstant.wl2 = false;
		GameConstant.wl3 = false;
		GameConstant.wl4 = false;
		GameConstant.gameFinish = false;
		UIEventListener.Get(topLeftMoreGame).onClick+=OnBtnClick;
		UIEventListener.Get(playBtn).onClick += OnBtnClick;
		UIEventListener.Get(pauseBtn).onClick += OnBtnClick;
		UIEventListener.Get(camChangeBtn).onClick += OnBtnClick;
		UIEventListener.Get(gearBtn).onClick += OnBtnClick;
		UIEventListener.Get(homeBtn).onClick += OnBtnClick;
		UIEventListener.Get(NextLvlBtn).onClick += OnBtnClick;
		UIEventListener.Get(tryAgainBtn).onClick += OnBtnClick;
		UIEventListener.Get(moreGameBtn).onClick += OnBtnClick;
		UIEventListener.Get(sndOnBtn).onClick += OnBtnClick;
		UIEventListener.Get(sndOffBtn).onClick += OnBtnClick;
		UIEventListener.Get(closeBtn).onClick += OnBtnClick;
		// The pedals use onPress rather than onClick so that they react to both press and release.
		UIEventListener.Get(acciBtn).onPress += OnBtnPress;
		UIEventListener.Get(brkBtn).onPress += OnBtnPress;
		if(PlayerPrefs.GetInt("music")==0)
		{
			music.GetComponent<AudioSource>().enabled=false;
		}
		else
		{
			music.GetComponent<AudioSource>().enabled=true;
			
		}
		// snd 0 mutes everything: the global listener volume goes to 0, each effect source is
		// disabled and the off button is shown.
		if(PlayerPrefs.GetInt("snd")==0)
		{
			sndOnBtn.SetActive(false);
			sndOffBtn.SetActive(true);
			AudioListener.volume=0;
			soundAcc.GetComponent<AudioSource>().enabled=false;
			breaksnd.GetComponent<AudioSource>().enabled=false;
			engineSnd.GetComponent<AudioSource>().enabled=false;
			crashSnd.GetComponent<AudioSource>().enabled=false;
			timeOutSnd.GetComponent<AudioSource>().enabled=false;
			levelUpSnd.GetComponent<AudioSource>().enabled=false;
			gameFinishSnd.GetComponent<AudioSource>().enabled=false;
			
		}
		else
		{
			sndOnBtn.SetActive(true);
			sndOffBtn.SetActive(false);
			AudioListener.volume=1;
			soundAcc.GetComponent<AudioSource>().enabled=true;
			breaksnd.GetComponent<AudioSource>().enabled=true;
			engineSnd.GetComponent<AudioSource>().enabled=true;
			crashSnd.GetComponent<AudioSource>().enabled=true;
			timeOutSnd.GetComponent<AudioSource>().enabled=true;
			levelUpSnd.GetComponent<AudioSource>().enabled=true;
			gameFinishSnd.GetComponent<AudioSource>().enabled=true;
		}
		engineSnd.GetComponent<AudioSource>().Play();
		GameConstant.finishType=0;
		// Both cameras are looked up by path under the vehicle's name, so the vehicle needs
		// backCam and frontCam children; the front one starts hidden.
		firstCam = GameObject.Find(currentvehicle.name + "/backCam");
		secondCam = GameObject.Find(currentvehicle.name + "/frontCam");
		secondCam.SetActive(false);
		vhCtr = currentvehicle.GetComponent<VehicleController>();
		// Level n gets 150 - (n-1)*10 seconds; for example, level 9 gets 70.
		baseTime = baseTime - ((GameConstant.levelNo - 1) * 10);

		// obsArr needs at least levelNo entries. The active set's park child becomes the arrow
		// indicator's target.
		obsArr[GameConstant.levelNo-1].SetActive(true);
		GameObject obj = GameObject.Find(obsArr[GameConstant.levelNo-1].name + "/park");
		
		lvlTxt.text = "Level  " + GameConstant.levelNo.ToString();
		// Started by name; the coroutine relaunches itself each second.
		StartCoroutine("timeIEnum");
		arrowObj.currentPark(obj);
		StartCoroutine("showBanerCor");
	}
	IEnumerator showBanerCor()
	{
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Routes clicks by the clicked object's name, so these cases must match the scene object names
	/// exactly.
	/// </summary>
	void OnBtnClick(GameObject obj)
	{
		Debug.Log(obj.name);
		switch (obj.name)
		{
				
			case "moregame":
				Application.OpenURL("market://search?q=pub:Example+Studio");
				break;
			// Gear toggle: hiding front sets moveDic to -1 and shows backBtn, and the reverse
			// restores 1.
			case "garebase":
				if (front.activeSelf)
				{
					front.SetActive(false);
					GameConstant.moveDic = -1;
					backBtn.SetActive(true);
				}
				else
				{
					front.SetActive(true);
					GameConstant.moveDic = 1;
					backBtn.SetActive(false);
				}  
				break;
			case "cameraBtn":
				if (firstCam.activeSelf)
				{
					firstCam.SetActive(false);
					secondCam.SetActive(true);
				}
				else
				{
					firstCam.SetActive(true);
					secondCam.SetActive(false);
				}
				break;
			case "playBtn":
				playBtn.SetActive(false);
				pauseBtn.SetActive(true);
				Time.timeScale = 1f;
				pauseCollider.SetActive(false);
				if(PlayerPrefs.GetInt("snd")==1)
				{
					AudioListener.volume=1;
				}
				break;
			case "pauseBtn":
				playBtn.SetActive(true);
				pauseCollider.SetActive(true);
				pauseBtn.SetActive(false);
				// timeScale 0 also freezes WaitForSeconds, so the countdown pauses too. Volume is
				// changed only when sound is enabled, so a muted player stays muted on resume.
				Time.timeScale = 0;
				if(PlayerPrefs.GetInt("snd")==1)
				{
					AudioListener.volume=0;
				}
				break;
			case "tryAgain":
				Application.LoadLevel("loadingPage");
				break;
			case "nextBtn":
				Application.LoadLevel("loadingPage");
				break;
			case "mainMenu":
				Application.LoadLevel("menuPage");
				break;
			case "close":
				Application.LoadLevel("loadingPage");
				break;
			// sndOn is the button shown while sound is on. Clicking it turns sound off and stores
			// snd 0, and sndOff does the opposite.
			case "sndOn":
				sndOnBtn.SetActive(false);
				sndOffBtn.SetActive(true);
				AudioListener.volume=0;
				PlayerPrefs.SetInt("snd",0);
				soundAcc.GetComponent<AudioSource>().enabled=false;
				breaksnd.GetComponent<AudioSource>().enabled=false;
				engineSnd.GetComponent<AudioSource>().enabled=false;
				crashSnd.GetComponent<AudioSource>().enabled=false;
				timeOutSnd.GetComponent<AudioSource>().enabled=false;
				levelUpSnd.GetComponent<AudioSource>().enabled=false;
				gameFinishSnd.GetComponent<AudioSource>().enabled=false;
				break;
			case "sndOff":
				sndOnBtn.SetActive(true);
				sndOffBtn.SetActive(false);
				AudioListener.volume=1;
				PlayerPrefs.SetInt("snd",1);
				soundAcc.GetComponent<AudioSource>().enabled=true;
				breaksnd.GetComponent<AudioSource>().enabled=true;
				engineSnd.GetComponent<AudioSource>().enabled=true;
				crashSnd.GetComponent<AudioSource>().enabled=true;
				timeOutSnd.GetComponent<AudioSource>().enabled=true;
				levelUpSnd.GetComponent<AudioSource>().enabled=true;
				gameFinishSnd.GetComponent<AudioSource>().enabled=true;
				break;
		}
	}

	/// <summary>
	/// The pedals: the accelerator drives while held, the brake brakes while held.
	/// </summary>
	void OnBtnPress(GameObject obj, bool isPressed)
	{
		switch (obj.name)
		{
			case "acciBtn":
				// Accelerator input is 1 while held and 0 on release.
				vhCtr.updateVert(isPressed ? 1 : 0);
				break;
			case "brkBtn":
				// The brake value is inverted: 0 is sent while held and 1 on release, the same 1
				// that OnApplicationPause sends.
				vhCtr.updateBrake(isPressed ? 0 : 1);
				break;
		}
	}

	void LateUpdate()
	{
		
		if (GameConstant.winner && !winSt)
		{
			winSt = true;
			// Kinematic stops physics from moving the car after the win.
			currentvehicle.rigidbody.isKinematic = true;
			GameConstant.gameFinish = true;
			GameConstant.finishType=2;
			GameConstant.wl1 = false;
			GameConstant.wl2 = false;
			GameConstant.wl3 = false;
				GameConstant.wl4 = false;
			// The star rating uses the seconds still left on the timer.
			postStarData(baseTime);
			popUpLvlTxt.text="Level "+GameConstant.levelNo;
				soundAcc.GetComponent<AudioSource>().enabled=false;
				breaksnd.GetComponent<AudioSource>().enabled=false;
			    engineSnd.GetComponent<AudioSource>().enabled=false;
			if(GameConstant.levelNo<9)
			{
				// The stored unlock level advances only when the player clears the highest
				// unlocked level; replaying an earlier level leaves it unchanged.
				if(PlayerPrefs.GetInt("level")==GameConstant.levelNo)
				{
					levelUpSnd.GetComponent<AudioSource>().Play();
					PlayerPrefs.SetInt("level",(GameConstant.levelNo+1));
				}
				// levelNo is advanced at once, so any code that reads it afterwards sees the next
				// level.
				GameConstant.levelNo++;
				NextLvlBtn.SetActive(true);
				tryAgainBtn.SetActive(false);
			}
			else if(GameConstant.levelNo==9)
			{
				gameFinishSnd.GetComponent<AudioSource>().Play();
				GameConstant.levelNo = 1;
			}
			else
			{
				levelUpSnd.GetComponent<AudioSource>().Play();
			}
			scrPanel.SetActive(true);
			winnerScr.SetActive(true);
		}
	}
	// Time manage..
	IEnumerator timeIEnum()
	{
		// Decrements before waiting, so level 1 first displays 149, and the timeout fires one
		// second after 0 is displayed.
		baseTime--;
		timerTxt.GetComponent<UILabel>().text = baseTime.ToString();
		yield return new WaitForSeconds(1);
		// Checked after the wait, so a win during that second ends the chain without a timeout.
		if (!GameConstant.gameFinish)
		{
			if (baseTime == 0)
			{
					soundAcc.GetComponent<AudioSource>().enabled=false;
					breaksnd.GetComponent<AudioSource>().enabled=false;
					engineSnd.GetComponent<AudioSource>().enabled=false;
				timeOutSnd.GetComponent<AudioSource>().Play();
				currentvehicle.rigidbody.isKinematic = true;
				GameConstant.gameFinish = true;
				GameConstant.finishType=3;
				scrPanel.SetActive(true);
				timeOutScr.SetActive(true);
			}
			else
			{
				// Relaunches itself rather than looping; each run handles one second.
				StartCoroutine("timeIEnum");
			}
		}
	}

	/// <summary>
	/// Shows the loading object, forces a garbage collection and waits for the asynchronous scene
	/// load before hiding the object again.
	/// </summary>
	IEnumerator loadScene(string loadscene)
	{
		loading.SetActive(true);
		System.GC.Collect();
		AsyncOperation async = Application.LoadLevelAsync(loadscene);
		yield return async;
		loading.SetActive(false);
	}
	void OnApplicationPause(bool pause)
	{
		// On pause the pedals are forced to their released values (accelerator 0, brake 1) and
		// finger ids are cleared, so the car doesn't keep driving on resume.
		if (pause)
		{
			vhCtr.updateVert(0);
			soundAcc.GetComponent<AudioSource>().Stop();
			acciFingId = -1;

			vhCtr.updateBrake(1);
			soundAcc.GetComponent<AudioSource>().Stop();
			brkFingId = -1;
		}
		else
		{
		}
	}

}
