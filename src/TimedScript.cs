/*
 * Shows a terms panel until it is accepted, then loads SceneName once Time.time passes SplashTime.
 * Start picks the path from the stored "terms" flag, and OnBtnClick records acceptance and arms
 * the same timer that Update checks.
 */
using UnityEngine;

public class TimedScript : MonoBehaviour
{
    public string SceneName;  
    public int SplashTime=5;
    public GameObject iagree;
    public GameObject link;
    public GameObject terms;

    private int termsAgreed = 1;
    private bool doaSplash;



    void Start()
    {
        // An unsaved key reads as 0, so a first launch shows the panel.
        termsAgreed = PlayerPrefs.GetInt("terms");
        if(termsAgreed==0){
            print(termsAgreed);
            doaSplash = false;
            UIEventListener.Get(iagree).onClick+=OnBtnClick;
            UIEventListener.Get(link).onClick+=OnBtnClick;
        }else{
            terms.SetActive(false);
            doaSplash = true;
        }

        if(PlayerPrefs.GetInt("level") == 0){
            PlayerPrefs.SetInt("level", 1);
             PlayerPrefs.SetInt("snd", 1);
            PlayerPrefs.SetInt("music", 1);
            PlayerPrefs.SetInt("vib", 1);
        }
        
    }
    void Update ()
    {
        if (doaSplash && Time.time > SplashTime)
        {
            Application.LoadLevel (SceneName);
        }
    }


    void OnBtnClick(GameObject obj)
    {
        switch (obj.name)
        {
             case "iagree":
             PlayerPrefs.SetInt("terms", 1);
             // Resets the delay relative to now: agreeing at time 12.7 gives 15, so the load
             // follows about 2.3 seconds later.
             SplashTime = (int)Time.time+3;
             terms.SetActive(false);
             doaSplash = true;
            break;

            case "link":
              Application.OpenURL("http://www.studio.example/privacy/");
            break;
        }  
    }


}
