/*
 * Writes the endless-mode completion count and the last and best scores from GameController_CS
 * into three labels, for example "X 3" and "LAST SCORE: 120".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScorePanel_CS : MonoBehaviour
{
    [SerializeField] Text _lastScoreText;
    [SerializeField] Text _bestScoreText;
    [SerializeField] Text _completedTimes;

    public void SetScore()
    {
        _completedTimes.text = "X " + GameController_CS.Instance.EndlessCompletedTimes;
        _lastScoreText.text = "LAST SCORE: " + GameController_CS.Instance.EndlessLast;
        _bestScoreText.text = "BEST SCORE: " + GameController_CS.Instance.EndlessBest;
    }
}
