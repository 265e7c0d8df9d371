/*
 * Drives the game's panels, level progress bar, turbo bar and scores. Start shows the menu and
 * loads the saved last and best scores into their texts. StartGame starts the car and sets the
 * state to playing. LevelCompleted pauses, shows the pass panel and advances the level, and
 * NextLevel rebuilds the level through LevelManager and ThemeManager before calling StartGame
 * again. GameOver moves the running score into the last score and updates the best score. All
 * three scores are kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiManager : MonoBehaviour
{
    public GameObject menuPanel;
    public GameObject gamePanel;
    public GameObject levelPassPanel;
    public GameObject gameOverPanel;

    public Text levelPassTxt;
    public Text currentLevelBarTxt;
    public Text nextLevelBarTxt;
    public Image fillBar;

    public Image turboBar;

    public Text scoreInGameTxt;
    public Text lastSocreTxt;
    public Text bestScoreTxt;
    public Text lastScoreOnOver;

    #region crashBonusAnim
    int crashBonusScoreTextsIndex=0;
    /// <summary>
    /// Pooled texts reused round-robin. The list must not be empty, or the modulo in
    /// PlayCrashBonusScoreAnim divides by zero.
    /// </summary>
    public List<Transform> crashBonusScoreTexts;
    public Transform bonusAnimTargetPos;
    #endregion
    public static UiManager instance;


    //score

    public int Score
    {
        get
        {
            return PlayerPrefs.GetInt("scoress", 0);
        }
        // Every change, including += in AddScore, both saves to PlayerPrefs and refreshes the
        // in-game text.
        set
        {
            PlayerPrefs.SetInt("scoress", value);
            scoreInGameTxt.text = value.ToString();
        }
    }

    public int LastScore
    {
        get
        {
            return PlayerPrefs.GetInt("lastScoree", 0);
        }
        set
        {
            PlayerPrefs.SetInt("lastScoree", value);
            lastSocreTxt.text = value.ToString();
            lastScoreOnOver.text = value.ToString();
        }
    }

    public int BestScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestScoree", 0);
        }

        set
        {
            PlayerPrefs.SetInt("BestScoree", value);
            bestScoreTxt.text = value.ToString();
        }
    }
    void Start()
    {
        // Self-assignment runs the setters so the saved values appear in the texts.
        LastScore = LastScore;
        BestScore = BestScore;
        instance = this;
        menuPanel.SetActive(true);
        gamePanel.SetActive(false);
        levelPassPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        // Clears any saved running score, so only LastScore and BestScore carry over between
        // sessions.
        Score = 0;
        SetLevelBar();
    }

    public void StartGame()
    {
        menuPanel.SetActive(false);
        gamePanel.SetActive(true);
        levelPassPanel.SetActive(false);
        MyCar.instance.StartEngine();
        MyCar.gameState = GameState.onGame;
        SetLevelBar();
    }

    public void SetLevelBar()
    {
        currentLevelBarTxt.text = LevelParameters.UserLevel.ToString();
        nextLevelBarTxt.text = (LevelParameters.UserLevel + 1).ToString();
        fillBar.fillAmount = 0;
        // Gives the next-level badge the bar background's colour so it looks unreached;
        // LevelCompleted repaints it with the fill colour.
        nextLevelBarTxt.transform.parent.GetComponent<Image>().color = fillBar.transform.parent.GetComponent<Image>().color;
    }

    public void UpdateLevelUI(float completedRatio)
    {
        fillBar.fillAmount = completedRatio;
    }

    public void UpdateTurboBar(float fillAmount)
    {
        turboBar.fillAmount = fillAmount;
    }
    public void LevelCompleted()
    {
        nextLevelBarTxt.transform.parent.GetComponent<Image>().color = fillBar.color;
        MyCar.gameState = GameState.onPause;
        // The panel shows the level just finished, before the increment: UserLevel 3 shows "LEVEL
        // 3" and then reports 4.
        levelPassTxt.text = "LEVEL " + LevelParameters.UserLevel.ToString();
        levelPassPanel.SetActive(true);
        LevelParameters.UserLevel++;
        MyGa.instance.ReachedLevel(LevelParameters.UserLevel);
    }

    public void NextLevel()
    {
        // The car and level are rebuilt first so that StartGame's SetLevelBar shows the new level
        // number.
        MyCar.instance.Reset();
        LevelManager.instance.ClearLevel();
        LevelManager.instance.CreateLevel();
        ThemeManager.instance.SetLevelTheme();
        StartGame();
    }

    public void GameOver()
    {
        gameOverPanel.SetActive(true);
        MyCar.gameState = GameState.onGameOver;
        // Must be copied before Score is reset below.
        LastScore = Score;
        if (LastScore > BestScore)
        {
            BestScore = LastScore;
        }
        Score = 0;
        MyGa.instance.GameOverLevel();
    }

    public void AddScore(int addingScore)
    {
        Score += addingScore;

    }

    public void PlayCrashBonusScoreAnim(Vector3 pos)
    {
        // With 3 texts, calls 0, 1, 2, 3 use texts 0, 1, 2, 0. If more animations overlap than
        // there are texts, a text still animating is restarted.
        Transform  animTr= crashBonusScoreTexts[crashBonusScoreTextsIndex%crashBonusScoreTexts.Count];
        crashBonusScoreTextsIndex++;
        animTr.position = pos + new Vector3(0, 1f, 0);
        animTr.gameObject.SetActive(true);
        StartCoroutine(StartBonusAnim(animTr));

    }

    /// <summary>
    /// Scales the text up over 0.35 s, waits 0.4 s, flies it to the target over 1 s, then hides it.
    /// The 50 points are added about 1.4 s after the crash rather than immediately.
    /// </summary>
    IEnumerator StartBonusAnim(Transform animTr)
    {
        animTr.localScale = Vector3.zero;
        animTr.DOScale(Vector3.one, 0.35f);
        yield return new WaitForSeconds(0.4f);
        animTr.DOMove(bonusAnimTargetPos.position, 1f);
        yield return new WaitForSeconds(1f);
        animTr.gameObject.SetActive(false);
        AddScore(50);
    }
}
