/*
 * Switches between the game's UI panels and keeps GameManager's phase in step with them. Most To
 * methods show their panel, hide the others and then set the matching phase. All of them except
 * ToGameOver do nothing while isAnimate is set. Start waits for GameManager and GameControl before
 * Update handles Escape. ToGameOver waits for the player's death to settle, plays the panel's
 * intro and then asks GameControl for an ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {
    public static UIManager Instance;
    public GameObject mainMenu;
    public GameObject callBackRemoveAds;
    public GameObject preGame;
    public GameObject inGame;
    public GameObject gameOver;
    public GameObject exitGame;
    private GameOverElement gameOverElement;
    public GameObject removeAds;

    public UILabel score;
    public Sprite[] number;

    
    
    private GameManager gameManager;

    private bool isAnimate;

    /// <summary>
    /// Checks once per frame until both managers are ready; gameManager stays null until then,
    /// which keeps Update idle.
    /// </summary>
    IEnumerator Start()
    {
        Instance = this;
        gameOverElement = gameOver.GetComponent<GameOverElement>();
        while (true)
        {
            if (GameManager.Instance && GameControl.Instance.isInit)
            {
                gameManager = GameManager.Instance;
                break;
            }
            yield return null;
        }

        // The remove-ads button shows unless the saved player data says ads are already removed.
        bool isShowRemoveAds = true;
        if (GameData.Instance.playerData.isRemovedAds)
        {
            isShowRemoveAds = false;
        }
        removeAds.SetActive(isShowRemoveAds);
    }

    /// <summary>
    /// StartAnimate and StopAnimate bracket a transition; in between, the isAnimate checks ignore
    /// screen changes and Escape.
    /// </summary>
    public static void StartAnimate()
    {
        Instance.isAnimate = true;
    }

    public static void StopAnimate()
    {
        Instance.isAnimate = false;
    }

    void Update()
    {
        if (!gameManager || isAnimate)
        {
            return;
        }

        // Escape toggles between the main menu and the exit prompt; in other phases it does
        // nothing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameManager.phaseGame == PhaseGame.MainMenu)
            {
                ToExitGame();
            }
            else if (gameManager.phaseGame == PhaseGame.ExitGame)
            {
                ToMainMenu();
            }
        }
    }

    public void UpdateScore(int _score)
    {
        score.text = _score.ToString();
    }

    public void ShowNewScore()
    {
        gameOverElement.ShowNewScore();
    }

    public void HideNewScore()
    {
        gameOverElement.HideNewScore();
    }



    public void ToMainMenu()
    {
        if (isAnimate)
        {
            return;
        }
        mainMenu.SetActive(true);
        preGame.SetActive(false);
        gameOver.SetActive(false);
        inGame.SetActive(false);
        exitGame.SetActive(false);
        // Among the To methods, only this one hides the remove-ads result panel.
        callBackRemoveAds.SetActive(false);
        GameManager.Instance.ChangeState(PhaseGame.MainMenu);
    }

    public void ToInGame()
    {
        if (isAnimate)
        {
            return;
        }
        score.text = "0";
        mainMenu.SetActive(false);
        preGame.SetActive(false);
        gameOver.SetActive(false);
        inGame.SetActive(true);
        exitGame.SetActive(false);
        SoundManager.instance.Play("Button");
        GameManager.Instance.ChangeState(PhaseGame.Ingame);
    }

    public void ToPregame()
    {
        if (isAnimate)
        {
            return;
        }
        mainMenu.SetActive(false);
        preGame.SetActive(true);
        gameOver.SetActive(false);
        inGame.SetActive(false);
        exitGame.SetActive(false);
        SoundManager.instance.Play("Button");
        GameManager.Instance.ChangeState(PhaseGame.Pregame);
    }

    /// <summary>
    /// Shows the purchase result panel over the current screen, hiding only the main menu, and
    /// passes the result to its RemoveAdsElement.
    /// </summary>
    public void ToCallbackRemoveAds(bool isSuccess)
    {
        if (isAnimate)
        {
            return;
        }
        callBackRemoveAds.SetActive(true);
        RemoveAdsElement script = callBackRemoveAds.GetComponent<RemoveAdsElement>();
        script.CallBack(isSuccess);
        mainMenu.SetActive(false);
        GameManager.Instance.ChangeState(PhaseGame.Purchase);
    }

    public void ToExitGame()
    {
        if (isAnimate)
        {
            return;
        }
        mainMenu.SetActive(false);
        preGame.SetActive(false);
        gameOver.SetActive(false);
        inGame.SetActive(false);
        exitGame.SetActive(true);
        SoundManager.instance.Play("Button");
        GameManager.Instance.ChangeState(PhaseGame.ExitGame);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void ToGameOver()
    {
        // Runs as a coroutine so the waits below can span several frames.
        StartCoroutine("DelayShowGameOver");
    }

    IEnumerator DelayShowGameOver()
    {
        Player player = GameManager.Instance.player;
        while (true)
        {
            // Waits until the dead player has landed or its object has been deactivated.
            if ((player.isDie && player.isGrounded) || !player.gameObject.active)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        mainMenu.SetActive(false);
        preGame.SetActive(false);
        gameOver.SetActive(true);
        inGame.SetActive(false);
        Animator anim = gameOver.GetComponent<Animator>();
        anim.SetTrigger("In");
        gameOverElement.Refresh();
        while (true)
        {
            // normalizedTime reaches 1 on layer 0 once the current state has played through, so
            // the ad waits for the intro to finish.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        GameControl.Instance.ChartboostsShowAdsInGame(null);
    }

    public void RemoveAds()
    {
        // Requests the remove-ads purchase through GameControl with a fixed product ID.
        GameControl.Instance.MonetizationPurchaseAndConsume("managedremoveads");
    }

    public void MoreGame()
    {
        GameControl.Instance.ChartboostsShowMoreApps(null);
    }
}
