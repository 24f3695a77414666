/*
 * Builds the game's scene in code: Build creates each game object, adds the components the scripts
 * need and stores them in the fields of the level director, the distro chooser, the reborn panel
 * and the bird. Each small helper puts a new named object under a parent and adds one kind of
 * component, so the hierarchy follows the calls. For example, Text("Score", viewport) gives a
 * child Score of Viewport that has a renderer and a TextMesh. Host finds objects by these names
 * and reads these fields, so renaming an object here changes what its commands and screen report
 * find.
 */
using UnityEngine;

/// <summary>
/// The scene "FBScene" that the game's scripts expect, with every field that they read wired.
/// </summary>
public static class FBScene {

    public static void Build() {
        new GameObject("Boot").AddComponent<FBBoot>();
        FBLevelDirector director = new GameObject("LevelDirector").AddComponent<FBLevelDirector>();
        director.audioScore = director.gameObject.AddComponent<AudioSource>();
        FBDistroChooser distroChooser = new GameObject("DistroChooser").AddComponent<FBDistroChooser>();
        distroChooser.googlePlay = Child("GooglePlayUI", distroChooser.transform);
        distroChooser.iphone = Child("IphoneUI", distroChooser.transform);
        distroChooser.idreamsky = Child("IdreamskyUI", distroChooser.transform);
        new GameObject("Admob").AddComponent<FBAdmob>();
        new GameObject("SponsorPay").AddComponent<FBSponsorPay>();

        // The viewport is the camera: what sits under it moves with it.
        Transform viewport = director.viewport = new GameObject("Viewport").transform;
        director.bg1 = Sprite("Background1", viewport);
        director.bg2 = Sprite("Background2", viewport);
        director.bg3 = Sprite("Background3", viewport);
        director.ground = Child("Ground", viewport).gameObject.AddComponent<Animator>();
        director.cover = Sprite("Cover", viewport).gameObject.AddComponent<CMCover>();
        // Each button sends its own name plus OnMouseDown to its target. A tap on Controller
        // therefore calls ControllerOnMouseDown on the director's object, and Host maps a bare tap
        // to this name.
        director.controller = Button("Controller", viewport, director.gameObject);

        director.opening = Child("Opening", viewport);
        // The plays and best texts sit under Opening, so Host.Screen shows them only while Opening
        // is active and near the viewport.
        director.numberOfPlaysText = Text("Plays", director.opening);
        director.highestScoreText = Text("Best", director.opening);
        director.badge1 = Badge("Badge1", director.opening);
        director.badge2 = Badge("Badge2", director.opening);
        director.badge3 = Badge("Badge3", director.opening);
        director.badge4 = Badge("Badge4", director.opening);
        director.badge5 = Badge("Badge5", director.opening);
        director.badge6 = Badge("Badge6", director.opening);
        director.badge7 = Badge("Badge7", director.opening);
        director.badge8 = Badge("Badge8", director.opening);
        director.scoreText = Text("Score", viewport);
        // The score starts at 0 with its renderer off, so Host.Screen leaves it out until a script
        // turns the renderer on.
        director.scoreText.text = "0";
        director.scoreText.renderer.enabled = false;

        director.gameover = Child("Gameover", viewport);
        // Host.Screen reads this Animator's isShow bool to decide whether to report the board, so
        // the Animator must exist.
        director.gameover.gameObject.AddComponent<Animator>();
        director.gameoverText = Text("GameoverText", director.gameover);
        director.boardScoreText = Text("BoardScore", director.gameover);
        director.boardHighestScoreText = Text("BoardBest", director.gameover);
        // The medals are plain sprites; Host lists each one whose renderer is enabled by its
        // object name, such as MedalGold.
        director.medalBronze = Sprite("MedalBronze", director.gameover);
        director.medalSilver = Sprite("MedalSilver", director.gameover);
        director.medalGold = Sprite("MedalGold", director.gameover);
        director.medalPlatnium = Sprite("MedalPlatinum", director.gameover);
        director.medalStar = Sprite("MedalStar", director.gameover).gameObject.AddComponent<CMRandomPosition>();
        // NewSign is a Badge, so its only child NewSignSprite starts hidden; Host reports a new
        // record once that child's renderer is enabled.
        director.newSign = Badge("NewSign", director.gameover);
        director.gameoverButtons = Child("GameoverButtons", director.gameover);
        // The buttons start inactive, and Host.Screen mentions them only once this object is
        // active again.
        director.gameoverButtons.gameObject.SetActive(false);
        Button("Rate", director.gameoverButtons, director.gameObject);
        Button("Facebook", director.gameoverButtons, director.gameObject);
        Button("Share", director.gameoverButtons, director.gameObject);

        // The reborn panel holds the countdown, the lives text and its own buttons, whose taps
        // reach FBReborn as YesOnMouseDown, NoOnMouseDown and YesDebugPassOnMouseDown.
        FBReborn reborn = director.reborn = Child("Reborn", viewport).gameObject.AddComponent<FBReborn>();
        reborn.timeTextMesh = Text("RebornTime", reborn.transform);
        director.livesTextMesh = Text("Lives", reborn.transform);
        // CMHideShow sets the whole RebornButtons object active or inactive, so the three buttons
        // appear and disappear together.
        reborn.buttons = Child("RebornButtons", reborn.transform).gameObject.AddComponent<CMHideShow>();
        Button("Yes", reborn.buttons.transform, reborn.gameObject);
        Button("No", reborn.buttons.transform, reborn.gameObject);
        Button("YesDebugPass", reborn.buttons.transform, reborn.gameObject);

        director.birdContainer = Child("BirdContainer", viewport);
        FBBird bird = director.bird = Sprite("Bird", director.birdContainer).gameObject.AddComponent<FBBird>();
        // The bird is given the container's Animator as well as its own, so it can animate
        // BirdContainer apart from the sprite inside it.
        bird.containerAnimator = director.birdContainer.gameObject.AddComponent<Animator>();
        bird.gameObject.AddComponent<Animator>();
        bird.gameObject.AddComponent<Rigidbody2D>();
        // Each sound gets its own AudioSource on the bird, one per field.
        bird.audioJump = bird.gameObject.AddComponent<AudioSource>();
        bird.audioJump2 = bird.gameObject.AddComponent<AudioSource>();
        bird.audioDie = bird.gameObject.AddComponent<AudioSource>();
        bird.audioReborn = bird.gameObject.AddComponent<AudioSource>();
        bird.audioEvolve = bird.gameObject.AddComponent<AudioSource>();
        // The stars are children of the bird, and CMRandomPosition moves them around their local
        // start point, so their jitter follows the bird.
        bird.star = Sprite("Star1", bird.transform).gameObject.AddComponent<CMRandomPosition>();
        bird.star2 = Sprite("Star2", bird.transform).gameObject.AddComponent<CMRandomPosition>();
        bird.star3 = Sprite("Star3", bird.transform).gameObject.AddComponent<CMRandomPosition>();

        director.pipePairPrefab = PipePairPrefab("PipePair");
        director.pipePair2Prefab = PipePairPrefab("PipePair2");
    }

