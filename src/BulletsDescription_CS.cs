/*
 * Shows the bullet upgrade level and power in two skill bars and two text fields. It reads the
 * wave prefab list from G_CS.ResoucesData and the current level from GameController_CS.
 * InitDescription sets the bar ranges once, and SetDescription redraws them from the current and
 * next power that the caller passes in. The GetPower extension at the end reads a wave's power
 * from its PlayerBullets_CS component.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletsDescription_CS : MonoBehaviour {

    [SerializeField] private Text _level;
    [SerializeField] private SkillBar_CS _powerBar;
    [SerializeField] private SkillBar_CS _levelBar;
    [SerializeField] private Text _powerValue;

    GameObject[] BulletWaves
    {
        get
        {
            return G_CS.ResoucesData.bulletWaves;
        }
    }
    int UpgradeLevels
    {
        get
        {
            return BulletWaves.Length;
        }
    }
    int BulletLevel
    {
        get
        {
            return GameController_CS.Instance.Bullet;
        }
    }

    // Use this for initialization
    public void InitDescription() {
        _levelBar.Init(UpgradeLevels + 1, UpgradeLevels, UpgradeLevels, false);
        // The power bar's range comes from the last wave, the strongest upgrade available.
        _powerBar.Init(BulletWaves[UpgradeLevels - 1].GetPower(), BulletWaves[UpgradeLevels - 1].GetPower(), UpgradeLevels - 1, true);
    }

    public void SetDescription(int power, int nextPower) {

        // The stored level is zero-based, so Bullet 0 with 5 waves reads "LV 1/5".
        _level.text = "LV " + (GameController_CS.Instance.Bullet + 1) + "/" + UpgradeLevels;
        float maxPower = BulletWaves[BulletWaves.Length - 1].GetPower();

        _levelBar.Set(BulletLevel + 1, 0, UpgradeLevels, BulletLevel < UpgradeLevels - 1);
        _powerBar.Set(BulletLevel, BulletWaves[0].GetPower(), maxPower, BulletLevel < UpgradeLevels - 1);

        // At the last wave (BulletLevel == UpgradeLevels - 1) no next power exists, so only the
        // current value is shown.
        if (BulletLevel < UpgradeLevels - 1)
        {
            _powerValue.text = "POWER " + power + " -> " + nextPower;
        }
        else {
            _powerValue.text = "POWER " + power;
        }
    }
}

static class BulletsExtensionMethods
{
    public static int GetPower(this GameObject wave)
    {
        return wave.GetComponent<PlayerBullets_CS>().GetBulletPower();
    }
}
