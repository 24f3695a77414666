/*
 * Drives the revive panel. Show slides it to x = 0 and starts a countdown, and Hide moves it to x
 * = -20 and stops it. The buttons and a timeout lead to the level director's accept or reject
 * handlers. Enable and Disable only toggle the buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31.CylaRio;

public class FBReborn : MonoBehaviour {

    public TextMesh timeTextMesh;
    
    /// <summary>
    /// Write-only; a negative value blanks the label, which StopCountdown relies on.
    /// </summary>
    private int time {
        set {
            if(value >= 0) {
                timeTextMesh.text = value.ToString();
            } else {
                timeTextMesh.text = string.Empty;
            }
        }
    }
    
    private FBLevelDirector levelDirector;
    
	void Awake() {
        levelDirector = FBLevelDirector.instance;
        Hide();
    }

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
    
    private void Countdown() {
        // Stopping first keeps a repeated Show from running two countdowns. Starting the coroutine
        // by name lets StopCoroutine find it by name.
        StopCountdown();
        StartCoroutine("CountdownIEnumerator");
    }
    
    private void StopCountdown() {
        StopCoroutine("CountdownIEnumerator");
        time = -1;
    }
    
    private IEnumerator CountdownIEnumerator() {
        // Counts 9 down to 0 at one-second steps, so Reject fires about ten seconds after Show.
        for(int i = 9; i >= 0; i--) {
            time = i;
            yield return new WaitForSeconds(1f);
        }
        Reject();
        yield return null;
    }
    
    public void Show() {
        Countdown();
        Vector3 v = transform.localPosition;
        v.x = 0;
        transform.localPosition = v;
    }
    
    public void Hide() {
        // Turns the buttons back on so the panel works the next time it is shown.
        Enable();
        Vector3 v = transform.localPosition;
        v.x = -20f;
        transform.localPosition = v;
        StopCountdown();
    }
    
    public void YesOnMouseDown() {
        Accept();
    }
    
    public void YesDebugPassOnMouseDown() {
        AcceptDebugPass();
    }
    
    private void Accept() {
        CMDebug.Log("FBReborn.Accept");
        StopCountdown();
        levelDirector.DidAcceptReborn();
    }
    
    private void AcceptDebugPass() {
        CMDebug.Log("FBReborn.Accept");
        StopCountdown();
        levelDirector.DidAcceptRebornDebugPass();
    }
    
    public void NoOnMouseDown() {
        Reject();
    }
    
    private void Reject() {
        CMDebug.Log("FBReborn.Reject");
        StopCountdown();
	    Hide();
        levelDirector.DidRejectReborn();
    }
    
    public void Enable() {
        buttons.Show();
    }
    
    public void Disable() {
        buttons.Hide();
    }
    
    public CMHideShow buttons;
}
