/*
 * Shows the best score in a UI Text as "BEST n". It reloads the stored best from GameController_CS
 * at start and on each death or restart, and raises the shown value live when a score update
 * exceeds it. Handlers are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScore_CS : MonoBehaviour
{
    private Text bestScoreText;

    private int bestScore;

    private void Awake()
    {
        bestScoreText = GetComponent<Text>();
    }

    private void OnEnable()
    {
        GameController_CS.Instance.OnScoreUpdate += UpdateBestScore;

        GameController_CS.Instance.OnDeath += SetBestScore;
        GameController_CS.Instance.OnRestart += SetBestScore;
    }

    // Use this for initialization
    private void Start()
    {
        SetBestScore();
    }

    private void SetBestScore()
    {
        bestScore = GameController_CS.Instance.GetBestScore();
        bestScoreText.text = "BEST " + bestScore;
    }

    private void UpdateBestScore(int score)
    {
        // The comparison is strict: with a best of 10, a score of 12 shows BEST 12, while a score
        // of 10 changes nothing.
        if (score > bestScore)
        {
            bestScore = score;
            bestScoreText.text = "BEST " + bestScore;
        }
    }

    private void OnDisable()
    {
        GameController_CS.Instance.OnScoreUpdate -= UpdateBestScore;

        GameController_CS.Instance.OnDeath -= SetBestScore;
        GameController_CS.Instance.OnRestart -= SetBestScore;
    }
}
