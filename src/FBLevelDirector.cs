using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Prime31;
using Prime31.CylaRio;
using Idreamsky;
using Parse;

#if UNITY_ANDROID
using Facebook;
#endif

public class FBLevelDirector : CMLevelDirector {
    
    private bool isGameStarted, isGameRunning, isCanRestart;
    
    public Transform opening;
    public Transform gameover;
    
    public FBBird bird;
    public Transform birdContainer;
    
    public Transform viewport;
    public FBPipePair pipePairPrefab, pipePair2Prefab, pipePairPrefabToUse;
    
    public Animator ground;
    
    public TextMesh gameoverText, scoreText, numberOfPlaysText, highestScoreText, boardScoreText, boardHighestScoreText;

    private int score_;
    private bool isBirdAlive = true;
    
    private float lastPipeGenerationPosition = float.PositiveInfinity;
    private float pipeGenerationInterval = 5.0f;

    private Vector2 velocity = new Vector2(3.7072241f, 0);
    
    private int previousHighestScore = 0;
    
    private int score {
        get {
            return score_;
        }
        set {
            score_ = value;
            scoreText.text = score_.ToString();
            int grade = CalculateGrade(score);
            if (grade > currentGrade) {
                currentGrade = grade;
                if (FBConfig.isBirdUpgradeEnabled) {
                    SwitchBirdByGrade(currentGrade, true);
                }
            }
        }
    }
    private int numberOfPlays {
        get {
            return PlayerPrefs.GetInt("numberOfPlays");
        }
        set {
            PlayerPrefs.SetInt("numberOfPlays", value);
        }
    }
    private int highestScore {
        get {
            return PlayerPrefs.GetInt("highestScore");
        }
        set {
            PlayerPrefs.SetInt("highestScore", value);
        }
    }
    private int lives {
        get {
            if(!PlayerPrefs.HasKey("lives")) {
                PlayerPrefs.SetInt("lives", 0);
            }
            return PlayerPrefs.GetInt("lives");
        }
        set {
            PlayerPrefs.SetInt("lives", value);
            livesTextMesh.text = value.ToString();
        }
    }
    
    public TextMesh livesTextMesh;
   
    public Transform bg1, bg2, bg3;
    public CMCover cover;
    
    public Transform medalPlatnium, medalGold, medalSilver, medalBronze;
    
    public new static FBLevelDirector instance {
        get {
            return CMLevelDirector.instance as FBLevelDirector;
        }
    }
    
    private FBAdmob admob;

    public Transform newSign;
    
    public AudioSource audioScore;
    
    public Transform gameoverButtons;
    
    public Transform badge1, badge2, badge3, badge4, badge5, badge6, badge7, badge8;
    
    protected override void Awake() {
        base.Awake();
    }
    
    protected override void Start () {
        base.Start();
        
        CMDebug.Log("FBLevelDirector.Start");
        numberOfPlays++;
        numberOfPlaysText.text = "Number of Plays: " + numberOfPlays.ToString();
        highestScoreText.text = "Highest Score: " + highestScore;
        
        if(CMConfig.isAdmobEnabled) {
            admob = FBAdmob.instance;
            if(!admob.isCreated) {
                admob.CreateTopBanner();
            }
        }
        
        RandomlySelectBackground();
        
        int enemyId = UnityEngine.Random.Range(1, 5);
        
        if(FBConfig.isIdreamskyEnabled) {
            CMIdreamskyAndroid.key = FBConfig.idreamskyKey;
            CMIdreamskyAndroid.appSecret = FBConfig.idreamskyAppSecret;
            CMIdreamskyAndroid.Init(FBConfig.isIdreamskyDebugEnabled, new Action<bool,string>(delegate(bool isSucceeded, string message) {
                if(isSucceeded) {
                    CMDebug.Log("CMIdreamskyAndroid.Init: isSucceeded=true");
                } else {
                    CMDebug.Log("CMIdreamskyAndroid.Init: isSucceeded=false; message=" + message);
                }
            }));
        }
        
        int grade = CalculateGrade(highestScore);
        if(FBConfig.isBirdUpgradeEnabled) {
            ShowBadge(grade);
        } else {
            ShowBadge(0);
        }
        
        if(FBConfig.isBirdUpgradeEnabled) {
            currentGrade = grade;
            SwitchBirdByGrade(grade, false);
            currentGrade = grade;
        } else {
            bird.SwitchBird(FBConfig.defaultBirdId, false);
        }
        
        if(CMConfig.isGoogleIABEnabled) {
            FBGoogleIAB.instance.Init();
            FBGoogleIAB.instance.CheckUnconsumedReborn(new Action<bool,FBGoogleIAB.PurchaseReturnCode>(delegate(bool isSucceeded, FBGoogleIAB.PurchaseReturnCode code) {
                if(isSucceeded) {
                    AfterDidConsumeUnconsumedReborn();
                }
            }));
        }
        
        StartCoroutine(StartIEnumerator());
    }

