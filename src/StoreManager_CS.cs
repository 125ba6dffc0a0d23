using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

using Random = UnityEngine.Random;

/// <summary>
/// Drives the shop, with purchase rewards, rewarded video coins and a periodic refresh of every
/// item.
/// </summary>
public class StoreManager_CS : MonoBehaviour
{
  public Transform shop;
  public Transform centerTarget;
  public Transform outBoundTarget;

  public Vector3 shopStartPos;

  private bool shopOpen = false;


  //STORE ITEMS
  public StoreItem_CS[] storeItems;

  //SPECIAL ITEMS
  public StoreItem_CS griffon;
  public StoreItem_CS magnet;
  public StoreItem_CS shield;
  public StoreItem_CS doubleCoins;
  public StoreItem_CS refillMana;


  public FooterButton_CS _shopButton;
  public Image fadeBg;
  bool bought = false;

  public Button videoButton;
  public Text videoRewardText;

  bool videoPlaying = false;

  public GameObject[] sblingPrefab;
  public Transform[] sblingSpawnPoints;
  int index = 0;

  public float fadeOpacity = .6f;
  public float fadeDuration = 0.3f;

  public GameObject StoreParent;
  public GameObject noConnection;

  private UnityAds_CS ads;

  void Awake(){
  }

  int amount;
  int buyType;

  int videoReward = 200;

  void Start()
  {
    // Runs before ads is set, so setItem must not depend on ads.
    storeUpdate();
    ads = UnityAds_CS.Instance;

    shopStartPos = shop.transform.position;

    //Initiate the Dotween
    DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

    // Reward grows with progress; with LevelBeaten 3 it is 200 + 900 = 1100. It is computed only
    // once, in Start.
    videoReward = 200 + (int)(300f * PlayerPrefs.GetInt("LevelBeaten"));

    videoRewardText.text = "+ "+videoReward;

    // Ad readiness is polled each second and item state every two seconds, so the buttons also
    // follow changes made outside the shop.
    InvokeRepeating("videoUpdate",1,1);
    InvokeRepeating("storeUpdate",2,2);


  }

  /// <summary>
  /// Function that check if the video is ready to be played.
  /// </summary>
  public void videoUpdate(){
    if(!ads.isReady()){
      videoButton.interactable = false;
    }
    else{
      videoButton.interactable = true;
    }
  }

  /// <summary>
  /// Function that call the update function of each store item
  /// updating so the buyed items.
  /// </summary>
  public void storeUpdate(){

    if(storeItems != null){
      for(int i = 0; i < storeItems.Length; i++){
        if(storeItems[i] != null){
          storeItems[i].setItem(this);
        }
      }
    }

    // Unlike storeItems, these fields are not null-checked and must all be assigned.
    griffon.setItem(this);
    magnet.setItem(this);
    doubleCoins.setItem(this);
    shield.setItem(this);
    refillMana.setItem(this);
  }


  /// <summary>
  /// Initializer for the puchase of an item.
  /// </summary>
  /// <param name="id">Identifier.</param>
  /// <param name="amt">Amt.</param>
  /// <param name="type">Type. 0 = coins, 1 = magnet, 2 = doubleCoins, 3 = griffon, 4 = shield</param>
  public void PurchaseClicked(string id, int amt, int type)
  {
    // Saved here because PurchaseEnd receives only the result; a new click before it returns
    // replaces them.
    amount = amt;
    buyType = type;
		InAppManager_CS.Instance.BuyProductID(id);
  }

  public void spawnCoin(){
  }

  public void spawnCoinTastino(){
  }

  /// <summary>
  /// Callback function that is called when a purchase is completed
  /// </summary>
  /// <param name="result">If set to <c>true</c> result.</param>
	public void PurchaseEnd(bool result)
	{
		// Only the visual effect spawns here; the sblingPrefab entries used must exist.
		if (result)
		{
			switch (buyType)
			{
				case 0:
				GameObject first = null;
				// Only these three pack sizes spawn the coin effect; any other amount shows
				// nothing.
				if(amount == 100000){
					first = Instantiate(sblingPrefab[0],sblingSpawnPoints[0]);
					first.transform.localPosition = Vector3.zero;
				}

				if(amount == 1000000){
					first = Instantiate(sblingPrefab[0],sblingSpawnPoints[0]);
					first.transform.localPosition = Vector3.zero;
				}

				if(amount == 10000000){
					first = Instantiate(sblingPrefab[0],sblingSpawnPoints[0]);
					first.transform.localPosition = Vector3.zero;
				}
				break;

				case 1:
				var magnet = Instantiate(sblingPrefab[1],sblingSpawnPoints[0]);
				magnet.transform.localPosition = Vector3.zero;
				break;

				case 2:
				var doubleCoins = Instantiate(sblingPrefab[0],sblingSpawnPoints[0]);
				doubleCoins.transform.localPosition = Vector3.zero;
				break;

				case 3:
				var griffin = Instantiate(sblingPrefab[2],sblingSpawnPoints[0]);
				griffin.transform.localPosition = Vector3.zero;
				break;

				case 4:
				var shield = Instantiate(sblingPrefab[3],sblingSpawnPoints[0]);
				shield.transform.localPosition = Vector3.zero;
				break;

				case 5:
				var mana = Instantiate(sblingPrefab[4],sblingSpawnPoints[0]);
				mana.transform.localPosition = Vector3.zero;
				break;

				default:

				break;
			}

			// Refresh so the bought item switches to BOUGHT or FULL.
			storeUpdate();

      SFXManagerFatine_CS.Instance.PurchaseSound();
		}
	}

	public void ProfitEnd(bool result)
	{
		if (result)
		{
		}
	}

  public void videoClicked(){
    // Blocks double taps until videoCallBack clears the flag.
    if(!videoPlaying){
      videoPlaying = true;
      // The screen is blocked only if playback started; if it did not, no callback comes, so the
      // flag is cleared for another try.
      if(UnityAds_CS.Instance.PlayVideoCoinsShop(this)){
        GUI_Manager_CS.Instance.BlockScreen();
      }else{
        videoPlaying = false;
      }
    }
  }

  public void videoCallBack(bool result){
    if(result){
      GameController_CS.Instance.SetCoins(videoReward);

      var first = Instantiate(sblingPrefab[0],sblingSpawnPoints[0]);
      first.transform.localPosition = Vector3.zero;

      SFXManagerFatine_CS.Instance.PurchaseSound();
    }

    // Reset whatever the result, so a failed or skipped ad allows another try.
    videoPlaying = false;
    GUI_Manager_CS.Instance.UnblockScreen();
  }

  public void resetAnimationCoins(){

  }


  /// <summary>
  /// Function called when the purchase is cancelled.
  /// </summary>
  public void CancelClicked(){
  }

  /// <summary>
  /// Function called to restore the previous transaction.
  /// </summary>
  public void restoreClicked(){
  }
}
