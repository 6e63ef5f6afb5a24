/*
 * Runs the welcome menu: it restores the saved nickname, keeps the sound toggle in step with the
 * ad engine, and loads mainscene in the background while holding back its activation. On the first
 * Update the play buttons become clickable and loading starts. Pressing a button calls proceed,
 * which hands the nickname and the VR choice to the ad engine and lets the preloaded scene
 * activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class Welcomeengine: MonoBehaviour {
 
	private AddsEngine adds;
	
	AsyncOperation async;
	
	private Animator anim;
	
	GameObject loader;
	
	private string nick;
	
	private bool soundon;
	
	GameObject soundOnBTN,soundOffBTN;	
	
	GameObject playVR,playNormal;
	
	GameObject gyroPan;
	
	bool obbisok;
	
	void Awake()
	{
		gyroPan=GameObject.Find("gyropan");
		// The gyro panel is shown only on devices without a gyroscope.
		if(SystemInfo.supportsGyroscope)
		   gyroPan.SetActive(false);
		else
		   gyroPan.SetActive(true);
	}
	
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if(PlayerPrefs.HasKey("mynickname"))
		{				
			nick=PlayerPrefs.GetString("mynickname");
			GameObject.Find("PlayerNicknameInput").GetComponent<InputField>().text=nick;
			GameObject.Find("welcomemsg").GetComponent<Text>().text="Welcome back:";
		}
		else
		{
			GameObject.Find("welcomemsg").GetComponent<Text>().text="Welcome:";
		}
		
		soundOnBTN=GameObject.Find("TogglesoundOn");
		soundOffBTN=GameObject.Find("TogglesoundOff");
		
		adds=GameObject.Find("AddEngine").GetComponent<AddsEngine>();
		soundon=adds.soundenabled;		
		adds.ShowBanner(true);
		
		loader=GameObject.Find("LoadingIndicatorImage");
		anim= GameObject.Find("LoadingIndicatorImage").GetComponent<Animator>();
		anim.SetBool("startme", true);
		// The loading indicator stays hidden until proceed shows it again.
		loader.SetActive(false);
		
		playVR=GameObject.Find("StartVR");
		playNormal=GameObject.Find("StartRegular");
		
		// The buttons start disabled, so proceed cannot run before the first Update has started
		// loading and set async.
		playVR.GetComponent<Button>().interactable=false;
		playNormal.GetComponent<Button>().interactable=false;
		
		ToggleSound(soundon);
	}

	 void Update () 
	 {
  			// The nickname is read again every frame from the playerNick text, so proceed passes
  			// on whatever is typed when the button is pressed.
  			nick=GameObject.Find("playerNick").GetComponentInChildren<Text>().text;	
			 
		   // obbisok starts false, so this block runs only once, on the first frame.
		   if(!obbisok)
		   {
		   		obbisok=true;
				playVR.GetComponent<Button>().interactable=true;
				playNormal.GetComponent<Button>().interactable=true;
				
				StartLoading();
		   }
					
	 }
	
	 public void StartLoading()
	 {
	    StartCoroutine("load"); 
	 }
	 
	 IEnumerator load()
	{    
	   async=Application.LoadLevelAsync("mainscene");	
	   // While this flag is false the load stops short of switching scenes; ActivateScene sets it
	   // to true.
	   async.allowSceneActivation=false;
	   yield return async;	
	}

	 public void ActivateScene()
	 {
	   adds.hideAdds(false);
	   async.allowSceneActivation=true;
	 }
	
	 public void proceed(bool vrmode)
	 {
		 adds.hideAdds(false);
		 adds.playernickname=nick;
		 adds.vrmode=vrmode;
		 loader.SetActive(true);
		 anim.SetBool("startme", true);
		 ActivateScene();
	 }

	public void ToggleSound(bool nextstate)
	{
		   // Without a main camera nothing changes, including soundon, the ad engine flag and the
		   // buttons.
		   if(Camera.main)
		   {
		     AudioListener audList=Camera.main.gameObject.GetComponent<AudioListener>();
		     audList.enabled=nextstate;
			 
		     soundon=nextstate;
			 
			 adds.soundenabled=nextstate;
				 
			 // While sound is on, the Off button is shown, offering the opposite action.
			 if(soundon)
			 {
			 	soundOffBTN.SetActive(true);
				soundOnBTN.SetActive(false);
			 }
			 else
			 {
			 	soundOffBTN.SetActive(false);
			    soundOnBTN.SetActive(true);
			 }
			 
		   }
	}
	
 }
