/*
 * Runs the player's shield. ActivateShield shows it with short flash and pulse tweens and starts a
 * repeating reflex effect. Trigger contacts with enemies, enemy bullets, unsafe bomb explosions,
 * bombs and meteors start DestroyShield, whose tweens end in Deactivate; that hides the shield,
 * plays the explosion and tells the player the shield is gone. _isActive blocks re-activation
 * while the shield is up, and _isDestroying keeps repeated hits during one destruction from
 * restarting it.
 */
using DG.Tweening;
using UnityEngine;

public class Shield_CS : MonoBehaviour {
  private bool _isActive;
  public bool IsActive {
    get{ return _isActive; }
  }

  private Animator _animator;
  private ParticleSystem _particles;

  [SerializeField]
  private SpriteRenderer _circleSprite;
  [SerializeField]
  private ParticleSystem _explosionParticles;
  [SerializeField]
  private AudioClip _explosionSFX;

  public Color shieldColorVariation;
  public Color activationInColor;
  public Color activationOutClor;
  public Color destructionInCOlor;
  public Color destructionOutCOlor;

  private Vector3 _shieldStartSize;
  private bool _isDestroying;

  void Awake(){
    _animator = GetComponent<Animator>();
    _particles = GetComponentInChildren<ParticleSystem>();
    // The base scale is stored once so every pulse restarts from it, not from a size left by an
    // interrupted tween.
    _shieldStartSize = transform.localScale;
  }

  public void ActivateShield(){
    if(_isActive) return;


    _isDestroying = false;
    _isActive = true;

    _explosionParticles.Stop();
    gameObject.SetActive(true);
    // Cancelling first keeps a re-activation from stacking a second repeating Reflex schedule on
    // top of the old one.
    if(IsInvoking("Reflex")) CancelInvoke("Reflex");


    InvokeRepeating("Reflex", 2f, 5f);

    //SCALE SHIELD
    _circleSprite.color = activationInColor;
    // Four yoyo loops of 0.1 s go out, back, out and back, so the ring ends on activationInColor
    // after about 0.4 s.
    _circleSprite.DOColor(activationOutClor, .1f).SetLoops(4, LoopType.Yoyo);

    transform.localScale = _shieldStartSize;
    transform.DOScale(_shieldStartSize * 1.2f, .1f).SetLoops(4, LoopType.Yoyo);

    // Infinite loop; the one from an earlier activation is killed first, so only one runs.
    GetComponent<SpriteRenderer>().DOKill();
    GetComponent<SpriteRenderer>().DOColor(shieldColorVariation, 1)
      .SetLoops(-1, LoopType.Yoyo);
  }

  public void DeactivateShield(){
    _isActive = false;
    gameObject.SetActive(false);
  }

  public void DestroyShield(){
    if(!_isDestroying){
      _isDestroying = true;

      transform.localScale = _shieldStartSize;
      // Six 0.1 s loops give about 0.6 s of pulsing; the color tween below has the same length,
      // and its OnComplete calls Deactivate.
      transform.DOScale(_shieldStartSize * 1.2f, .1f).SetLoops(6, LoopType.Yoyo);

      _circleSprite.color = destructionInCOlor;
      _circleSprite.DOColor(destructionOutCOlor, .1f).SetLoops(6, LoopType.Yoyo).OnComplete(
        ()=> {Deactivate();}
      );

      SFXManagerFatine_CS.Instance.Death();
    }
  }

  void Reflex(){
    if(!gameObject.activeInHierarchy) return;

    _animator.SetTrigger("Reflex");
    _particles.Play();
  }

  public void Deactivate(){
    _isActive = false;
    gameObject.SetActive(false);
    _explosionParticles.Play();
    Player_CS.Instance.ActivateShield(false);
    SFXManagerFatine_CS.Instance.PlayASFX(_explosionSFX);
  }

  void OnTriggerEnter2D(Collider2D other){
    // Contacts are ignored unless the game controller reports that play is in progress.
    if(!GameController_CS.Instance.IsPlaying()) return;

    if(other.gameObject.layer == LayerMask.NameToLayer("Enemy") ||
      other.gameObject.layer == LayerMask.NameToLayer("EnemyBullet")){
       DestroyShield();
    }
    else if(other.gameObject.layer == LayerMask.NameToLayer("BombExplosion")){
      BombExplosion_CS bomb = other.GetComponent<BombExplosion_CS>();
      if(!bomb.IsSafe){
        DestroyShield();
      }
    }
    else if (other.gameObject.layer == LayerMask.NameToLayer ("Bomb")){
      Bomb_CS bomb = other.GetComponent<Bomb_CS>();
      bomb.SetSafe();
      bomb.Explode();
      DestroyShield();
    }
    else if (other.gameObject.layer == LayerMask.NameToLayer ("Meteor")){
      Meteor_CS meteor = other.GetComponent<Meteor_CS>();
      meteor.Explode();
      DestroyShield();
    }
  }
}
