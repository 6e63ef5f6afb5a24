/*
 * Runs a Cardboard VR shooting round. Start looks up the scene objects by name, hides most of the
 * UI and places the player at a random spawn point. Each frame, Update moves the floating panels
 * in front of the camera, fires a bullet on the Cardboard trigger and counts the round timer down.
 * Button handlers drive the flow: startMyLevel, then timer expiry or stopLevel, then
 * showHighScoresSubmit and submitHighScores, then resetLevel. Scores are scaled by a factor chosen
 * from the round length and posted to a score server, whose JSON reply fills a five-row
 * leaderboard.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SimpleJSON;
/// <summary>
/// MonoBehaviour that owns the whole game loop. Its public methods are the targets of UI button
/// events, and Update is the only per-frame entry point.
/// </summary>
public class enginescript : MonoBehaviour {

	private AddsEngine adds;
	private CardboardHead head;
	private Vector3 startingPosition;
	private GameObject welcomeScreen;
	private GameObject cbplayer;
	private GameObject cheese;

	private GameObject startCanvas;
	private GameObject dialogcanvas;
	private GameObject startpannel;
	private GameObject optionspannel;
	private GameObject restartPannel;
	private GameObject submitScoresPannel;
	private GameObject leaderboard;
	private GameObject scoresFeedback;
	private bool justSubmited = false;
	private bool dialogWasOpen = false;
	/// <summary>
	/// Seconds a panel stays still after it settles, before it starts following the gaze again.
	/// </summary>
	private float followdelay = 0.5f;
	/// <summary>
	/// Lerp factor per second. At 60 fps a panel covers about 5/60, roughly 8%, of its remaining
	/// distance each frame.
	/// </summary>
	private float followspeed = 5f;

	/// <summary>
	/// Each panel has a pair of flags. "rdy" means the panel is moving toward the gaze target, and
	/// "counting" means a WaitAndDo coroutine is pending. The counting flag keeps a second
	/// coroutine from being started while one is waiting.
	/// </summary>
	private bool startcanvasrdy = false;
	private bool startcanvascounting = false;
	private bool dialogcanvasrdy = false;
	private bool dialogcanvascounting = false;
	private bool leaderboardrdy = false;
	private bool leaderboardcounting = false;

	private GameObject leaderboard_first;
	private GameObject leaderboard_second;
	private GameObject leaderboard_third;
	private GameObject leaderboard_fourth;
	private GameObject leaderboard_fifth;

	private GameObject maincam;
	private GameObject uicanvas;
	private Text timertxt;
	private float timer;
	private GameObject scorecanvas;
	private int recalculatedScore;
	private int score;
	private Text scoreText;
	private GameObject crosshair;
	/// <summary>
	/// Relative tolerance passed to vecCompare. It is scaled by the target's distance from the
	/// world origin, not used as an absolute distance.
	/// </summary>
	private float allowuioffset  = 0.0014f;//how much can it move off from correct position
	public float uidistance = 0.8f;
	public GameObject myExplosion;
	public GameObject myBullet;
	private List<GameObject> bulletlist;
	public GameObject myEnemy;
	private GameObject[] enemylist;
	private Renderer mypointer; 
	/// <summary>
	/// Starts paused so the trigger cannot shoot and the timer cannot run until startMyLevel calls
	/// startTimer.
	/// </summary>
	private bool timerpaused = true;

	public float gametime = 30f;
	public float maxtime = 120f;
	public float mintime = 15f;
	/// <summary>
	/// Multipliers picked in showHighScoresSubmit: index 0 for 15-second rounds, 1 for 30-second
	/// rounds, 2 for any other length.
	/// </summary>
	private  int[] scoreMultipliers = new int[3];
	public float myradius = 7f;
	public int numenemies = 27;
	public GameObject[] respawn;
	private int numLives = 3;
	private GameObject lowq;
	private GameObject medq;
	private GameObject highq;
	private string mobile_lowQuality = "mobile_low";
	private string mobile_mediumQuality = "mobile_med";
	private string mobile_highQuality = "mobile_high";
	/// <summary>
	/// Index of the last spawn point used. Starting at 2 means the first repositionMe never picks
	/// spawn point 2.
	/// </summary>
	private int prevstartingposition = 2;
	private bool soundon;
	private GameObject soundOnBTN;
	private GameObject soundOffBTN;

	//INITIAL
	void Start () {
		// Keeps the screen awake, since a headset user cannot touch the display during play.
		Screen.sleepTimeout =  SleepTimeout.NeverSleep;

		scoreMultipliers[0]=6;
		scoreMultipliers[1]=3;
		scoreMultipliers[2]=2;

		// Later calls read nickname, sound and VR settings from AddsEngine, so this lookup must
		// come first.
		adds = GameObject.Find("AddEngine").GetComponent<AddsEngine>();
		adds.hideAdds(true);

		string nickname = adds.playernickname;
		soundon = adds.soundenabled;

		if(nickname!=null){
	    	GameObject.Find("Nickname").GetComponent<InputField>().text=nickname;
		}
		welcomeScreen = GameObject.Find("InitialScreen");
		mypointer = GameObject.Find("GazePointer").GetComponent<Renderer>();
		head = Camera.main.GetComponent<StereoController>().Head;
		
		maincam = GameObject.Find("Main Camera");
		uicanvas = GameObject.Find("ui_pan");
		scorecanvas = GameObject.Find("score_pan");
		timertxt = uicanvas.GetComponentInChildren<Text>();
		timertxt.text = "";
		scoreText = GameObject.Find("score_pan").GetComponentInChildren<Text>();
		dialogcanvas = GameObject.Find("Dialog_Canvas");

		cbplayer = GameObject.Find("CardboardMain");
		startingPosition = cbplayer.transform.position;
		cheese = GameObject.Find("Cheese");
		startCanvas = GameObject.Find("Start_Canvas");
	        crosshair = GameObject.Find("crosshair");
		startpannel = GameObject.Find("Start_Canvas/start_panel");
		optionspannel = GameObject.Find("Start_Canvas/options_panel");
		restartPannel = GameObject.Find("Dialog_Canvas/Panel");
		submitScoresPannel = GameObject.Find("Dialog_Canvas/submit_scores_panel");
	        scoresFeedback = GameObject.Find("Result_msg");
		leaderboard = GameObject.Find("Leaderboard");

		leaderboard_first = GameObject.Find("lb_pannel/first");
		leaderboard_second = GameObject.Find("lb_pannel/second");
		leaderboard_third = GameObject.Find("lb_pannel/third");
		leaderboard_fourth = GameObject.Find("lb_pannel/fourth");
		leaderboard_fifth =GameObject.Find("lb_pannel/fifth");

		lowq = GameObject.Find("Start_Canvas/options_panel/lowq");
		medq = GameObject.Find("Start_Canvas/options_panel/medq");
		highq = GameObject.Find("Start_Canvas/options_panel/highq");

		enemylist = new GameObject[numenemies];
		bulletlist = new List<GameObject>();
		// The leaderboard rows and panels are looked up above while still active, because
		// GameObject.Find skips inactive objects. They are only deactivated after that.
		respawn = GameObject.FindGameObjectsWithTag("spawn_point");

		//Initialize UI
		crosshair.SetActive(false);
		uicanvas.SetActive(false);
		startCanvas.SetActive(true);
		leaderboard_first.SetActive(false);
		leaderboard_second.SetActive(false);
		leaderboard_third.SetActive(false);
		leaderboard_fourth.SetActive(false);
		leaderboard_fifth.SetActive(false);
		leaderboard.SetActive(false);
		dialogcanvas.SetActive(false);
		optionspannel.SetActive(false);
		soundOnBTN = GameObject.Find("TogglesoundOn");
		soundOffBTN = GameObject.Find("TogglesoundOff");

		// Runs after lowq, medq and highq are found, because it changes their interactable state.
		changeQualityLevel(2);

		//USER CALIBRATION FOR VR MODE
		initialVR(adds.vrmode);
		ToggleSound(soundon);
		// Runs last because it needs respawn, the UI texts and the adds reference set above.
		resetLevel(true);
	}


	//--------------GAMEPLAY-------------
	void Update () {
		// Panel placement runs before shooting and the timer each frame. It is independent of
		// them, and stopLevel may reactivate the dialog during handleTimer.
		updateDialog();
		triggerHandler();
		handleTimer();
	}

	/// <summary>
	/// Signature WaitAndDo uses to call setRdy back with a panel id.
	/// </summary>
	private delegate void DelayedMethod(int param);

	/// <summary>
	/// Levels 1–3 map to named quality presets. Distortion correction is on only for level 1. The
	/// current level's button is disabled so it cannot be chosen again. Any other value only hides
	/// ads.
	/// </summary>
	public void changeQualityLevel(int level){
		adds.hideAdds(true);
		if(level==1){
		    Cardboard.SDK.DistortionCorrection = true;
		    swapQuality(mobile_lowQuality);
		    lowq.GetComponent<Button>().interactable = false;
		    medq.GetComponent<Button>().interactable = true;
		    highq.GetComponent<Button>().interactable = true;
		}else if(level==2){
		    Cardboard.SDK.DistortionCorrection = false;
		    swapQuality(mobile_mediumQuality);
		    lowq.GetComponent<Button>().interactable = true;
		    medq.GetComponent<Button>().interactable = false;
		    highq.GetComponent<Button>().interactable = true;
		}else if(level==3){
		    Cardboard.SDK.DistortionCorrection = false;
		    swapQuality(mobile_highQuality);
		    lowq.GetComponent<Button>().interactable = true;
		    medq.GetComponent<Button>().interactable = true;
		    highq.GetComponent<Button>().interactable = false;
		   
		}
	}
	/// <summary>
	/// Linear search by preset name. If no preset matches, the quality level is left unchanged.
	/// Passing true also applies the expensive changes, such as anti-aliasing.
	/// </summary>
	private void swapQuality(string whichone){
		string[] names = QualitySettings.names;
		for(int i=0;i<names.Length;++i){
		    if(names[i]==whichone){
			QualitySettings.SetQualityLevel(i,true);
			break;
		    }
		}
	}


	/// <summary>
	/// Steps the round length by 15 seconds within maxtime. For example, 30 becomes 45, and at 120
	/// nothing changes. decreaseGameTime mirrors this down to mintime.
	/// </summary>
	public void increaseGameTime() {

		if(gametime+15f<=maxtime){
			gametime = gametime+15f;
			Text gametimetext = GameObject.Find("gameduration").GetComponent<Text>();
			gametimetext.text = gametime.ToString();
		}

	}
	
	public void decreaseGameTime() {

		if(gametime-15f>=mintime){
			gametime = gametime-15f;
			Text gametimetext = GameObject.Find("gameduration").GetComponent<Text>();
			gametimetext.text = gametime.ToString();
		}
	
	}
	//DIALOG HANDLING
	public void showOptions() {
		startpannel.SetActive(false);
		optionspannel.SetActive(true);
	}
	public void hideOptions() {
		startpannel.SetActive(true);
		optionspannel.SetActive(false);
	}
	public void triggerHandler() {

		// Shooting needs a running timer, so taps on the start or end screens do not fire bullets.
		if (Cardboard.SDK.CardboardTriggered && !timerpaused)
		{
			ShootBullet();
		}

	}

	/// <summary>
	/// Ad handling has three cases. On the first call from Start, ads are hidden. Outside VR mode,
	/// an interstitial and a banner are shown. In VR mode, only the banner is shown. The rest
	/// returns the player to a new spawn point, clears the score and shows the start panel with the
	/// current round length.
	/// </summary>
	public void resetLevel(bool initial = false) {
		if(!initial && !Cardboard.SDK.VRModeEnabled){
			adds.ShowInterstitial();
			adds.ShowBanner(false);
		}else if(initial){
			adds.hideAdds(true);
		}else{
			adds.ShowBanner(false);
		}
		// Re-enables score submission, which the previous round's successful post disabled.
		justSubmited = false;
		repositionMe();
	        crosshair.SetActive(false);
		togglePointer(true);
		score = 0;
		recalculatedScore = 0;
		scoreText.text = "0";
		resetTimer();
		dialogcanvas.SetActive(false);
		startCanvas.SetActive(true);
		// Makes the start panel fly to the gaze point right away instead of waiting for
		// updateDialog's delay.
		startcanvasrdy = true;
		startcanvascounting = false;
		Text gametimetext = GameObject.Find("gameduration").GetComponent<Text>();
		gametimetext.text = gametime.ToString();
	}
	public void startMyLevel() {
		adds.hideAdds(true);
		crosshair.SetActive(true);
		togglePointer(false);
		// Enemies spawn at startingPosition, which repositionMe set to the player's spawn point.
		createEnemies();
		startCanvas.SetActive(false);
		uicanvas.SetActive(true);
		startTimer();
	}

	private void gameOver(){
		stopLevel();
	}



	/// <summary>
	/// Reached from handleTimer when time runs out, or from gameOver. The timer is paused so
	/// handleTimer does not call this again on later frames.
	/// </summary>
	public void stopLevel() {//ENDGAME
	        crosshair.SetActive(false);
		togglePointer(true);
		destroyEnemies();
		DestroyBullets();
		pauseTimer();
		hideHighScoresSubmit();
		dialogcanvas.SetActive(true);
		dialogcanvasrdy = true;
		dialogcanvascounting = false;
		// Called last so the end-dialog buttons it disables are already active and findable.
		preventMisclick();
	}

	//DEVICE CALIBRATION FOR VR MODE
	public void initialVR(bool initial){
		// VR mode raises the score and timer panels to a local y of 0.71. Non-VR mode uses 0.5.
		// ToggleVRMode applies the same two layouts based on the SDK's current mode.
		if(initial){
			Vector3 newpos = scorecanvas.transform.localPosition;
			newpos.y = 0.71f;
			scorecanvas.transform.localPosition = newpos;

			newpos = uicanvas.transform.localPosition;
			newpos.y = 0.71f;
			uicanvas.transform.localPosition = newpos;
			Cardboard.SDK.VRModeEnabled = true;
		}else{
			Vector3 newpos = scorecanvas.transform.localPosition;
			newpos.y = 0.5f;
			scorecanvas.transform.localPosition = newpos;

			newpos = uicanvas.transform.localPosition;
			newpos.y = 0.5f;
			uicanvas.transform.localPosition = newpos;
			Cardboard.SDK.VRModeEnabled = false;
		}
	}

	public void ToggleVRMode(){
		if(Cardboard.SDK.VRModeEnabled){
			Vector3 newpos = scorecanvas.transform.localPosition;
			newpos.y = 0.5f;
			scorecanvas.transform.localPosition = newpos;

			newpos = uicanvas.transform.localPosition;
			newpos.y = 0.5f;
			uicanvas.transform.localPosition = newpos;
			Cardboard.SDK.VRModeEnabled = false;
		}else{
			Vector3 newpos = scorecanvas.transform.localPosition;
			newpos.y = 0.71f;
			scorecanvas.transform.localPosition = newpos;
			newpos = uicanvas.transform.localPosition;
			newpos.y = 0.71f;
			uicanvas.transform.localPosition = newpos;
			Cardboard.SDK.VRModeEnabled = true;
		}
	}

	public void explode(Vector3 location) {
		Instantiate(myExplosion, location, Quaternion.identity);
	}

	private void togglePointer(bool val){
	    mypointer.enabled = val;
	}

	//ENEMY AND BULLET handling
	public void loseLife() {
		Handheld.Vibrate();
	}

	//AMMO TYPE , one at this moment
	private void ShootBullet()
		{
		    //bullets spawn slightly below the camera
			bulletlist.Add(Instantiate(myBullet, maincam.transform.position-new Vector3(0f,0.1f,0f), Quaternion.identity));
		}
	private void DestroyBullets(){
		foreach(GameObject bullet in bulletlist){
			Destroy(bullet);
		}
		bulletlist.Clear();
	}

	private void createEnemies() {
		for (int i = 0; i < numenemies; i++) {
			// Fills the array sized to numenemies in Start. destroyEnemies walks the same range.
			enemylist[i] =  Instantiate(myEnemy, startingPosition, Quaternion.identity);
		}
	}

	private void destroyEnemies() {
		for (int i = 0; i < numenemies; i++) {
			Destroy(enemylist[i]);
		}
	}

	//Keep drop down / panels on same distance from player
	
	private void updateDialog(){
		
		// Shared target for all three panels: uidistance metres along the camera's forward
		// direction.
		Vector3 targetpos = maincam.transform.position + maincam.transform.forward * uidistance;

		if(startCanvas.activeSelf){
			if(startcanvasrdy){
				// While ready, the panel eases toward the target and turns to face away from the
				// camera. It stops following once it is within tolerance and within 5 degrees of
				// the target rotation.
				startCanvas.transform.position = Vector3.Lerp(startCanvas.transform.position, targetpos, Time.deltaTime * followspeed );
				Vector3 dir = startCanvas.transform.position - maincam.transform.position;
				Quaternion lookRot = Quaternion.LookRotation(dir);
				startCanvas.transform.rotation = Quaternion.Lerp(startCanvas.transform.rotation, lookRot, Time.deltaTime * followspeed);
				if(vecCompare(targetpos,startCanvas.transform.position,allowuioffset) && quatCompare(lookRot, startCanvas.transform.rotation)){
					startcanvasrdy = false;
					startcanvascounting = false;
				}
			}else if(!startcanvascounting && !vecCompare(targetpos,startCanvas.transform.position,allowuioffset)){
				startcanvascounting = true; //counting pauses updates
				StartCoroutine(WaitAndDo(followdelay, new DelayedMethod(setRdy), 1));
			}
		}else{
			// Inactive panels are snapped to the target so they appear in front of the player when
			// shown.
			startCanvas.transform.position = targetpos;
		}

		if(dialogcanvas.activeSelf){
			if(dialogcanvasrdy){
				dialogcanvas.transform.position = Vector3.Lerp(dialogcanvas.transform.position, targetpos, Time.deltaTime * followspeed );
				Vector3 dir = dialogcanvas.transform.position - maincam.transform.position;
				Quaternion lookRot = Quaternion.LookRotation(dir);
				dialogcanvas.transform.rotation = Quaternion.Lerp(dialogcanvas.transform.rotation , lookRot, Time.deltaTime * followspeed);
				if(vecCompare(targetpos, dialogcanvas.transform.position, allowuioffset) && quatCompare(lookRot,dialogcanvas.transform.rotation)){
					dialogcanvasrdy = false;
					dialogcanvascounting = false;
				}
			}else if(!dialogcanvascounting && !vecCompare(targetpos,dialogcanvas.transform.position,allowuioffset)){
				dialogcanvascounting = true; //counting pauses updates
				StartCoroutine(WaitAndDo(followdelay, new DelayedMethod(setRdy), 2));
			}
		}else{
			dialogcanvas.transform.position = targetpos;
		}

		if(leaderboard.activeSelf){
			if(leaderboardrdy){
				leaderboard.transform.position = Vector3.Lerp(leaderboard.transform.position, targetpos, Time.deltaTime * followspeed );
				Vector3 dir = leaderboard.transform.position - maincam.transform.position;
				Quaternion lookRot = Quaternion.LookRotation(dir);
				leaderboard.transform.rotation = Quaternion.Lerp(leaderboard.transform.rotation, lookRot, Time.deltaTime * followspeed);
				if(vecCompare(targetpos,leaderboard.transform.position,allowuioffset) && quatCompare(lookRot,leaderboard.transform.rotation)){
					leaderboardrdy = false;
					leaderboardcounting = false;
				}
			}else if(!leaderboardcounting && !vecCompare(targetpos,leaderboard.transform.position,allowuioffset)){
				leaderboardcounting = true; //counting pauses updates
				StartCoroutine(WaitAndDo(followdelay, new DelayedMethod(setRdy), 3));
			}
		}else{
			leaderboard.transform.position = targetpos;
		}
		
	}

	/// <summary>
	/// Waits, then calls the delegate with the panel id. setRdy ignores ids other than 1, 2 and 3.
	/// </summary>
	IEnumerator WaitAndDo(float time, DelayedMethod method, int whichone){
		yield return new WaitForSeconds(time);
		method(whichone);
	}

	/// <summary>
	/// Locks the end-dialog buttons for 2 seconds after a round, so a trigger press still held from
	/// shooting cannot hit them.
	/// </summary>
	public void preventMisclick(){
		GameObject.Find("highscores").GetComponent<Button>().interactable = false;
		GameObject.Find("RestartGameBTN").GetComponent<Button>().interactable = false;
		StartCoroutine(WaitingJustForYou());
	}
	IEnumerator WaitingJustForYou(){
		yield return new WaitForSeconds(2);
		GameObject.Find("highscores").GetComponent<Button>().interactable = true;
		GameObject.Find("RestartGameBTN").GetComponent<Button>().interactable = true;
	}

	public void setRdy(int can){
		if(can == 1){
			startcanvasrdy = true;
			startcanvascounting = false;
		}else if(can == 2){
			dialogcanvasrdy = true;
			dialogcanvascounting = false;
		}else if(can == 3){
			leaderboardrdy = true;
			leaderboardcounting = false;
		}
	}

	/// <summary>
	/// Counts as aligned below 5 degrees. Exact equality would rarely be reached by the lerp.
	/// </summary>
	public bool quatCompare(Quaternion one, Quaternion two){
		if(Quaternion.Angle(one,two) < 5f)return true;
		return false;
	}

	/// <summary>
	/// Compares squared lengths to avoid a square root. The allowed distance is |one| × precision.
	/// For example, with a target 10 units from the origin and precision 0.0014, a panel within
	/// 0.014 units counts as arrived.
	/// </summary>
	public bool vecCompare(Vector3 one, Vector3 two, float precision = 0.0014f){
		
		float sqrLen = (one-two).sqrMagnitude;
		if(sqrLen<=(one*precision).sqrMagnitude)return true;
		return false;
	}

	//SCORE HANDLING

	public void addScore() {
		score+=1;
		scoreText.text = score.ToString();
	}
	/// <summary>
	/// The score never goes below zero. At 0, one more penalty keeps it at 0.
	/// </summary>
	public void substractScore() {
		score-=1;
		if(score<0)score=0;
		scoreText.text = score.ToString();
	}


	//TIMER
	private void handleTimer(){
		// The timer only runs and displays while the in-game UI is visible.
		if(uicanvas.activeSelf){
			if(!timerpaused){
				timer-=Time.deltaTime;
				// The first frame below zero pauses the timer and ends the round. Setting the
				// pause first stops this branch from running again.
				if(timer<0f){
					timerpaused = true;
					stopLevel();
				}
			}

			// Overshoot past zero is shown as "0.00" rather than a negative time.
			if(timer<0){
				timertxt.text = "0.00";
			}else{
				timertxt.text = (timer).ToString("F2");
			}
		}
	}

	private void pauseTimer(){
		timerpaused = true;
	}
	private void resumeTimer(){
		timerpaused = false;
	}
	private void startTimer(){
		timerpaused = false;
		timer = gametime;
	}
	private void resetTimer(){
		timerpaused = true;
		timer = gametime;
	}

	public void repositionMe(){

		// Rerolls until the index differs from the previous spawn point. With four spawn points
		// and a previous index of 2, the result is 0, 1 or 3.
		int spawnIndex = UnityEngine.Random.Range(0,respawn.Length);
		while(spawnIndex==prevstartingposition){
		    spawnIndex = UnityEngine.Random.Range(0,respawn.Length);
		}
		prevstartingposition = spawnIndex;
		Vector3 spawnPosition = respawn[spawnIndex].transform.position;
		startingPosition = spawnPosition;
		cbplayer.transform.position = spawnPosition;
	}

	//GENERAL FUNCTIONS

	public void ToggleSound(bool nextstate) {
		// Does nothing if there is no main camera, so soundon keeps its old value in that case.
		if(Camera.main){
			AudioListener myaudio = Camera.main.gameObject.GetComponent<AudioListener>();
			myaudio.enabled = nextstate;
			soundon = nextstate;
			// Shows the button that performs the opposite action: while sound is on, the "off"
			// toggle is visible.
			if(soundon){
				AudioListener.pause = false;
				AudioListener.volume = 1f;
				soundOffBTN.SetActive(true);
				soundOnBTN.SetActive(false);
			}else{
				AudioListener.pause = true;
				AudioListener.volume = 0f;
				soundOffBTN.SetActive(false);
				soundOnBTN.SetActive(true);
			}
		}
	}

	public void hideHighScoresSubmit() {
		submitScoresPannel.SetActive(false);
		restartPannel.SetActive(true);
	}
	/// <summary>
	/// The multiplier depends on the round length. For example, a score of 10 in a 30-second round
	/// uses ×3 and gives 30 points; a 60-second round uses ×2 and gives 20.
	/// </summary>
	public void showHighScoresSubmit() {
		submitScoresPannel.SetActive(true);
		scoresFeedback.SetActive(false);
		// After a successful submit, the button stays disabled until resetLevel clears
		// justSubmited.
		if(!justSubmited)GameObject.Find("submitMyScoreBtn").GetComponent<Button>().interactable = true;
		restartPannel.SetActive(false);
		int multiplier = 2;
		if(gametime==15f){
		    multiplier = scoreMultipliers[0];
		}else if(gametime==30f){
		    multiplier = scoreMultipliers[1];
		}else{
		    multiplier = scoreMultipliers[2];
		}
		GameObject.Find("MultiplierText").GetComponentInChildren<Text>().text = "x"+multiplier.ToString();
		GameObject.Find("ScoreText").GetComponentInChildren<Text>().text = (score*multiplier).ToString()+" points";
		// submitHighScores posts this value, so this method must run first. Otherwise the post
		// sends the 0 set by resetLevel.
		recalculatedScore = score*multiplier;
	}

	public void submitHighScores(){
		string playernickname = GameObject.Find("PlayerNickname").GetComponentInChildren<Text>().text;
		postScore(recalculatedScore, playernickname);
		// Saves the nickname that was just submitted.
		PlayerPrefs.SetString("mynickname", playernickname);
		PlayerPrefs.Save();
	}



	//NETWORK REQUESTS
	
	private void getLeaderBoard(){
		string url = "http://scores.example/vr/score.php";
		
		
		//Form with only 1 field
		WWWForm post = new WWWForm();
		// Fetch request. WaitForRequest is started with submitting set to false, so the reply only
		// fills the leaderboard.
		post.AddField("emptything","good4you");
		
		//get
		WWW www = new WWW(url, post);
		//wait
		StartCoroutine(WaitForRequest(www, false));
	}
	
	//send scores to server
	private void postScore(int score, string name = "UnknownPlayer"){
	    //sending signal to leaderboard
	        string url = "http://scores.example/vr/score.php";
	        
	    WWWForm post = new WWWForm();
	    // Submit request carrying the multiplied score and the nickname. The reply is handled with
	    // submitting set to true.
	    post.AddField("insert","whatever");
	    post.AddField("myscore",score);
	    post.AddField("nickname",name);
	    
	    
	    //get
	    WWW www = new WWW(url, post);
	    //wait
	    StartCoroutine(WaitForRequest(www));
	}
	
	/// <summary>
	/// Yields until the request finishes. The reply counts as a success only when there is no
	/// transport error and the JSON has no "error" key. Any other case shows the retry message
	/// instead.
	/// </summary>
	IEnumerator WaitForRequest(WWW www, bool submitting = true){
		yield return www;

		if(www.error==null){
		    JSONNode json = JSON.Parse(www.text);

		    if(json["error"]==null){
			if(submitting){
			    GameObject.Find("submitMyScoreBtn").GetComponent<Button>().interactable = false;
			    justSubmited=true;
			    scoresFeedback.GetComponent<Text>().text = "Thank you!";
			    scoresFeedback.SetActive(true);
			}
			displayLeaderboard(json);
		    }else{
			scoresFeedback.GetComponent<Text>().text = "Error! Please try again...";
			scoresFeedback.SetActive(true);
		    }
		
		}else{
		    scoresFeedback.GetComponent<Text>().text = "Error! Please try again...";
		    scoresFeedback.SetActive(true);
		}
	}
	
	/// <summary>
	/// A null argument means a button press, so the board is fetched first and filled later when
	/// the reply calls back with JSON.
	/// </summary>
	public void displayLeaderboard(JSONNode myarr = null){
		if(myarr==null){
		    getLeaderBoard();//this runs only on leaderboard button
		}else{
		    if(myarr!=null){

			int j = 0;
			// Walks the "ladder" array until an index returns null. Only entries 0–4 are written
			// to the five rows; later entries are skipped.
			while(myarr["ladder"][j]!=null){
			    if(j==0){

				leaderboard_first.SetActive(true);
				leaderboard_first.GetComponent<Text>().text = myarr["ladder"][j]["score"] + "pt " + myarr["ladder"][j]["nick"];
			    }else if(j==1){
				leaderboard_second.SetActive(true);
				leaderboard_second.GetComponent<Text>().text = myarr["ladder"][j]["score"] + "pt " + myarr["ladder"][j]["nick"];
			    }else if(j==2){
				leaderboard_third.SetActive(true);
				leaderboard_third.GetComponent<Text>().text = myarr["ladder"][j]["score"] + "pt " + myarr["ladder"][j]["nick"];
			    }else if(j==3){
				leaderboard_fourth.SetActive(true);
				leaderboard_fourth.GetComponent<Text>().text = myarr["ladder"][j]["score"] + "pt " + myarr["ladder"][j]["nick"];
			    }else if(j==4){
				leaderboard_fifth.SetActive(true);
				leaderboard_fifth.GetComponent<Text>().text = myarr["ladder"][j]["score"] + "pt " + myarr["ladder"][j]["nick"];
			    }
			    j+=1;
			}
		    }
		}
		// The board is shown at once, even before the fetch returns. Its rows keep their previous
		// text or stay hidden until the reply arrives.
		leaderboard.SetActive(true);
		leaderboardrdy = true;
		leaderboardcounting = false;
		// Remembers that the end dialog was hidden here, so hideLeaderBoard can restore it.
		if(dialogcanvas.activeSelf){
		    dialogWasOpen=true;
		    dialogcanvas.SetActive(false);
		}
	}
	
	public void hideLeaderBoard(){
	    	leaderboard.SetActive(false);
		if(dialogWasOpen){
		    dialogWasOpen = false;
		    dialogcanvas.SetActive(true);
			// Makes the restored dialog fly to the current gaze point right away.
			dialogcanvasrdy = true;
			dialogcanvascounting = false;
		}
	}
}

public enum WaterQuality {
	Low ,
	Medium,
	High
}