    private IEnumerator StartIEnumerator() {
        yield return new WaitForSeconds(1.0f);
        FBNetworkRequest.instance.LogStart();
        FBNetworkRequest.instance.GetAnnouncement(new Action<ParseObject>(delegate(ParseObject po) {
            if(po != null) {
                bool isEnabled = CMParse.Get<bool>(po, "isEnabled", false);
                if(isEnabled) {
                    int announcementId = CMParse.Get<int>(po, "announcementId", 0);
                    bool isForceUpdate = CMParse.Get<bool>(po, "isForceUpdate", false);
                    string forceUpdateUrl = CMParse.Get<string>(po, "forceUpdateUrl", null);
                    string messageAlert = CMParse.Get<string>(po, "messageAlert", null);
                    string alertUrl = CMParse.Get<string>(po, "alertUrl", null);
                    string messageToast = CMParse.Get<string>(po, "messageToast", null);
                    
                    CMDebug.Log("GetAnnouncement succeeded: " + po.ToString());
                    
                    if(isForceUpdate) {
                        Application.OpenURL(forceUpdateUrl);
                        controller.Disable();
                    } else {
                        string key = "announcement" + announcementId;
                        if(!PlayerPrefs.HasKey(key)) {
                            PlayerPrefs.SetInt(key, 1);
                            if(messageAlert != null) {
                                CMUtil.ShowAlert("Announcement", messageAlert, "Ok", new Action(delegate() {
                                    if(alertUrl != null) {
                                        Application.OpenURL(alertUrl);
                                    }
                                }));
                            }
                            if(messageToast != null) {
                                CMUtil.ShowToast(messageToast);
                            }
                        }
                    }
                }
            }
        }));
    }
    
    private void SwitchBirdByGrade(int grade, bool isShowCloud = false) {
        bird.SwitchBird(100 + grade, isShowCloud);
    }
    
    protected override void Update() {
        base.Update();
        
        if(isBirdAlive) {
            Vector3 viewportPosition = viewport.transform.position;
            viewportPosition.x += velocity.x * Time.deltaTime;
            viewport.transform.position = viewportPosition;
            
            if(isGameRunning) {
                if(viewportPosition.x > lastPipeGenerationPosition + pipeGenerationInterval) {
                    lastPipeGenerationPosition += pipeGenerationInterval;
                    
                    float pipePairY = UnityEngine.Random.Range(-1.0f, 3.5f);
                    float pipePairX = lastPipeGenerationPosition + 5.0f;
                    GeneratePipe(pipePairX, pipePairY);
                    if(FBConfig.isBirdAutoNavigationEnabled) {
                        bird.pipePositions.Add(new Vector3(pipePairX, pipePairY, 0));
                    }
                }
            }
        }
    }
    
    private void GeneratePipe(float x, float y) {
        CMDebug.Log("Generate Pipe");
        Instantiate(pipePairPrefabToUse, new Vector3(x, y, 0), Quaternion.identity);
    }
    
    public void ControllerOnMouseDown(Vector3 worldPoint) {
        if(!isGameStarted) {
            StartGame();
        } else if(isGameRunning) {
            Jump();
            if(FBConfig.isBirdAutoNavigationEnabled) {
                if(bird.autoJumped > 2) {
                    bird.isAutoEnabled = false;
                }
            }
        } else if(isCanRestart) {
            Application.LoadLevel("FBScene");
        }
    }
    
