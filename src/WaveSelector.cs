using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug tool: the A and S keys change the bullet index, and it also adds coins and sets a test
/// level; it hides itself when play starts.
/// </summary>
public class WaveSelector : MonoBehaviour {

  InputField levelField;

	// Use this for initialization
	void Start () {
    GameController_CS.Instance.OnPlay += Disable;
    levelField = GetComponentInChildren<InputField>();
	}

	// Update is called once per frame
	void Update () {

    if(Input.GetKeyDown(KeyCode.A))
    {
      PrevWave();
    }

    if(Input.GetKeyDown(KeyCode.S))
    {
      NextWave();
    }
	}

  public void NextWave(){
    // No bounds check here; range handling rests with SetBulletIndex.
    Player_CS.Instance.SetBulletIndex(Player_CS.Instance.GetBulletType() + 1);
	}

	public void PrevWave(){
    Player_CS.Instance.SetBulletIndex(Player_CS.Instance.GetBulletType() -1);
	}

  public void Coins(){
    GameController_CS.Instance.SetCoins(10000000);
  }

  void Disable(){
    gameObject.SetActive(false);
  }

  void OnDestroy()
  {
    GameController_CS.Instance.OnPlay -= Disable;
  }

  public void SetLevel()
  {
      // Empty or non-numeric input leaves the test level as it was.
      int level;
      if (int.TryParse(levelField.text, out level))
          GameController_CS.Instance.testLevel = level;
  }
}
