/*
 * Controls the player bird: flapping, tilt, a height cap, death on any trigger or collision, and a
 * rebirth sequence with temporary invincibility and blinking. Gravity stays off until BeReady sets
 * isReady, after which Update applies it each frame. Jump, Die and the collision handlers all
 * check isAlive, and Die reports only once to FBLevelDirector. When auto navigation is on in
 * FBConfig, a coroutine steers the bird from pipePositions, which this class only reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBBird : CMSprite {
    private bool isReady = false;
    private bool isFixed = false;
    private FBLevelDirector levelDirector;
    private float gravity = 2.7f;
    private float upVelocity = 8.5f;
    private Quaternion toRotation;
    private bool isAlive = true;
    private float rotationSpeed = 5;
    private bool isFollowRotation = true;
    /// <summary>
    /// World y above which Update clamps the bird back, so jumps can't carry it off the top.
    /// </summary>
    private float maxHeight = 8;
    public Animator containerAnimator;

    public AudioSource audioJump;
    public AudioSource audioJump2;
    public AudioSource audioDie;
    public AudioSource audioReborn;
    public AudioSource audioEvolve;
    public List<Vector3> pipePositions = null;
    public int autoJumped = 0;
    public bool isAutoEnabled = true;

    private bool isInvincible = false;
    private bool isJustReborn;

    public CMRandomPosition star;
    public CMRandomPosition star2;
    public CMRandomPosition star3;
    private Vector2 originalLocalPosition;
    private int grade;

    private void Awake() {
        base.Awake();

        originalLocalPosition = transform.localPosition;
    }

    private void Start() {
        base.Start();

        // Zero gravity keeps the bird hovering until BeReady lets Update apply the real value.
        rigidbody2D.gravityScale = 0f;
        levelDirector = FBLevelDirector.instance;

        if (FBConfig.isBirdAutoNavigationEnabled) {
            pipePositions = new List<Vector3>();
            StartCoroutine(AutoIEnumerator());
        }
    }

    /// <summary>
    /// Polls every 0.05 s. Once the bird is 1 unit past the first pipe, it drops that pipe and
    /// counts it; otherwise it jumps while below the pipe's y minus 0.3. Example: with a pipe at
    /// (5, 2), a bird at (4, 1.6) jumps because 1.6 &lt; 1.7, and at x 6 the pipe is removed.
    /// </summary>
    private IEnumerator AutoIEnumerator() {
        while (true) {
            if (isAutoEnabled && pipePositions.Count > 0) {
                if (transform.position.x >= pipePositions[0].x + 1) {
                    pipePositions.RemoveAt(0);

                    ++autoJumped;
                }
                else if (transform.position.y < pipePositions[0].y - 0.3f) {
                    Jump();
                }
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    private void Update() {
        if (isReady) {
            rigidbody2D.gravityScale = gravity;

            // Rotation
            if (isFollowRotation) {
                // While falling slower than 7 and alive, the bird tilts up to 20 degrees quickly;
                // falling faster or dead, it noses toward -100 degrees more slowly.
                if (rigidbody2D.velocity.y > -7f && isAlive) {
                    toRotation = Quaternion.Euler(0, 0, 20);
                    rotationSpeed = 12;
                }
                else {
                    toRotation = Quaternion.Euler(0, 0, -100);
                    rotationSpeed = 8;
                }

                // Frame-rate scaled Lerp: each frame closes a fraction deltaTime × rotationSpeed
                // of the remaining angle.
                transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, Time.deltaTime * rotationSpeed);
            }

            // Max height
            if (transform.position.y > maxHeight) {
                var p = transform.position;
                p.y = maxHeight;
                transform.position = p;
            }
        }
    }

    public void Init(int birdId) {
        SwitchBird(birdId, false);
    }

    /// <summary>
    /// Switch bird by birdId.
    /// </summary>
    /// <param name="birdId"></param>
    public void SwitchBird(int birdId, bool isShowCloud = false) {
        // Grade is the id minus 100, e.g. 107 gives 7.
        grade = birdId - 100;

        if (isShowCloud) {
            audioEvolve.Play();
        }

        // With the cloud flag the animator plays the cloud transition, and CloudAnimationDidFinish
        // clears the flag afterwards.
        if (isShowCloud) {
            GetComponent<Animator>().SetInteger("birdId", birdId);
            GetComponent<Animator>().SetBool("isCloud", true);
        }
        else {
            GetComponent<Animator>().SetInteger("birdId", birdId);
        }

        // Only ids 107 and 108 get the three moving stars.
        if (birdId == 107 || birdId == 108) {
            ShowStars();
        }
        else {
            HideStars();
        }
    }

    private void ShowStars() {
        CMUtil.Show(star.transform);
        CMUtil.Show(star2.transform);
        CMUtil.Show(star3.transform);

        star.StartMovement();
        star2.StartMovement();
        star3.StartMovement();
    }

    private void HideStars() {
        CMUtil.Hide(star.transform);
        CMUtil.Hide(star2.transform);
        CMUtil.Hide(star3.transform);

        star.StopMovement();
        star2.StopMovement();
        star3.StopMovement();
    }

    public void CloudAnimationDidFinish() {
        GetComponent<Animator>().SetBool("isCloud", false);
    }

    /// <summary>
    /// Actions for jump
    /// triggered on mousedown on empty area
    /// </summary>
    public void Jump() {
        if (isAlive) {
            CMDebug.Log("Bird Jump");
            // Replaces the whole velocity, so every flap starts from 8.5 straight up, however fast
            // the bird was falling.
            rigidbody2D.velocity = Vector2.up * upVelocity;
            audioJump2.Play();

            // The first flap after Reborn cancels the rebirth spin and snaps to the up tilt.
            if (isJustReborn) {
                isJustReborn = false;
                rigidbody2D.angularVelocity = 0;
                transform.rotation = Quaternion.Euler(0, 0, 20);
            }
        }
    }

    public void BeReady() {
        containerAnimator.SetBool("isReady", true);
        isReady = true;
        GetComponent<Animator>().speed = 1.3f;
    }

    /// <summary>
    /// Called when the flabby bird is hit something.
    /// </summary>
    /// <param name="collider"></param>
    protected void OnTriggerEnter2D(Collider2D collider) {
        CMDebug.Log("Bird.OnTriggerEnter2D");

        if (isAlive && !isInvincible) {
            Die();
        }
    }

    /// <summary>
    /// Called when flabby bird collides with something.
    /// </summary>
    /// <param name="collision"></param>
    protected void OnCollisionEnter2D(Collision2D collision) {
        if (isAlive) {
            if (!isInvincible) {
                Die();
            }

            isFixed = true;
        }
    }

    private void Die() {
        // This guard makes repeated hits report death to the level director only once.
        if (isAlive) {
            isAlive = false;
            audioDie.Play();
            toRotation = Quaternion.Euler(0, 0, -90);
            // Zero speed freezes the bird's animation until Reborn restores 1.0.
            GetComponent<Animator>().speed = 0f;

            levelDirector.BirdHasDied();
        }
    }

    public void Reborn() {
        // Restores only the original x and keeps y, so the bird revives at the height where it
        // fell.
        var localPosition = (Vector2)transform.localPosition;
        localPosition.x = originalLocalPosition.x;
        transform.localPosition = localPosition;

        rigidbody2D.velocity = new Vector2(0, 20);
        rigidbody2D.AddTorque(200);
        rigidbody2D.velocity = new Vector2(0, 25);

        GetComponent<Animator>().speed = 1.0f;

        // Lets the spin from the torque play out; RebornFollowup turns rotation following back on
        // after 1 s.
        isFollowRotation = false;

        isAlive = true;
        isInvincible = true;
        StartCoroutine(RebornFollowup());

        isJustReborn = true;
        alpha = 0.5f;

        audioReborn.Play();
    }

    /// <summary>
    /// Timeline after Reborn: rotation following resumes at 1 s, blinking starts at 3 s with 20
    /// steps of 0.1 s alternating alpha 0.2 and 1.0, and invincibility ends at about 5 s with full
    /// alpha.
    /// </summary>
    private IEnumerator RebornFollowup() {
        yield return new WaitForSeconds(1.0f);
        isFollowRotation = true;

        yield return new WaitForSeconds(2.0f);

        for (var i = 1; i <= 20; ++i) {
            if (i % 2 == 0) {
                alpha = 1.0f;
            }
            else {
                alpha = 0.2f;
            }

            yield return new WaitForSeconds(0.1f);
        }

        alpha = 1.0f;
        isInvincible = false;
    }
}
