/*
 * Plays the game's sound effects through one AudioSource on a single manager that survives scene
 * loads and is reached through Instance or the static field. Every play method first reads the
 * "SFX" PlayerPrefs integer and plays only when it is 0; SFXOff writes 1 and SFXOn writes 0. Most
 * methods fire a one-shot clip, some at a reduced volume scale. The lucky spin and engine methods
 * instead put a looping clip on the shared source itself. Update runs a one-second cooldown for
 * the menu-in sound and raises the pitch while the engine loops.
 */
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219

public class SFXManager_CS : MonoBehaviour
{
	/// <summary>
	/// Shared by every sound method, including the looping ones, so changing its clip, loop, volume
	/// or pitch affects later sounds; it stays null until Start runs.
	/// </summary>
	AudioSource source;
    /// <summary>
    /// Header attributes only group the clip fields under labels in the Inspector, where each clip
    /// is assigned.
    /// </summary>
    [Header ("GameDev")]
    public AudioClip achivement;
    
    public AudioClip buy;
    public AudioClip buyx1;
    public AudioClip buyx10;
    public AudioClip buyx100;
    public AudioClip buyMax;
    public AudioClip menuIn;
    public AudioClip menuOut;
    public AudioClip productionStart;
    public AudioClip luckySpin;
    public AudioClip luckyWin;
    public AudioClip click;
    
    [Header ("Tutorial")]
    public AudioClip laugh;
    public AudioClip angry;
    public AudioClip speech1;
    public AudioClip speech2;
    public AudioClip speech3;

    [Header ("Ping")]
    public AudioClip ballbounce;
    public AudioClip ballWall;
    public AudioClip point;

    [Header ("Splashy Bit")]
    public AudioClip flap;
    public AudioClip crush;
    public AudioClip gameOver;
    public AudioClip flappyPoint;

    [Header ("HouseFighter")]
    public AudioClip scroll;
    public AudioClip select;
    public AudioClip punch;
    public AudioClip damage;
    public AudioClip block;
    public AudioClip win;
    public AudioClip lose;

    [Header ("Track&Zombie")]
    public AudioClip zombie;
    public AudioClip scream;
    public AudioClip tezGameover;
    public AudioClip tezBreath1;
    public AudioClip tezBreath2;

    [Header ("Zelda")]
    public AudioClip bullAttack;
    public AudioClip bullbreat;
    public AudioClip zHit;
    public AudioClip swordHit;
    public AudioClip swordMove;

    [Header ("CastleBombers")]
    public AudioClip drop;
    public AudioClip explosion;
    public AudioClip impact;
    public AudioClip castleHit;

    [Header ("Super Dario")]
    public AudioClip jump;
    public AudioClip killEnemy;
    public AudioClip levelEnd;
    public AudioClip die;
    public AudioClip coin;

    [Header ("Spoon")]
    public AudioClip shot;
    public AudioClip hit;
    public AudioClip enemyhit;
    public AudioClip dead;

    [Header ("Wasteland")]
    public AudioClip destroy;
    public AudioClip engine;
    public AudioClip fuel;
    public AudioClip turn;
    /// <summary>
    /// True while the engine loop plays; Update raises the pitch only while this is set, and
    /// WREngineStop clears it.
    /// </summary>
    bool pitched;

    [Header ("Bar Simulator")]
    public AudioClip glassLaunch;
    public AudioClip glassSmash;
    public AudioClip costumerHappy;
    public AudioClip costumerAngry;


    public static SFXManager_CS instance;
	/// <summary>
	/// Seconds counted since GDMenuIn last played; it only advances while stopGDIn is true and is
	/// reset to 0 when the cooldown ends.
	/// </summary>
	private float timeElapsed;
	/// <summary>
	/// Set by GDMenuIn and cleared by Update after one second, so menu-in sounds requested in
	/// between are dropped rather than stacked.
	/// </summary>
	private bool stopGDIn;
    private float vol;