    private void StartGame() {
        if(!isGameStarted) {
            isGameStarted = true;
            isGameRunning = true;
            lastPipeGenerationPosition = viewport.transform.position.x;
            opening.gameObject.SetActive(false);
            bird.BeReady();
            birdContainer.transform.localPosition = Vector3.zero;
            Jump();
            
            scoreText.gameObject.renderer.enabled = true;
            
            if(CMConfig.isAdmobEnabled) {
                admob.HideBanner();
            }
            
            ShowMedal(0);
        
            lives = lives;
        }
    }
    
    private void Jump() {
        bird.Jump();
    }
    
    public void BirdHasDied() {
        Gameover();
    }
    
    private void ShowReborn() {
        StartCoroutine(ShowRebornIEnumerator());
    }
    
    private IEnumerator ShowRebornIEnumerator() {
        yield return new WaitForSeconds(1.0f);
        
        controller.Disable();
        
        reborn.Show();
    }
    
    public void DidAcceptRebornDebugPass() {
        DidPurchaseReborn();
    }
    
    public void DidAcceptReborn() {
        if(lives > 0) {
            Reborn();
        } else {
            PurchaseReborn();
        }
    }
    
    public void PurchaseReborn() {
        if(FBConfig.purchaseChannel == FBConfig.PurchaseChannel.GoogleIAB) {
            if(CMConfig.isGoogleIABEnabled) {
                FBGoogleIAB.instance.PurchaseReborn(new Action<bool,FBGoogleIAB.PurchaseReturnCode>(delegate(bool isSucceeded, FBGoogleIAB.PurchaseReturnCode code) {
                    CMDebug.Log("PurchaseReborn return");
                    CMUtil.HideProgressDialog();
                    if(isSucceeded) {
                        DidPurchaseReborn();
                    } else {
                        string toast = string.Empty;
                        switch(code) {
                        case FBGoogleIAB.PurchaseReturnCode.BillingIsNotSupported:
                            toast = "You may have not logged in Google Play.";
                            break;
                        case FBGoogleIAB.PurchaseReturnCode.Purchased:
                            toast = "You have purchased it previously.";
                            break;
                        case FBGoogleIAB.PurchaseReturnCode.PurchaseFailed:
                            toast = "Purchase cancelled.";
                            break;
                        }
                        CMUtil.ShowToast(toast);
                    }
                }));
            }
        } else if(FBConfig.purchaseChannel == FBConfig.PurchaseChannel.Idreamsky) {
            CMIdreamskyAndroid.Pay(FBConfig.idreamskyRebornPurchaseExtra,
                                 FBConfig.idreamskyRebornPurchasePid,
                                 FBConfig.idreamskyRebornPurchaseAmount,
                                 FBConfig.isIdreamskyDebugEnabled,
                                 new Action<bool,string>(delegate(bool isSucceeded, string message) {
                if(isSucceeded) {
                    FBNetworkRequest.instance.LogPurchase("idreamsky:" + FBConfig.idreamskyRebornPurchasePid, FBConfig.idreamskyRebornPurchaseAmount);
                    DidPurchaseReborn();
                } else {
                    CMUtil.ShowToast("Purchase failed.");
                }
            }));
        }
    }
    
    private void DidPurchaseReborn() {
        CMUtil.ShowToast("Successfully purchased!");
        FBNetworkRequest.instance.LogPurchase("DidPurchaseReborn");
        StartCoroutine(AfterDidPurchaseReborn());
    }
    
    private IEnumerator AfterDidPurchaseReborn() {
        reborn.Disable();
        int add = FBConfig.rebornLivesMultiplier;
        for(int i = 1; i <= add; i++) {
            lives++;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.5f);//So player can see how many lives are added.
        CheckReborn();
    }
    
    private void AfterDidConsumeUnconsumedReborn() {
        lives += FBConfig.rebornLivesMultiplier;
    }
    
    private void CheckReborn() {
        if(lives > 0) {
            Reborn();
        } else {
            DoesNotReborn();
        }
    }
    
    public void DidRejectReborn() {
        DoesNotReborn();
    }
    
    public void DoesNotReborn() {
        controller.Enable();
        
        StartCoroutine(ShowGameoverIEnumerator());
    }
    
    private void Reborn() {
        StartCoroutine(RebornIEnumerator());
    }
    
    private IEnumerator RebornIEnumerator() {
        reborn.Disable();
        lives--;
        
        controller.Enable();
        reborn.Hide();
        bird.Reborn();
        isGameRunning = true;
        isBirdAlive = true;
        
        if(CMConfig.isAdmobEnabled) {
            admob.HideBanner();
        }
        
        yield return null;
    }
    
