/*
 * Logs gameplay events to Parse and looks up the current announcement. Each log method runs only
 * when CMConfig.isNetworkLogEnabled is set, fills a new ParseObject through AddBasicInfo plus its
 * own fields, and starts SaveAsync without waiting. The announcement lookup ignores that flag,
 * runs as a coroutine and always ends with one callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using Prime31;
using Prime31.CylaRio;
using Parse;

public class FBNetworkRequest : CMNetworkLog {

    public new static FBNetworkRequest instance {
        get {
            // Built on first access and kept in the base-class field, so all callers share one
            // object.
            if(CMNetworkLog._instance == null) {
                CMNetworkLog._instance = new FBNetworkRequest();
            }
            return CMNetworkLog._instance as FBNetworkRequest;
        }
    }
    
    void Start() {
    }
    
    void Update() {
    }
    
    public void LogStart() {
        if(CMConfig.isNetworkLogEnabled) {
            ParseObject parseObject = new ParseObject("FlabbyBirdRun");
            AddBasicInfo(parseObject);
            parseObject.SaveAsync();
        }
    }
    
    public void LogScore(int score) {
        if(CMConfig.isNetworkLogEnabled) {
            ParseObject parseObject = new ParseObject("FlabbyBirdScore");
            AddBasicInfo(parseObject);
            parseObject["score"] = score;
            parseObject.SaveAsync();
        }
    }
    
    public void LogPurchase(string description, float price = 0) {
        if(CMConfig.isNetworkLogEnabled) {
            ParseObject parseObject = new ParseObject("FlabbyBirdPurchase");
            AddBasicInfo(parseObject);
            parseObject["description"] = description;
            parseObject["price"] = price;
            parseObject.SaveAsync();
        }
    }

    public void GetAnnouncement(Action<ParseObject> callback) {
        // Borrows CMLevelDirector.instance to host the coroutine, so a level director must exist
        // first.
        CMLevelDirector.instance.StartCoroutine(GetAnnouncementIEnumerator(callback));
    }
    
    public IEnumerator GetAnnouncementIEnumerator(Action<ParseObject> callback) {
        CMDebug.Log("FBNetworkRequest.GetAnnouncement");
        
        ParseQuery<ParseObject> query = ParseObject.GetQuery("FlabbyBirdAnnouncement");
        query = query.WhereEqualTo("versionName", CMConfig.versionName);
        query = query.WhereEqualTo("isEnabled", true);
        Task<ParseObject> t = query.FirstOrDefaultAsync();
        // Yields once per frame instead of blocking the main thread.
        while(!t.IsCompleted) {
            yield return null;
        }
        // A faulted query and a query with no match both reach the callback as null.
        ParseObject result = t.IsFaulted ? null : t.Result;
        if(result == null) {
            CMDebug.Log("GetAnnouncement: Result is null.");
        } else {
            CMDebug.Log("GetAnnouncement: Result: " + result);
        }
        callback(result);
    }
}
