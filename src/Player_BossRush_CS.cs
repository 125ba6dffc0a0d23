/*
 * Handles the player in boss rush. Unless the player is shielded or already dead, a death shakes
 * the camera, spawns an explosion, reports to the boss-rush controller, plays the death sound,
 * flashes the death overlay and deactivates the player. TimeElapsed ends the round without a
 * death: the player stops shooting and flies below the screen over 2 seconds, and the controller
 * gets the death report when the move finishes. MovePlayerIntoTheFog raises the player to local y
 * 6 over 2 seconds, easing in.
 */
using DG.Tweening;

using UnityEngine;

public class Player_BossRush_CS : Player_CS {

    protected override void Start() {
        base.Start();
    }

    protected override void MovePlayerIntoTheFog() {
        transform.DOLocalMoveY(6f, 2f, false).SetEase(Ease.InCirc);
    }

    protected override void Death() {
        if (_isPlayerAlive && !IsShieldActive) {
            _isPlayerAlive = false;
            _camera.DOShakePosition(0.15f, 1, 100, 120, true);
            GameObject playerCloneExplosion = Instantiate(playerExplosion, transform.position,
                playerExplosion.transform.rotation);
            playerCloneExplosion.SetActive(true);
            BossRushGameController_CS.Instance.Death();
            SFXManagerFatine_CS.Instance.Death();
            _deathEffect.DOKill();
            // The overlay fades to 0.4 and back once, and SetUpdate(true) runs it on unscaled
            // time.
            _deathEffect.DOFade(0.4f, 0.3f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
            gameObject.SetActive(false);
        }
    }

    public void TimeElapsed() {
        // Clearing the alive flag first makes Death's guard skip, so the only report comes from
        // the end of the move.
        _isPlayerAlive = false;
        levelEnd = true;
        StartShooting(false);
        _camera.DOShakePosition(0.15f, 1, 100, 120, true);
        transform.DOMove(_camera.ViewportToWorldPoint(new Vector3(0.5f, -0.2f, 10)), 2f, false)
            .SetEase(Ease.InQuad).OnComplete(() => {
                BossRushGameController_CS.Instance.Death();
            });
    }
}