    private void Gameover() {
        isGameRunning = false;
        isBirdAlive = false;
        cover.Flash(0.3f, 0.8f, 0);
        
        if(CMConfig.isAdmobEnabled) {
            admob.ShowBanner();
        }
        
        previousHighestScore = highestScore;
        
        if(score > highestScore) {
            highestScore = score;
        }
        
        FBNetworkRequest.instance.LogScore(score);

        if(FBConfig.isRebornEnabled) {
            ShowReborn();
        } else {
            DoesNotReborn();
        }
    }
    
    private IEnumerator ShowGameoverIEnumerator() {
        scoreText.gameObject.renderer.enabled = false;
        ground.SetBool("isGameRunning", false);
        boardHighestScoreText.text = previousHighestScore.ToString();
        gameoverButtons.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        gameover.gameObject.GetComponent<Animator>().SetBool("isShow", true);
        yield return new WaitForSeconds(2.0f);
        for(int i = 0; i <= score; i++) {
            boardScoreText.text = i.ToString();
            yield return new WaitForSeconds(0.05f);
        }
        if(score > previousHighestScore) {
            CMUtil.ShowChildren(newSign, false);
        }
        boardHighestScoreText.text = highestScore.ToString();
        if(score >= 40) {
            ShowMedal(4);
        } else if(score >= 30) {
            ShowMedal(3);
        } else if(score >= 20) {
            ShowMedal(2);
        } else if(score >= 10) {
            ShowMedal(1);
        } else {
            ShowMedal(0);
        }
        gameoverButtons.gameObject.SetActive(true);
        isCanRestart = true;
    }
    
    private void ShowGameoverText(string s) {
        gameoverText.text = s;
    }
    
    public void PassPipe() {
        score++;
        
        audioScore.Play();
    }
    
    private void RandomlySelectBackground() {
        int i = UnityEngine.Random.Range(FBConfig.minBackgroundId, FBConfig.maxBackgroundId + 1);
        if(numberOfPlays <= 3) {
            i = FBConfig.minBackgroundId;
        }
        SelectBackground(i);
    }
    
    private void SelectBackground(int i) {
        switch(i) {
        case 1:
            bg1.gameObject.SetActive(true);
            bg2.gameObject.SetActive(false);
            bg3.gameObject.SetActive(false);
            pipePairPrefabToUse = pipePairPrefab;
            break;
        case 2:
            bg1.gameObject.SetActive(false);
            bg2.gameObject.SetActive(true);
            bg3.gameObject.SetActive(false);
            pipePairPrefabToUse = pipePair2Prefab;
            break;
        case 3:
            bg1.gameObject.SetActive(false);
            bg2.gameObject.SetActive(false);
            bg3.gameObject.SetActive(true);
            pipePairPrefabToUse = pipePairPrefab;
            break;
        }
    }
    
    private void ShowMedal(int i) {
        switch(i) {
        case 0:
            medalBronze.renderer.enabled = false;
            medalSilver.renderer.enabled = false;
            medalGold.renderer.enabled = false;
            medalPlatnium.renderer.enabled = false;
            break;
        case 1:
            medalBronze.renderer.enabled = true;
            medalSilver.renderer.enabled = false;
            medalGold.renderer.enabled = false;
            medalPlatnium.renderer.enabled = false;
            break;
        case 2:
            medalBronze.renderer.enabled = false;
            medalSilver.renderer.enabled = true;
            medalGold.renderer.enabled = false;
            medalPlatnium.renderer.enabled = false;
            break;
        case 3:
            medalBronze.renderer.enabled = false;
            medalSilver.renderer.enabled = false;
            medalGold.renderer.enabled = true;
            medalPlatnium.renderer.enabled = false;
            break;
        case 4:
            medalBronze.renderer.enabled = false;
            medalSilver.renderer.enabled = false;
            medalGold.renderer.enabled = false;
            medalPlatnium.renderer.enabled = true;
            break;
        }
        if(i >= 1) {
            CMUtil.ShowSprite(medalStar.transform);
        } else {
            CMUtil.HideSprite(medalStar.transform);
        }
    }
    
    public void RateOnMouseDown(Vector3 worldPoint) {
        CMUtil.OpenAppStoreWebpage();
    }