    //creating instance line
    public static SFXManager_CS Instance
    {
        // Falls back to searching the loaded scenes when Awake has not set the field yet, and
        // marks the found object to survive scene loads as Awake does.
        get
        {
            if (instance == null)
            {

                instance = FindObjectOfType<SFXManager_CS>();
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }

    }
    /// <summary>
    /// The first manager to wake claims instance and keeps itself across scene loads; a copy
    /// brought in by a later scene finds instance already set and destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != instance)
                Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The AudioSource must sit on this GameObject, and this must run before any sound method
        // is called, since they all use source.
        source = GetComponent<AudioSource>();
        pitched = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Counts frame time until one second has passed since GDMenuIn fired, then allows it
        // again; at 60 frames per second that is about 60 frames.
        if (stopGDIn)
        {
            timeElapsed += Time.deltaTime;
            if (timeElapsed >= 1)
            {
                stopGDIn = false;
                timeElapsed = 0;
            }
        }

        // While the engine loops, pitch climbs 0.1 per second, so from 1.0 it reaches 1.5 after
        // about five seconds; because the check is <=, one more frame can push it slightly past
        // 1.5. Pitch belongs to the shared source, so one-shots played meanwhile are raised too.
        if (pitched && source.pitch <= 1.5f)
        {
            source.pitch += Time.deltaTime * 0.1f;
        }
    }
    public void GDAchievement() {
        // This gate appears in every play method: 0 means effects are on, and GetInt returns 0 for
        // a missing key, so sound plays before the setting is ever saved.
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(achivement);
        }
    }
    public void GDBuy() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot (buy);
        }
    }
    public void GDBuyX1() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(buyx1);
        }
    }
    public void GDBuyX10() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(buyx10);
        }
    }
    public void GDBuyX100() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(buyx100);
        }
    }
    public void GDBuyMax() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(buyMax);
        }
    }
    public void GDMenuIn() {
        // The extra !stopGDIn check allows one menu-in sound per second; the flag is set only when
        // the sound actually plays, so with SFX off no cooldown starts.
        if (PlayerPrefs.GetInt("SFX") == 0 && !stopGDIn){
            // The second argument scales the source volume, so 0.5 plays at half of it.
            source.PlayOneShot(menuIn,0.5f);
            stopGDIn = true;
        }
    }
    public void GDMenuOut() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(menuOut, 0.5f);
        }
    }
    public void GDProductionStart() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(productionStart);
        }
    }
    public void GDLuckySpin() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            // Puts the spin loop on the source itself instead of as a one-shot, replacing any
            // engine clip there, so it keeps playing until GDLuckyWin, WREngineStop or SFXOff
            // stops it.
            source.clip = luckySpin;
            source.loop = true;
            source.Play();
        }
    }
    public void GDLuckyWin() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            // Stopping and clearing loop ends the spin started by GDLuckySpin before the win sound
            // plays as a one-shot.
            source.Stop();
            source.loop = false;
            source.PlayOneShot(luckyWin);
        }
    }
    public void GabenLaugh() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(laugh);
        }
    }
    public void GabenAngry() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(angry);
        }
    }
    public void GabenSpeech2() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(speech2);
        }
    }
    
    public void GabenSpeech3() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(speech3);
        }
    }
    /// <summary>
    /// Takes 1 to 5. Values 3 to 5 play speech1 to speech3, and any other value plays nothing.
    /// </summary>
    public void GabenTalk(int i) {
        // 1 plays laugh and 2 plays angry, while 3 to 5 map to speech1 to speech3; values outside
        // 1 to 5 match no branch, and each branch still checks the SFX setting.
        if (i == 1){
            if (PlayerPrefs.GetInt("SFX") == 0){
            	source.PlayOneShot(laugh);
        	}
        }else if (i == 2){
            if (PlayerPrefs.GetInt("SFX") == 0){
            	source.PlayOneShot(angry);
        	}
        }else if (i == 3){
            if (PlayerPrefs.GetInt("SFX") == 0){
            	source.PlayOneShot(speech1);
        	}
        }else if (i == 4){
            if (PlayerPrefs.GetInt("SFX") == 0){
            	source.PlayOneShot(speech2);
        	}
        }else if (i == 5){
            if (PlayerPrefs.GetInt("SFX") == 0){
            	source.PlayOneShot(speech3);
        	}
        }
    }
    public void BallBounce() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(ballbounce);
        }
    }
    public void BallWall() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(ballWall);
        }
    }
    public void Point() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(point);
        }
    }
    public void Flap() {
        if (PlayerPrefs.GetInt("SFX") == 0){
        	source.PlayOneShot(flap);
        }
    }
    public void Crush() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(crush);
        }
    }
    public void GameOver() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(gameOver);
        }
    }
    public void FlappyPoint() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(flappyPoint);
        }
    }
    public void HouseScroll() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(scroll, 0.3f);
        }
    }
    public void HouseSelect() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(select, 0.5f);
        }
    }
    public void HousePunch() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(punch);
        }
    }
    public void HouseDamage() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(damage);
        }
    }
    public void HouseBlock() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(block);
        }
    }
    public void HouseWin() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(win);
        }
    }
    public void HouseLose() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(lose);
        }
    }
    public void TezGameOver() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(tezGameover);
        }
    }
    public void TezZombie() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(zombie);
        }
    }
    public void TezScream() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(scream);
        }
    }
    public void TezBreath1() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(tezBreath1, 0.4f);
        }
    }
    public void TezBreath2() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(tezBreath2, 0.4f);
        }
    }
    public void ZBullAttack() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(bullAttack);
        }
    }
    public void ZBullBreath() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(bullbreat, 0.4f);
        }
    }
    /// <summary>
    /// This plays the Zelda hit clip, zHit.
    /// </summary>
    public void ZHit() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            // Plays at 0.6 of the source volume, the same scale ZSwordHit uses.
            source.PlayOneShot(zHit, 0.6f);
        }
    }
    public void ZSword() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(swordMove);
        }
    }
    public void ZSwordHit() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(swordHit, 0.6f);
        }
    }
    public void CBDrop() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(drop, 0.5f);
        }
    }
    public void CBExplosion() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(explosion);
        }
    }
    public void CBImpact() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(impact);
        }
    }
    public void CBHit() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(castleHit);
        }
    }
    public void SDJump() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(jump);
        }
    }
    
    public void SDKillEnemy() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(killEnemy);
        }
    }
    public void SDLevelEnd() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(levelEnd);
        }
    }
    public void Click() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(click);
        }
    }
    public void SDDie() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(die);
        }
    }
    public void SDCoin() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(coin);
        }
    }
    public void SFire() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(shot);
        }
    }
    public void SHit() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(hit);
        }
    }
    public void SEnemyHit() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(enemyhit);
        }
    }
    public void SDead() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(dead);
        }
    }
    public void WRDestroy() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot (destroy, 1.0f);
        }
    }
    public void WREngine() {
        if (PlayerPrefs.GetInt("SFX") == 0){
        	// Volume 0.7 is set on the source itself, and WREngineStop does not reset it, so later
        	// sounds play at 0.7 times their own scale; a 0.5 menu sound then comes out at 0.35.
        	source.volume = 0.7f;
        	source.clip = engine;
        	source.loop = true;
        	source.Play();
        	// Starts the pitch ramp in Update; calling this again while the engine runs restarts
        	// the clip but keeps the current pitch.
        	pitched = true;
        }
    }
    public void WREngineStop() {
        // Runs whatever the SFX setting is, and stops whichever clip the source holds, so a
        // running lucky spin loop ends too; pitch returns to 1 so later sounds are no longer
        // raised.
        source.loop = false;
        source.Stop();
        source.pitch = 1f;
        pitched = false;    	
    }
    public void WRFuel() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(fuel, 1.0f);
        }
    }
    public void WRTurn() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(turn, 1.0f);
        }
    }
    public void BSGlassLaunch() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(glassLaunch);
        }
    }
    public void BSGlassBreak() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(glassSmash);
        }
    }
    public void BSCostumerAngry() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(costumerAngry);
        }
    }
    public void BSCostumerHappy() {
        if (PlayerPrefs.GetInt("SFX") == 0){
            source.PlayOneShot(costumerHappy);
        }
    }
    
    public void SFXOff (){
        // Stops the looping clip before saving 1, so every play method's check fails from then on,
        // and the choice persists through PlayerPrefs.
        source.Stop();
        PlayerPrefs.SetInt("SFX", 1);
    }

    public void SFXOn (){
        // Play restarts whatever clip is currently assigned to the source, with its loop setting,
        // before saving 0 so the play methods work again.
        source.Play();
        PlayerPrefs.SetInt("SFX", 0);
    }
}
