/*
 * Runs the bullet upgrade panel. Opening it fills in the description, price and button state and
 * enables the ShootBullets_CS preview, and closing it disables the preview again. A purchase
 * spends coins through GameController_CS, raises the shared Bullet level and redraws the same
 * view. Coin changes raise OnSetCoins, which refreshes the button only while the panel is open.
 * Start must run before Open or Close, because it fetches the UpgradesPanel_CS component they use.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletsUpgrades_CS : MonoBehaviour {

    private const float ANIMATION_DURATION = 0.2f;

    [SerializeField] private BulletsDescription_CS _bulletsDescription;
    [SerializeField] private VerticalLayoutGroup _verticalLayout;
    [SerializeField] private Text _price;
    [SerializeField] private Button _upgradeButton;
    [SerializeField] private ShootBullets_CS _shootBullets;

    UpgradesPanel_CS _upgradePanel;

    public bool IsOpen
    {
        get
        {
            return this._upgradePanel.IsOpen;
        }
    }
    int Coins
    {
        get
        {
            return GameController_CS.Instance.GetCoins();
        }
    }
    int Bullet
    {
        get
        {
            return GameController_CS.Instance.Bullet;
        }
        set
        {
            GameController_CS.Instance.Bullet = value;
        }
    }

    // Use this for initialization
    void Start() {
        _upgradePanel = GetComponent<UpgradesPanel_CS>();

        GameController_CS.Instance.OnSetCoins += OnSetCoins;

        _bulletsDescription.InitDescription();
    }

    public void Open() {
        _upgradePanel.Open();

        // Clamps the next level to the last wave index, so at max level the current and next power
        // come from the same wave: with 10 waves and Bullet 9, nextLevel is 9.
        int nextLevel = (Bullet + 1) < (G_CS.ResoucesData.bulletWaves.Length - 1) ? (Bullet + 1) : (G_CS.ResoucesData.bulletWaves.Length - 1);
        _bulletsDescription.SetDescription(G_CS.ResoucesData.bulletWaves[Bullet].GetPower(), G_CS.ResoucesData.bulletWaves[nextLevel].GetPower());
        SetPriceAndButtons();

        _shootBullets.Enable();
    }

    public void Close()
    {
        _upgradePanel.Close();
        _shootBullets.Disable();
    }

    public void CloseFast()
    {
        _upgradePanel.CloseFast();
        _shootBullets.Disable();
    }

    void SetPriceAndButtons() {
        _price.text = GetUpgradePrice().ToString();
        // The button is enabled only if the player can afford the upgrade and a higher wave still
        // exists.
        if (Coins >= GetUpgradePrice() && Bullet < G_CS.ResoucesData.bulletWaves.Length - 1)
        {
            _upgradeButton.interactable = true;
        }
        else
        {
            _upgradeButton.interactable = false;
        }
    }

    int GetUpgradePrice() {
        // The price grows with the level being bought, plus a step every 5 levels from integer
        // division: Bullet 0 costs 1*150 = 150, Bullet 3 costs 4*150 = 600, and Bullet 4 costs
        // 5*(150+50) = 1000.
        return (Bullet + 1) * (150 + 50 * ((Bullet+1) / 5));
    }
    public void OnUpgradeButtonClick() {

        // The purchase rechecks coins and max level itself and does not rely on the button's
        // interactable state.
        if (Coins >= GetUpgradePrice() && Bullet < G_CS.ResoucesData.bulletWaves.Length-1)
        {
            // The price is read before Bullet++, so the player pays for the level being bought;
            // the negative amount deducts coins.
            GameController_CS.Instance.SetCoins(-GetUpgradePrice());
            Bullet++;
            
            int nextLevel = (Bullet + 1) < (G_CS.ResoucesData.bulletWaves.Length - 1) ? (Bullet + 1) : (G_CS.ResoucesData.bulletWaves.Length - 1);
            _bulletsDescription.SetDescription(G_CS.ResoucesData.bulletWaves[Bullet].GetPower(), G_CS.ResoucesData.bulletWaves[nextLevel].GetPower());
            SetPriceAndButtons();

            SFXManagerFatine_CS.Instance.PowerUp();
        }
    }
    void OnSetCoins()
    {
        if (_upgradePanel.IsOpen)
        {
            SetPriceAndButtons();
        }
    }
    /// <summary>
    /// Unsubscribes from the controller's event so it no longer calls into this destroyed
    /// component.
    /// </summary>
    void OnDestroy() {
        GameController_CS.Instance.OnSetCoins -= OnSetCoins;
    }
}
