/*
 * Combo popup that shows the combo count and the points it has built up, then flies those points
 * to the score display. ShowBox fills both texts and opens the box through the base class.
 * ScalePoints waits until the box is fully open, then pulses a copy of the score text and moves it
 * to a target position. When the copy arrives, the points go to the parent ComboManager_CS.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ComboBoxController_CS : InGameBox_CS
{
    [SerializeField]
    private Text _comboText;
    [SerializeField]
    private Text _scoreText;

    private Vector3 _startScoreScale;
    /// <summary>
    /// ComboManager_CS also uses this value as the delay before hiding the box, so the box closes
    /// as the points land.
    /// </summary>
    public readonly float SCORE_TRANSITION_DURATION = 0.7f;

    private void Start()
    {
        _startScoreScale = _scoreText.transform.localScale;
    }

    public void ShowBox(int value, int counter)
    {
        _scoreText.gameObject.SetActive(true);
        _comboText.text = counter + " x COMBO!";
        _scoreText.text = "SCORE + " + value;

        ShowBox();
    }

    public void ScalePoints(Vector3 position, int score)
    {
        StartCoroutine(ScalePointsRoutine(position, score));
    }

    IEnumerator ScalePointsRoutine(Vector3 position, int score)
    {
        // The copy is taken only once the box is fully open, so it starts from the score text's
        // final on-screen position.
        yield return new WaitUntil(() => IsFullOpen);

        // A copy animates while the original is hidden, leaving the box's own text ready for the
        // next ShowBox, which turns it back on.
        Transform newScoreText = Instantiate(_scoreText.transform);
        newScoreText.SetParent(transform.parent, false);
        newScoreText.position = _scoreText.transform.position;
        _scoreText.gameObject.SetActive(false);

        newScoreText.transform.DOLocalMoveY(newScoreText.transform.localPosition.y + 100, 0.3f);
        newScoreText.transform.DOLocalMoveX(newScoreText.transform.localPosition.x - 10, 0.3f);

        // Four 0.3 s yoyo loops grow the copy to 1.4× and back twice, about 1.2 s, before it
        // starts toward the score.
        newScoreText.transform.DOScale(_startScoreScale * 1.4f, 0.3f)
            .SetLoops(4, LoopType.Yoyo).
            OnComplete(() => MovePointsToScore(newScoreText, position, score));
    }

    private void MovePointsToScore(Transform newScoreText, Vector3 position, int score)
    {
        newScoreText.transform.DOMove(position, SCORE_TRANSITION_DURATION).SetEase(Ease.InQuad);

        newScoreText.transform.DOScale(0.5f, SCORE_TRANSITION_DURATION).SetEase(Ease.InQuad).
            OnComplete(() =>
            {
                // The lookup starts from this box, not the copy, which is parented beside the box.
                GetComponentInParent<ComboManager_CS>().AddScore(score);
            });

        // The copy is destroyed 0.1 s after its 0.7 s tweens, so the completion callback that adds
        // the score runs first.
        Destroy(newScoreText.gameObject, SCORE_TRANSITION_DURATION + 0.1f);
    }
}