    /// <summary>
    /// Every other helper starts here: it makes the named object and puts it under parent, so the
    /// caller's AddComponent calls land on that child.
    /// </summary>
    private static Transform Child(string name, Transform parent) {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    private static Transform Sprite(string name, Transform parent) {
        Transform sprite = Child(name, parent);
        sprite.gameObject.AddComponent<SpriteRenderer>();
        return sprite;
    }

    private static TextMesh Text(string name, Transform parent) {
        GameObject text = Child(name, parent).gameObject;
        // The Renderer is added alongside the TextMesh so text.renderer can be switched: Build
        // turns the score's renderer off with it and Host.IsSeen checks it.
        text.AddComponent<Renderer>();
        return text.AddComponent<TextMesh>();
    }

    /// <summary>
    /// A holder of a sprite that starts hidden.
    /// </summary>
    private static Transform Badge(string name, Transform parent) {
        Transform badge = Child(name, parent);
        // Badge("Badge3", opening) makes Badge3 with a hidden child named Badge3Sprite; the holder
        // itself has no renderer.
        Sprite(name + "Sprite", badge).renderer.enabled = false;
        return badge;
    }

    private static CMButton Button(string name, Transform parent, GameObject target) {
        CMButton button = Child(name, parent).gameObject.AddComponent<CMButton>();
        // For Rate under GameoverButtons the target is the director's object, which then receives
        // RateOnMouseDown with the button's position.
        button.target = target;
        return button;
    }

    /// <summary>
    /// A prefab is inactive, so it stays out of the frames until it is instantiated.
    /// </summary>
    private static FBPipePair PipePairPrefab(string name) {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        prefab.AddComponent<SpriteRenderer>();
        return prefab.AddComponent<FBPipePair>();
    }
}
