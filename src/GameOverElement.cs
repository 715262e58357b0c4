/*
 * Fills the game-over panel: it picks a medal by comparing this run's score with the stored best,
 * records a new best and shows both numbers.
 */
using UnityEngine;

public class GameOverElement : MonoBehaviour {

    public UI2DSprite newScore;                      
    public GameObject medalBad;
    public GameObject medalSoSo;
    public GameObject medalHappy;

    public Sprite[] listNumber;
    public UILabel score, bestScore;



    public void ShowNewScore()
    { 
         newScore.gameObject.SetActive(true);
    }
    public void HideNewScore()
    {
        newScore.gameObject.SetActive(false);
    }

    public void Refresh()
    {
        // Score 0 shows no medal, below best shows bad, above best shows happy and equal shows
        // so-so; for example, score 12 against best 10 shows happy.
        if (GameManager.Instance.score == 0)
        {   
            medalBad.SetActive(false);
            medalSoSo.SetActive(false);
            medalHappy.SetActive(false);


        }else
        if (GameManager.Instance.score < GameData.Instance.playerData.bestScore)
        {
            medalBad.SetActive(true);
            medalSoSo.SetActive(false);
            medalHappy.SetActive(false);
        }else
        if (GameManager.Instance.score > GameData.Instance.playerData.bestScore)
        {
            medalBad.SetActive(false);
            medalSoSo.SetActive(false);
            medalHappy.SetActive(true);
        }else{
            medalBad.SetActive(false);
            medalSoSo.SetActive(true);
            medalHappy.SetActive(false);
        }

        // Must run after the medal choice, because updating the best first would make any new
        // record equal to it and show so-so. With score 12 and best 10, the best becomes 12 and is
        // saved.
        if (GameManager.Instance.score > GameData.Instance.playerData.bestScore)
        {
            GameData.Instance.playerData.bestScore = GameManager.Instance.score;
            GameData.Save();
        }

        score.text = GameManager.Instance.score.ToString();
        bestScore.text = GameData.Instance.playerData.bestScore.ToString();
    }


}