    public void FacebookOnMouseDown(Vector3 worldPoint) {
        ShareScreenshotToFacebook();
    }
        
    private string TakeScreenshot() {
        Debug.Log("FBLevelDirector.TakeScreenshot");
        string path = string.Concat(CMConfig.appDataRoot, "/screenshot.png");
        Application.CaptureScreenshot(path, 1);
        return path;
    }
    
    private void ShareScreenshotToFacebook() {
        isCanRestart = false;
        EtceteraAndroid.showProgressDialog(string.Empty, "Please wait");
        StartCoroutine(TakeScreenshotIEnumerator());
    }

    private IEnumerator TakeScreenshotIEnumerator() {
        yield return new WaitForEndOfFrame();
        
        byte[] bytes = CMCamera.TakeScreenshotAsBytes();
        
        Action<string> promptOk = null;
        Action promptCancelled = null;
        Action promptDone = new Action(delegate() {
            EtceteraAndroidManager.promptFinishedWithTextEvent -= promptOk;
            EtceteraAndroidManager.promptCancelledEvent -= promptCancelled;
        });
        Action reset = new Action(delegate() {
            EtceteraAndroid.hideProgressDialog();
            isCanRestart = true;
        });
        promptOk = new Action<string>(delegate(string message) {
            promptDone();
            FBFacebook.ShareToFacebook(bytes, message, new Action<bool>(delegate(bool isUploaded) {
                if(isUploaded) {
                    CMUtil.ShowToast("Challenge issued!");
                }
                reset();
            }));
        });
        EtceteraAndroidManager.promptFinishedWithTextEvent += promptOk;
        promptCancelled = new Action(delegate() {
            promptDone();
            reset();
            CMUtil.ShowToast("Sharing cancelled.");
        });
        EtceteraAndroidManager.promptCancelledEvent += promptCancelled;
        
        string defaultMessage = "Can you beat my score of " + score + " at " + CMConfig.appName + "? " + FBConfig.facebookShareRedirectUrl;
        EtceteraAndroid.showAlertPrompt(string.Empty, "Share", string.Empty, defaultMessage, "Ok", "Cancel");
    }
    
    public void ShareOnMouseDown(Vector3 worldPoint) {
        string path = CMCamera.TakeScreenshotAsFile();
        CMSocialAndroid.ShareImage(path, "Share");
    }
    
    private int CalculateGrade(int score) {
        if(score >= FBConfig.birdGrade8Score) {
            return 8;
        } else if(score >= FBConfig.birdGrade7Score) {
            return 7;
        } else if(score >= FBConfig.birdGrade6Score) {
            return 6;
        } else if(score >= FBConfig.birdGrade5Score) {
            return 5;
        } else if(score >= FBConfig.birdGrade4Score) {
            return 4;
        } else if(score >= FBConfig.birdGrade3Score) {
            return 3;
        } else if(score >= FBConfig.birdGrade2Score) {
            return 2;
        } else {
            return 1;
        }
    }
    
    public FBReborn reborn;
    
    public CMButton controller;
    
    private int currentGrade;
    
    private void ShowBadge(int grade) {
        CMUtil.HideChildren(badge1, false);
        CMUtil.HideChildren(badge2, false);
        CMUtil.HideChildren(badge3, false);
        CMUtil.HideChildren(badge4, false);
        CMUtil.HideChildren(badge5, false);
        CMUtil.HideChildren(badge6, false);
        CMUtil.HideChildren(badge7, false);
        CMUtil.HideChildren(badge8, false);
        switch(grade) {
        case 1:
            CMUtil.ShowChildren(badge1, false);
            break;
        case 2:
            CMUtil.ShowChildren(badge2, false);
            break;
        case 3:
            CMUtil.ShowChildren(badge3, false);
            break;
        case 4:
            CMUtil.ShowChildren(badge4, false);
            break;
        case 5:
            CMUtil.ShowChildren(badge5, false);
            break;
        case 6:
            CMUtil.ShowChildren(badge6, false);
            break;
        case 7:
            CMUtil.ShowChildren(badge7, false);
            break;
        case 8:
            CMUtil.ShowChildren(badge8, false);
            break;
        }
    }
    
    public CMRandomPosition medalStar;
    
    private static Action<bool, string> ad;
}
