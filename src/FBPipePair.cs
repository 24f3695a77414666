/*
 * Each frame this pipe pair destroys itself once it is over 15 units left of the viewport, and
 * scores one point when the bird reaches it.
 */
using UnityEngine;

using Prime31.CylaRio;

public class FBPipePair : MonoBehaviour {

    private FBLevelDirector levelDirector;
    private bool isAddedScore = false;
    
    void Awake() {
        levelDirector = FBLevelDirector.instance;
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        if(transform.position.x - levelDirector.viewport.position.x < -15) {
            Destroy(gameObject);
        }
        if(!isAddedScore) {
            if(levelDirector.bird.transform.position.x >= transform.position.x) {
                // Set before PassPipe so the pair scores only once.
                isAddedScore = true;
                levelDirector.PassPipe();
            }
        }
	}
}
