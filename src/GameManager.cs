using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public Player player;
    public PhaseGame phaseGame = PhaseGame.MainMenu;
    public int score;
    /// <summary>
    /// The factor by which the ground and the obstacles scroll: 1 while the world moves, 0 from
    /// game over until the next menu or round.
    /// </summary>
    public float time = 1;

    void Awake()
    {
        Instance = this;
    }

    public void GetScore()
    {
        score++;
        UIManager.Instance.UpdateScore(score);
    }

    public void ChangeState(PhaseGame _phaseGame)
    {
        phaseGame = _phaseGame;

        if (phaseGame == PhaseGame.Pregame)
        {
            score = 0;
            // The UFO's catch hides the player, and its Reset does not show it again.
            player.gameObject.SetActive(true);
            player.Reset();
            ObstacleManager.instance.Reset();
            EventManager.instance.ChangeState(EventGame.Normal);
            time = 1;
        }
        else if (phaseGame == PhaseGame.GameOver)
        {
            time = 0;
            if (score > GameData.Instance.playerData.bestScore)
            {
                UIManager.Instance.ShowNewScore();
            }
            else
            {
                UIManager.Instance.HideNewScore();
            }
            UIManager.Instance.ToGameOver();
        }
        else if (phaseGame == PhaseGame.MainMenu)
        {
            time = 1;
        }
    }
}
