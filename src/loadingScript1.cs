using UnityEngine;

/// <summary>
/// Shows a staged progress bar that goes up 10% per second while "gameScene" loads. The steps are
/// timed and do not follow async.progress.
/// </summary>
public class loadingScript1 : MonoBehaviour 
{
	public UITexture ProgressTexture;
	public UILabel perLabel;
	/// <summary>
	/// Needs at least 10 textures; step k shows perText[k-1].
	/// </summary>
	public Texture2D[] perText;

	int curTime;
	AsyncOperation async;
	int dh;
	int oh=1;
	int time;
	float check;
	bool showAdStil;
	int ch=5;
	void Start () 
	{
		dh=0;
		showAdStil=false;
		perLabel.text = "00%";
		ProgressTexture.mainTexture = perText[0];
		oh=1;
		async = Application.LoadLevelAsync("gameScene");
		// LoadingText runs every second. After ten calls dh stays at 10 and further calls do
		// nothing.
		InvokeRepeating("LoadingText",1f,1f);
	}

	private static bool created = false;
	void LoadingText()
	{
		if (dh >= 0 && dh < 1)
		{
			perLabel.text = "10%";
			ProgressTexture.mainTexture = perText[0];
			dh++;
		}
		else if (dh >= 1 && dh < 2)
		{
			perLabel.text = "20%";
			ProgressTexture.mainTexture = perText[1];
			dh++;
		}
		else if (dh >= 2 && dh < 3)
		{
			perLabel.text = "30%";
			ProgressTexture.mainTexture = perText[2];
			dh++;
		}
		else if (dh >= 3 && dh < 4)
		{
			perLabel.text = "40%";
			ProgressTexture.mainTexture = perText[3];
			dh++;
		}
		else if (dh >= 4 && dh < 5)
		{
			perLabel.text = "50%";
			ProgressTexture.mainTexture = perText[4];
			dh++;
		}
		else if (dh >= 5 && dh < 6)
		{
			perLabel.text = "60%";
			ProgressTexture.mainTexture = perText[5];
			dh++;
		}
		else if (dh >= 6 && dh < 7)
		{
			perLabel.text = "70%";
			ProgressTexture.mainTexture = perText[6];
			dh++;
		}
		else if (dh >= 7 && dh < 8)
		{
			perLabel.text = "80%";
			ProgressTexture.mainTexture = perText[7];
			dh++;
		}
		else if (dh >= 8 && dh < 9)
		{
			perLabel.text = "90%";
			ProgressTexture.mainTexture = perText[8];
			dh++;
		}
		else if(dh >= 9 && dh < 10)
		{
			perLabel.text = "100%";
			ProgressTexture.mainTexture = perText[9];
			dh++;
		}
		else
		{
		}
	}
}
