using UnityEngine;
using DG.Tweening;

    /// <summary>
    /// Classe Enemy_1, da estendere per avere diverse tipologie di nemici.
    /// </summary>
    public class Enemy_1_CS : MonoBehaviour
    {
        /// <summary>
        /// Body del nemico per permettergli di muoversi all'interno del gioco
        /// </summary>
        public Rigidbody2D body;

        /// <summary>
        /// Variabile che contine tutte le informazioni relative ai coins che possono cadere
        /// </summary>
        [SerializeField]
        private CoinDrop[] coinsToDrop;

        /// <summary>
        /// vita del nemico
        /// </summary>
        [SerializeField]
        protected int _life;

        /// <summary>
        /// hits che il nemico ha incassato
        /// </summary>
        protected int hits;

        /// <summary>
        /// sprite del nemico e informazioni ad esso riferite
        /// </summary>
        public SpriteRenderer sprite;

        /// <summary>
        /// Barra che contiene le informazioni relative al danno. Scalerà a seconda del danno che il nemico abbia precedentemente assorbito
        /// </summary>
        public Transform energyBar;

        /// <summary>
        /// booleano nel caso sia stato sganciato un coin o un powerup. può essere solo uno dei due.
        /// </summary>
        protected bool powerupShooted;

        /// <summary>
        /// punteggio associato al nemico.
        /// </summary>
        public int score;

        private Vector3 spriteOriginalScale;

        /// <summary>
        /// Set on the first death, so a second lethal trigger in the same frame, before Destroy
        /// takes effect, does not die again.
        /// </summary>
        private bool death;

        private Coin_CS[] Coins
        {
            get
            {
                return GameController_CS.Instance.Data.coins;
            }
        }

        private float velcity = -6;

        private int _wave;

        private InGameLevelController_CS _enemyController;

        protected PowerupManager_CS PowerUpManager
        {
            get
            {
                return Player_CS.Instance.PowerupManager;
            }
        }

        /// <summary>
        /// controlla che ci siano animazioni da settare in base alla tipologia di nemico.
        /// </summary>
        public void Init()
        {
            // The sprite pulses to 90% of its X scale and back, forever.
            sprite.transform.DOScale(sprite.transform.localScale.x * 0.9f, UnityEngine.Random.Range(.3f, 0.5f)).SetLoops(-1, LoopType.Yoyo);

            SetBehaviour();
        }

        /// <summary>
        /// Imposta i movimenti del nemico in base alla sprite
        /// </summary>
        protected virtual void SetBehaviour()
        {
            body.velocity = new Vector2(0, velcity);
            // Life is scaled by (1 + difficulty); e.g. 10 with difficulty 2 becomes 30.
            _life = _life + (_life * InGameLevelController_CS.Instance.GetDifficulty());

            // Lowered by 0.4, then bobbing up 0.8, so it swings evenly around its rest height.
            sprite.transform.localPosition -= new Vector3(0, .4f, 0);
            sprite.transform.DOLocalMoveY(sprite.transform.localPosition.y + .8f, .3f + (UnityEngine.Random.value * .6f)).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Trigger con il player bullets, colpito (e disintegrato) dalla bomba, dal griffone o dallo scudo
        /// </summary>
        /// <param name="other">bullet collider2D</param>
        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
            {
                SFXManagerFatine_CS.Instance.EnemyHit();
                PlayerBullet_CS bullet = other.gameObject.GetComponent<PlayerBullet_CS>();
                hits += Mathf.CeilToInt(bullet.GetDamage() * GameController_CS.Instance.PowerMultiplier);
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("BombExplosion"))
            {
                // Bomb, griffon and shield kill outright by filling hits to life.
                hits = _life;
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
            {
                // Reaching the floor breaks the combo and destroys the parent too, with no score
                // or drop.
                GetComponentInParent<InGameLevelController_CS>().StopCombo();
                Destroy(transform.parent.gameObject);
                Destroy(gameObject);
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                GameObject explode = Instantiate(GameController_CS.Instance.Data.enemyExplosion, this.transform.position, Quaternion.identity);
                explode.SetActive(true);
                Destroy(gameObject);
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon"))
            {
                hits = _life;
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("Shield"))
            {
                hits = _life;
            }
            // Runs for every layer, including after the Floor and Player cases that already called
            // Destroy; Destroy takes effect at end of frame, so the object is still there.
            CheckDeath();
        }

        /// <summary>
        /// Controlla se il nemico debba o meno morire.
        /// </summary>
        protected void CheckDeath()
        {
            if (death)
                return;
            if (hits >= _life)
            {
                death = true;
                GameObject explode = Instantiate(GameController_CS.Instance.Data.enemyExplosion, this.transform.position, Quaternion.identity);
                explode.GetComponentInChildren<Renderer>().material.mainTexture = sprite.sprite.texture;
                explode.SetActive(true);
                Player_CS player = Player_CS.Instance;
                if (player != null)
                {
                    player.AddScore(score);
                }
                SpawnPowerUp();
                // Every kill adds a full griffon level, against 1% per boss hit.
                GriffonManager_CS.Instance.IncreaseLevel(1);
                GriffonManager_CS.Instance.SpawnParticle(transform.position);
                SFXManagerFatine_CS.Instance.PopupOpen();
                Destroy(gameObject);
            }
            else
            {
                // Share of life left, 1 - hits/life; e.g. 3 hits on 12 gives 0.75.
                float perc = 1f - (1 / (float)_life) * hits;
                energyBar.localScale = new Vector3(perc, energyBar.localScale.y, energyBar.localScale.z);
            }
        }

        /// <summary>
        /// controlla che il nemico debba o meno droppare qualcosa.
        /// </summary>
        protected virtual void SpawnPowerUp()
        {
            // At most one drop roll per enemy.
            if (!powerupShooted)
            {
                Player_CS player = Player_CS.Instance;
                if (player == null)
                    return;
                int rand = UnityEngine.Random.Range(0, 100);
                // 6% chance of a power-up; when it is rolled but skipped because the player
                // already has it, nothing drops and no coins fall in its place.
                if (rand < 6)
                {
                    powerupShooted = true;
                    int randomPowerup = UnityEngine.Random.Range(0, GameController_CS.Instance.Data.powerups.Length);
                    if (randomPowerup == (int)PowerupTypes.Magnet)
                    {
                        if (player.PowerupManager.IsMagnetEquipped)
                        {
                            return;
                        }
                        Powerup_CS powerup = Instantiate(PowerUpManager.GetPowerupPrefabOfType((PowerupTypes)randomPowerup), transform.position, Quaternion.identity);
                        powerup.gameObject.SetActive(true);
                    }
                    else if (randomPowerup == (int)PowerupTypes.BulletUp)
                    {
                        if (GameController_CS.Instance.IsBulletsMax())
                        {
                            return;
                        }
                        Powerup_CS powerup = Instantiate(PowerUpManager.GetPowerupPrefabOfType((PowerupTypes)randomPowerup), transform.position, Quaternion.identity);
                        powerup.gameObject.SetActive(true);
                    }
                    else if (randomPowerup == (int)PowerupTypes.BulletDouble)
                    {
                        Powerup_CS powerup = Instantiate(PowerUpManager.GetPowerupPrefabOfType((PowerupTypes)randomPowerup), transform.position, Quaternion.identity);
                        powerup.gameObject.SetActive(true);
                    }
                    else if (randomPowerup == (int)PowerupTypes.Shield)
                    {
                        if (player.IsShieldActive)
                        {
                            return;
                        }
                        Powerup_CS powerup = Instantiate(PowerUpManager.GetPowerupPrefabOfType((PowerupTypes)randomPowerup), transform.position, Quaternion.identity);
                        powerup.gameObject.SetActive(true);
                    }
                }
                else
                {
                    powerupShooted = true;
                    DropCoins();
                }
                // powerupShooted is already true on both paths above, so this branch never runs.
                if (!powerupShooted)
                {
                    DropCoins();
                }
            }
        }

        private void DropCoins()
        {
            foreach (CoinDrop drop in coinsToDrop)
            {
                for (int i = 0; i < drop.number; i++)
                {
                    // The CoinDrop type is used as an index into the shared coin prefab array.
                    Coin_CS coin = Instantiate(Coins[(int)drop.coinType], transform.position, Quaternion.identity);
                    coin.transform.localScale *= 1.1f;
                    coin.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Setta la vita del nemico
        /// </summary>
        /// <param name="life">vita</param>
        public void SetLife(int life)
        {
            _life = life;
        }

        /// <summary>
        /// Ritorna la vita del nemico
        /// </summary>
        /// <returns></returns>
        public int GetLife()
        {
            return _life;
        }

        /// <summary>
        /// Setta il punteggio del nemico
        /// </summary>
        /// <param name="score">punteggio</param>
        public virtual void SetScore(int score)
        {
            this.score = score;
        }

        /// <summary>
        /// Ritorna il punteggio del nemico
        /// </summary>
        /// <returns></returns>
        public virtual int GetScore()
        {
            return score;
        }
    }
