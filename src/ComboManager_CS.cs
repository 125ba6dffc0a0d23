/*
 * Counts consecutive cleared waves as a combo and collects bonus points. Each WaveCleared raises
 * the counter, adds points, refreshes the combo box and restarts a 3 s timer. When the timer runs
 * out or the player dies, StopCombo sends the collected points to the score display through the
 * combo box, which calls AddScore when they arrive.
 */
using DG.Tweening;
using UnityEngine;

public class ComboManager_CS : MonoBehaviour
{
    public Transform score;
    public Player_CS player;
    private ComboBoxController_CS _comboBox;
    public GreatingsMessage_CS greatingMessages;

    private int _accumulatedPoints;
    private bool _isActive;
    private int _comboCounter;

    private void Awake()
    {
        _comboBox = GetComponentInChildren<ComboBoxController_CS>();
    }

    void Start () {
        GameController_CS.Instance.OnDeath += StopCombo;
	}

    public void WaveCleared()
    {
        _comboCounter++;

        _isActive = true;
        // Each wave is worth more than the last. At difficulty 2, waves one, two and three add 10,
        // 20 and 30, so the box shows 10, 30 and then 60.
        _accumulatedPoints += InGameLevelController_CS.Instance.GetDifficulty() * 5 * _comboCounter;

        _comboBox.ShowBox(_accumulatedPoints, _comboCounter);

        // Cancelling the pending call keeps just one 3 s timer, measured from the latest cleared
        // wave.
        if (IsInvoking("StopCombo"))
        {
            CancelInvoke("StopCombo");
        }
        Invoke("StopCombo", 3f);

        if (_comboCounter % 10 == 0)
        {
            // Every tenth wave shows a message: combo 10 shows message 0, combo 20 shows message
            // 1, and so on.
            greatingMessages.ShowMessage(_comboCounter / 10 - 1);
        }
    }

    public void StopCombo()
    {
        _comboCounter = 0;

        // The counter always resets, but points are only paid out once per combo. A death with no
        // combo running does nothing else.
        if (_isActive)
        {
            _isActive = false;
            _comboBox.ScalePoints(score.position, _accumulatedPoints);
            _comboBox.HideBoxDelayed(_comboBox.SCORE_TRANSITION_DURATION);
            _accumulatedPoints = 0;
        }
    }

    public void AddScore(int score)
    {
        player.AddScore(score);
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnDeath -= StopCombo;
    }
}
