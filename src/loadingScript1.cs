/*
 * Shows a loading screen that starts loading gameScene asynchronously and moves a percentage label
 * and a matching texture forward once per second.
 */
using UnityEngine;

public class loadingScript1 : MonoBehaviour 
{
	public UITexture ProgressTexture;
	public UILabel perLabel;
	public Texture2D[] perText;

	int curTime;
	AsyncOperation async;
	int step;
	int oh=1;
	int time;
	float check;
	bool showAdStil;
	int ch=5;
	void Start () 
	{
		step=0;
		showAdStil=false;
		perLabel.text = "00%";
		// The screen starts at 00% with the first texture, which the first tick keeps while
		// showing 10%.
		ProgressTexture.mainTexture = perText[0];
		oh=1;
		async = Application.LoadLevelAsync("gameScene");
		// LoadingText runs every second. After ten calls step stays at 10 and further calls do
		// nothing.
		InvokeRepeating("LoadingText",1f,1f);
	}

	private static bool created = false;
	/// <summary>
	/// Progress follows elapsed time, not the load's real progress: call k, from 1 to 10, shows
	/// k*10% and perText[k-1], so perText needs ten textures.
	/// </summary>
	void LoadingText()
	{
		if (step >= 0 && step < 1)
		{
			perLabel.text = "10%";
			ProgressTexture.mainTexture = perText[0];
			step++;
		}
		else if (step >= 1 && step < 2)
		{
			perLabel.text = "20%";
			ProgressTexture.mainTexture = perText[1];
			step++;
		}
		else if (step >= 2 && step < 3)
		{
			perLabel.text = "30%";
			ProgressTexture.mainTexture = perText[2];
			step++;
		}
		else if (step >= 3 && step < 4)
		{
			perLabel.text = "40%";
			ProgressTexture.mainTexture = perText[3];
			step++;
		}
		else if (step >= 4 && step < 5)
		{
			perLabel.text = "50%";
			ProgressTexture.mainTexture = perText[4];
			step++;
		}
		else if (step >= 5 && step < 6)
		{
			perLabel.text = "60%";
			ProgressTexture.mainTexture = perText[5];
			step++;
		}
		else if (step >= 6 && step < 7)
		{
			perLabel.text = "70%";
			ProgressTexture.mainTexture = perText[6];
			step++;
		}
		else if (step >= 7 && step < 8)
		{
			perLabel.text = "80%";
			ProgressTexture.mainTexture = perText[7];
			step++;
		}
		else if (step >= 8 && step < 9)
		{
			perLabel.text = "90%";
			ProgressTexture.mainTexture = perText[8];
			step++;
		}
		else if(step >= 9 && step < 10)
		{
			perLabel.text = "100%";
			ProgressTexture.mainTexture = perText[9];
			step++;
		}
		else
		{
		}
	}
}
