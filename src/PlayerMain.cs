/*
 * Runs the player's game session. E starts the DOTween path with id PlayerPath or restarts after
 * death, Escape pauses and resumes, and trigger hits with tagged objects change health, score and
 * rush points. State is held in int flags used as booleans and reaches other scripts through
 * static events, chiefly MovementCube, which reacts to movement, reset, start, loss and TNT
 * events. Ice rush begins when rushPoints reach rushPointsCap: it doubles pickup points, grants
 * invulnerability and drains until empty. The three lanes are enabled one at a time as transaction
 * cubes are passed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class PlayerMain : MonoBehaviour
{
    /// <summary>
    /// 1 while paused; the E key is ignored until resume.
    /// </summary>
    private int gamePaused = 0;
    /// <summary>
    /// 1 from GameStarted until PlayerLost. It decides whether E starts a run and whether resuming
    /// restarts the level music.
    /// </summary>
    private int gameRunning = 0;

    [Header("Health")]
    private int health;
    /// <summary>
    /// 1 while DamageCube hits are ignored; set by PlayerMeshHandler events and by ice rush.
    /// </summary>
    private int playerInvunerable = 0;


    [Space]
    [Header("Points")]
    private int score;
    private int highscore;
    public int iceCubePoints;
    public int bottleInIcePoints;
    private int i = 0;
    
    [Header("Rush")] [Space]
    private int rushPoints;
    /// <summary>
    /// 1 while ice rush is active; the pickup point values are doubled only during this state.
    /// </summary>
    private int iceRush = 0;
    public int iceCubeRushPoints;
    public int bottleInIceRushPoints;
    public int damageCubeRushPoints;
    public int rushPointsCap;
    /// <summary>
    /// Rush change per OverallRushDepleterCaller tick. A lane transition sets it to -5, and the
    /// loop sets it back to -1 when it ends.
    /// </summary>
    private int rushPointsSubtraction = -1;
    /// <summary>
    /// Seconds between RushSliderDepleter ticks.
    /// </summary>
    private float delayTime;
    /// <summary>
    /// Score added on each OverallRushDepleterCaller tick: 5 after a lane transition, otherwise 0.
    /// </summary>
    private int subtractionBonusScore;

    /// <summary>
    /// Set to 1 by DisableMovement and to 0 by EnableMovement. A TransactionCube hit while it is 0
    /// starts a lane transition; a hit while it is 1 ends the transition.
    /// </summary>
    private int transactionCube;
    /// <summary>
    /// transactionCube as it stood when the game was paused, so resuming between a pair's two
    /// cubes keeps movement off and the pair intact.
    /// </summary>
    private int transactionCubeBeforePause;
    /// <summary>
    /// Ensures only one OverallRushDepleterCaller loop drains at a time; any further start exits at
    /// once.
    /// </summary>
    private int whileLoopRunning = 0;

    /// <summary>
    /// Index into lanes of the active lane; a value of 3 means all three lanes have been passed.
    /// </summary>
    private int lanesPlayerPassed;

    [Header("GameObjects")] [Space]
    private GameObject MovementCube;
    public GameObject jetPack;
    public Rigidbody playerRigidbody;
    public GameObject frozenCube;
    public GameObject lane1;
    public GameObject lane2;
    public GameObject lane3;
    private GameObject[] lanes = new GameObject[3];

    private MovementCube movementCube;

    [Header("UI")] [Space]
    public Text scoreText;
    public Text highscoreText;
    public Text healthText;
    public Text youWinText;
    public Text newRecordText;
    public GameObject winMenu;
    private Text highScore;
    public Text DoublePointsText;
    public Text PauseText;
    public GameObject PauseMenu;
    public Slider iceRushSlider;
    public Image iceRushImage;
    public Color iceRushFlashColor;
    public float iceRushFlashSpeed;

    [Header("Audio")] [Space]
    public AudioSource mainLevelMusic;
    public AudioSource pauseMusic;
    public AudioSource iceCubeCollect;

    public delegate void PlayerEventHandler();
    public static event PlayerEventHandler OnTNTCollided;
    public static event PlayerEventHandler OnGameStarted;
    public static event PlayerEventHandler OnPlayerLost;
    public static event PlayerEventHandler OnResetPosition;
    public static event PlayerEventHandler OnTakenDamage;
    public static event PlayerEventHandler OnDisableMovement;
    public static event PlayerEventHandler OnEnableMovement;
    public static event PlayerEventHandler OnGameRestart;
    public static event PlayerEventHandler OnPlayerWon;


    private void Start()
    {
        PlayerMeshHandler.StartInvunerability += EnableInvunerability;
        PlayerMeshHandler.EndInvuberability += DisableInvunerability;
        ResetScore();
        ResetHealth();
        ResetRushBuildUp();
        // Copies the three inspector lanes into lanes so that lanesPlayerPassed can index them.
        for (int i = 0; i <= 2; i++)
        {
            switch (i)
            {
                case 0:
                lanes[i] = lane1;
                break;
                case 1:
                lanes[i] = lane2;
                break;
                case 2:
                lanes[i] = lane3;
                break;
            }
        }
    }

    private void OnDestroy()
    {
        PlayerMeshHandler.StartInvunerability -= EnableInvunerability;
        PlayerMeshHandler.EndInvuberability -= DisableInvunerability;
    }

    private void Update()
    {
        // E restarts when health is below 1, and otherwise starts the run once, when not already
        // running. Neither works while paused.
        if (Input.GetKeyDown("e") && health < 1 && gamePaused == 0)
        {
            RestartTheGame();
        }
        else if (Input.GetKeyDown("e") && health >= 1 && gamePaused == 0 && gameRunning == 0)
        {
            DOTween.Play("PlayerPath");
            GameStarted();
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles pause at any time, including before a run starts and after death.
            if (gamePaused == 0)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the first matching tag acts. DamageCube hits are skipped while invulnerable, but
        // DeathCube hits are not.
        if(other.gameObject.CompareTag("IceCube"))
        {
            other.gameObject.SetActive(false);
            CollectedIceCube();
        }
        else if(other.gameObject.CompareTag("DamageCube") && playerInvunerable == 0)
        {
            CollidedWithEnemy();
        }
        else if(other.gameObject.CompareTag("DeathCube"))
        {
            // Subtracting the current health leaves exactly 0, so AddHealth calls PlayerLost.
            AddHealth(-health);
            TakenDamage();
        }
        else if(other.gameObject.CompareTag("TNTCube"))
        {
            TNTCollided();
        }
        else if(other.gameObject.CompareTag("BottleInIce"))
        {
            other.gameObject.SetActive(false);
            BottleInIceCollided();
        }
        else if(other.gameObject.CompareTag("TransactionCube"))
        {
            // Transaction cubes work in pairs: the first locks movement and switches lanes, and
            // the second unlocks movement.
            if(transactionCube == 0)
            {
            other.gameObject.SetActive(false);
            LaneTransactionStart();
            }
            else
            {
            other.gameObject.SetActive(false);
            EnableMovement();
            }
        }
        else if(other.gameObject.CompareTag("Jetpack"))
        {
            JetpackCollected();
            other.gameObject.SetActive(false);
        }
        else if(other.gameObject.CompareTag("HealthFish"))
        {
            CollectedHealthFish();
            other.gameObject.SetActive(false);
        }
        else if(other.gameObject.CompareTag("FinishCube"))
        {
            Playerwon();
        }
    }

    private void TNTCollided()
    {
        if(OnTNTCollided != null)
        OnTNTCollided();
    }

    private void Playerwon()
    {
        if(OnPlayerWon != null)
        OnPlayerWon();
        youWinText.text = "Good Job! " + "\n" + "Score:" + score;
        WinMenuShow();
        // The high score is saved here, on a win; the loss path saves nothing.
        CheckNewHighScoreAndSet(score);
    }

    private void PlayerLost()
    {
        // Halts the path tween; RestartTheGame later rewinds it.
        DOTween.Pause("PlayerPath");
        Debug.Log("Score: " + score);
        if(OnPlayerLost != null)
        OnPlayerLost();
        StopMusic(mainLevelMusic);
        gameRunning = 0;
    }

    private void RestartTheGame()
    {
        // Rewinds PlayerPath to its start and leaves it paused until E begins a new run. The
        // global tween speed returns to 1 in case a jetpack had set it to 2.
        DOTween.Restart("PlayerPath",true);
        DOTween.Pause("PlayerPath");
        DOTween.timeScale = 1;
        WinMenuHide();
        TextHide(newRecordText);
        ResetLanesPassed();
        ResetPosition();
        // Raises OnGameRestart so that listeners such as the camera can reattach.
        ReactivateAllSubscribers();
        ResetHealth();
        ResetScore();
        ResetRushBuildUp();
        transactionCube = 0;
        // IceRushEnd halves the point values, so it must run only when a rush actually doubled
        // them.
        if(iceRush == 1)
        {
            IceRushEnd();
        }
        JetpackEnd();
    }

    private void GameStarted()
    {
        if(OnGameStarted != null)
        OnGameStarted();
        PlayMusic(mainLevelMusic);
        gameRunning = 1;
        UpdateHighscoreText();
    }

    private void ReactivateAllSubscribers()
    {
        if(OnGameRestart != null)
        OnGameRestart();
    }

    private void PauseGame()
    {
        gamePaused = 1;
        // Must be saved before DisableMovement, which overwrites transactionCube with 1.
        transactionCubeBeforePause = transactionCube;
        DisableMovement();
        // A time scale of 0 also freezes every WaitForSeconds coroutine until ResumeGame sets it
        // back to 1.
        Time.timeScale = 0;
        PauseMusic(mainLevelMusic);
        PlayMusic(pauseMusic);
        PauseMenuShow();
    }

    private void ResumeGame()
    {
        gamePaused = 0;
        if(transactionCubeBeforePause == 0)
        {
            EnableMovement();
        }
        Time.timeScale = 1;
        StopMusic(pauseMusic);
        // Level music restarts only during a run, so resuming before the start or after death
        // stays silent.
        if(gameRunning == 1)
        {
            PlayMusic(mainLevelMusic);
        }
        PauseMenuHide();
    }

    private void LaneTransactionStart()
    {
        // Locks lane input, cancels any jetpack speed-up, advances one lane, and raises the drain
        // to -5 rush with +5 score per tick.
        DisableMovement();
        JetpackEnd();
        LaneSwitch();
        rushPointsSubtraction = -5;
        subtractionBonusScore = 5;
    }

    public void RestartFromMenu()
    {
        // PlayerLost first stops the music and the path and clears gameRunning, so a menu restart
        // leaves the same state as a restart after death.
        PlayerLost();
        RestartTheGame();
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    private void ResetLanesPassed()
    {
        // Example: with 1 lane passed, lane 1 is hidden and lane 0 shown. At 3, every lane is
        // already hidden, so only lane 0 is shown. At 0, nothing changes.
        if(lanesPlayerPassed > 0 && lanesPlayerPassed < 3)
        {
            DisableLane(lanesPlayerPassed);
            lanesPlayerPassed = 0;
            EnableLane(lanesPlayerPassed);
        }
        else if(lanesPlayerPassed >= 3)
        {
            lanesPlayerPassed = 0;
            EnableLane(lanesPlayerPassed);
        }
    }
    private void EnableLane(int laneArrNum)
    {
        lanes[laneArrNum].gameObject.SetActive(true);
    }
    private void DisableLane(int laneArrNum)
    {
        lanes[laneArrNum].gameObject.SetActive(false);
    }
    private void LaneSwitch()
    {
        DisableLane(lanesPlayerPassed);
        lanesPlayerPassed++;
        Debug.Log("PlayerPassed" + lanesPlayerPassed + "Lanes");
        // After the third lane there is none left to show, so index 3 never reaches EnableLane.
        if(lanesPlayerPassed < 3)
        {
        EnableLane(lanesPlayerPassed);
        }
    }

    private void UpdateHealth()
    {
        healthText.text = "Health: " + health;
    }
    
    private void ResetHealth()
    {
        // Every run starts with 3 health.
        health = 3;
        UpdateHealth();
    }

    public void AddHealth(int healthAddition)
    {
        health = health + healthAddition;
        UpdateHealth();
        // Any fall to 0 or below ends the run, whatever caused it.
        if(health <= 0)
        {
            PlayerLost();
        }
    }

    private void TakenDamage()
    {
        if(OnTakenDamage != null)
        OnTakenDamage();
    }

    private void CollidedWithEnemy()
    {
        AddHealth(-1);
        // Adds damageCubeRushPoints only when rush is above 0, then clamps any negative result to
        // 0.
        if(rushPoints > 0)
        {
            AddRushPoints(damageCubeRushPoints);
        }
        if(rushPoints < 0)
        {
            rushPoints = 0;
        }
        TakenDamage();
    }

    private void EnableInvunerability()
    {
        playerInvunerable = 1;
    }

    private void DisableInvunerability()
    {
        // Keeps invulnerability on during ice rush even when the PlayerMeshHandler period ends.
        if(iceRush == 0)
        {
            playerInvunerable = 0;
        }
    }

    private void CollectedHealthFish()
    {
        AddHealth(1);
    }

    private void UpdateScore()
    {
        scoreText.text = "Score: " + score;
    }

    private void ResetScore()
    {
        score = 0;
        subtractionBonusScore = 0;
        UpdateScore();
    }

    public void ResetHighscore()
    {
        PlayerPrefs.SetInt("High Score",0);
        highscore = 0;
    }

    private void ScoreTweenRestartStopStart()
    {
        // Restart, Pause, then Play replays ScoreTextTween from its beginning on every score
        // change.
        DOTween.Restart("ScoreTextTween",true);
        DOTween.Pause("ScoreTextTween");
        DOTween.Play("ScoreTextTween");
    }

    public void AddScore(int scoreAddition)
    {
        // A zero addition skips the text update and tween, as on drain ticks where
        // subtractionBonusScore is 0.
        if(scoreAddition != 0)
        {
            score = score + scoreAddition;
            UpdateScore();
            ScoreTweenRestartStopStart();
        }
    }

    private void CheckCurrentHighScoreAndSet()
    {
        highscore = PlayerPrefs.GetInt("High Score");
        UpdateHighscoreText();
    }

    private void CheckNewHighScoreAndSet(int newHighScore)
    {
        // Compares against the value stored in PlayerPrefs. Example: with 40 stored, a score of 55
        // saves 55 and shows the record text, while 40 or less only refreshes the text.
        int currentHighScore = PlayerPrefs.GetInt("High Score", 0);
        if(newHighScore > currentHighScore)
        {
            PlayerPrefs.SetInt("High Score", newHighScore);
            highscore = PlayerPrefs.GetInt("High Score", 0);
            TextShow(newRecordText);
        }
        UpdateHighscoreText();
    }

    private void UpdateIceRushSlider()
    {
        iceRushSlider.value = rushPoints;
    }

    private void ResetRushBuildUp()
    {
        rushPoints = 0;
        UpdateIceRushSlider();
    }

    public void AddRushPoints(int rushPointsAddition)
    {
        rushPoints = rushPoints + rushPointsAddition;
        // Example: with a cap of 100, adding 10 to 95 gives 105 and starts a rush. The iceRush
        // checks prevent a second start and let only a running rush end.
        if(rushPoints >= rushPointsCap && iceRush == 0)
        {
            IceRushStart();
        }
        else if(rushPoints <= 0 && iceRush == 1)
        {
            // Clamped only when a rush ends; outside a rush, negative totals pass through this
            // method.
            rushPoints = 0;
            IceRushEnd();
        }
        UpdateIceRushSlider();
    }

    private void IceRushStart()
    {
        iceRush = 1;
        // Doubles the inspector values in place. IceRushEnd's division by 2 restores them exactly,
        // because a doubled int is even.
        iceCubePoints = iceCubePoints * 2;
        bottleInIcePoints = bottleInIcePoints * 2;
        EnableInvunerability();
        FrozenCubeVisibility(true);
        TextShow(DoublePointsText);
        CallIceRushImage();
        GradualRushDecrease();
    }

    private void IceRushEnd()
    {
        iceCubePoints = iceCubePoints / 2;
        bottleInIcePoints = bottleInIcePoints / 2;
        TextHide(DoublePointsText);
        iceRush = 0;
        DisableInvunerability();
        FrozenCubeVisibility(false);
    }
    
    private void GradualRushDecrease()
    {
        delayTime = 0.1f;
        // Drains 2 points every 0.1 s. Example: 100 points empty in 50 ticks, about 5 s, and
        // AddRushPoints ends the rush on the tick that reaches 0.
        StartCoroutine("RushSliderDepleter");
    }

    private void FrozenCubeVisibility(bool visible)
    {
        frozenCube.SetActive(visible);
    }

    IEnumerator RushSliderDepleter()
    {
        while(rushPoints > 0)
        {
            AddRushPoints(-2);
            yield return new WaitForSeconds(delayTime);
        }
    }

    IEnumerator OverallRushDepleterCaller()
    {
        // Does nothing during a rush or while a loop is already running. CollectedIceCube starts
        // it on every pickup, so only the first start keeps draining.
        if(whileLoopRunning == 0 && iceRush == 0)
        {
            whileLoopRunning = 1;
            // Example with the defaults -1 and 0: 3 points take three ticks, 0.9 s, and add no
            // score. The loop also stops as soon as a rush begins.
            while(rushPoints > 0 && iceRush == 0)
            {
                AddRushPoints(rushPointsSubtraction);
                AddScore(subtractionBonusScore);
                yield return new WaitForSeconds(0.3f);
            }
            whileLoopRunning = 0;
            // Restores the normal drain once empty, which ends the lane-transition bonus.
            rushPointsSubtraction = -1;
            subtractionBonusScore = 0;
        }
    }

    private void ResetPosition()
    {
        if(OnResetPosition != null)
        OnResetPosition();
    }

    private void SpeedUp()
    {
        DOTween.timeScale = 2;
    }

    private void SpeedDown()
    {
        DOTween.timeScale = 0.5f;
    }

    private void ResetSpeed()
    {
        DOTween.timeScale = 1;
    }

    private void EnableMovement()
    {
        if(OnEnableMovement != null)
        OnEnableMovement();
        // Cleared after the listeners run, so the next TransactionCube begins a new pair.
        transactionCube = 0;
    }

    private void DisableMovement()
    {
        if(OnDisableMovement != null)
        OnDisableMovement();
        transactionCube = 1;
    }

    private void CollectedIceCube()
    {
        AddScore(iceCubePoints);
        if(iceRush == 0)
        {
            AddRushPoints(iceCubeRushPoints);
            // Outside a rush only: during a rush, ice cubes neither add rush points nor start the
            // slow drain.
            StartCoroutine("OverallRushDepleterCaller");
        }
        // AudioSource.Play restarts the clip, so quick pickups cut off the previous sound.
        PlayMusic(iceCubeCollect);
    }

    private void BottleInIceCollided()
    {
        AddScore(bottleInIcePoints);
        // Unlike ice cubes, bottles add rush points during a rush too, which delays the rush's
        // end.
        AddRushPoints(bottleInIceRushPoints);
    }

    private void JetpackCollected()
    {
        // DOTween.timeScale is global, so every tween, including PlayerPath, runs twice as fast
        // until reset to 1.
        DOTween.timeScale = 2;
        JetpackVisibility(true);
    }

    private void JetpackEnd()
    {
        DOTween.timeScale = 1;
        JetpackVisibility(false);
    }

    private void JetpackVisibility(bool visible)
    {
        jetPack.SetActive(visible);
    }
    
    IEnumerator JetpackRunning()
    {
        yield return new WaitForSeconds(10f);
        DOTween.timeScale = 1;
        JetpackVisibility(false);
    }

    private void UpdateHighscoreText()
    {
        // Re-reads PlayerPrefs every time, using 0 when nothing is stored.
        highscore = PlayerPrefs.GetInt("High Score", 0);
        highscoreText.text = "     Highscore: " + highscore;
    }

    private void TextShow(Text text)
    {
        text.enabled = true;
    }

    private void TextHide(Text text)
    {
        text.enabled = false;
    }

    private void CallIceRushImage()
    {
        // Lerp clamps t to 1. Example: speed 0.1 at 20 s gives t = 2, so later in a session the
        // image jumps straight to the flash colour.
        iceRushImage.color = Color.Lerp(iceRushImage.color,iceRushFlashColor,iceRushFlashSpeed * Time.time);
        DOTween.Play("IceRushImage");
        DOTween.Restart("IceRushImage",true);
    }

    private void PauseMenuShow()
    {
        PauseMenu.gameObject.SetActive(true);
    }

    private void PauseMenuHide()
    {
        PauseMenu.gameObject.SetActive(false);
    }

    private void WinMenuShow()
    {
        winMenu.SetActive(true);
    }

    private void WinMenuHide()
    {
        winMenu.SetActive(false);
    }

    private void PlayMusic(AudioSource music)
    {
        music.Play();
    }

    private void StopMusic(AudioSource music)
    {
        music.Stop();
    }

    private void PauseMusic(AudioSource music)
    {
        music.Pause();
    }

    private void ChangeMusicPitch(AudioSource music, float pitch)
    {
        music.pitch = pitch;
    }
    
}
