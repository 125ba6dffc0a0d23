/*
 * Tracks which companions are unlocked, their upgrade levels and which one sits in the left or
 * right slot, and saves this as a base64-encoded FlatBuffers blob under one PlayerPrefs key.
 * Initialize must run first. It loads the blob, or, when no blob exists, seeds companions 0 and 1
 * from two per-companion level keys, and then saves and computes MaxPower. Selecting, unlocking
 * and upgrading change the Companion_CS instances held by the serialized asset, write the blob
 * again and raise the matching action. Each slot ID is an index into Companions, with -1 meaning
 * empty, and each companion's inPosition mirrors the slot that holds it.
 */
using System;
using System.IO;
using FlatBuffers;
using UnityEngine;

public class CompanionsManager_CS : MonoBehaviour
{
    /// <summary>
    /// Raised after a slot assignment succeeds and before the new state is saved.
    /// </summary>
    public Action OnSetCompanion;
    /// <summary>
    /// Receives the index of the companion that was just unlocked.
    /// </summary>
    public Action<int> OnCompanionUnlock;
    public Action OnCompanionUpgrade;

    /// <summary>
    /// This is a PlayerPrefs key holding a base64 string, not a path on disk.
    /// </summary>
    const string FILE_NAME = "Companions.dat";

    [SerializeField] Companions_ScriptableObject_CS _companionsAsset;

    /// <summary>
    /// -1 marks an empty slot, and LeftCompanion and RightCompanion then return null instead of
    /// indexing Companions.
    /// </summary>
    int _leftCompanionID        = -1;
    int _rightCompanionID       = -1;

    float _maxPower = 0f;

    public Companion_CS LeftCompanion                   { get { return _leftCompanionID != -1 ? Companions[_leftCompanionID] : null; } }
    public Companion_CS RightCompanion                  { get { return _rightCompanionID != -1  ? Companions[_rightCompanionID] : null; } }
    public int          LeftCompanionID                 { get { return _leftCompanionID; } }
    public int          RightCompanionID                { get { return _rightCompanionID; } }
    /// <summary>
    /// UpgradeCompanion refuses when level + 1 would reach this value, so the highest reachable
    /// level is MaxUpgrades - 1. For example, 5 bullets give 10, which caps the level at 9.
    /// </summary>
    public int          MaxUpgrades                     { get { return G_CS.ResoucesData.bullets.Length * 2; } }
    public Companion_CS[] Companions                    { get { return _companionsAsset.companions; } }
    public float        MaxPower                        { get { return _maxPower; } }

    public void Initialize()
    {
        if(PlayerPrefs.HasKey(FILE_NAME))
            LoadData();
        else
        {
            // A missing key or a stored value of 0 leaves companion 0 locked and the left slot
            // empty.
            if (PlayerPrefs.HasKey("dragon_1_level") && PlayerPrefs.GetInt("dragon_1_level") > 0)
            {
                Companions[0].unlocked = true;
                Companions[0].upgradeLevel = PlayerPrefs.GetInt("dragon_1_level");
                Companions[0].inPosition = CompanionPosition.Left;
                _leftCompanionID = 0;
                Social_CS.Instance.CompanionUnlocked(0);
            }

            if (PlayerPrefs.HasKey("dragon_2_level") && PlayerPrefs.GetInt("dragon_2_level") > 0)
            {
                Companions[1].unlocked = true;
                Companions[1].upgradeLevel = PlayerPrefs.GetInt("dragon_2_level");
                Companions[1].inPosition = CompanionPosition.Right;
                _rightCompanionID = 1;
                Social_CS.Instance.CompanionUnlocked(1);
            }            
        }

        // Saving runs on both branches, so the blob exists after the first run and later calls
        // take the LoadData branch.
        SaveData();
        SetMaxPower();
    }

    void LoadData()
    {
        // Reverses SaveData: the base64 string is decoded to bytes and read as a FlatBuffers root.
        ByteBuffer save = new ByteBuffer(Convert.FromBase64String(PlayerPrefs.GetString(FILE_NAME)));

        CompanionsData_FB data = CompanionsData_FB.GetRootAsCompanionsData_FB(save);

        // Stored entries are matched to companions by array position, not by their stored Id, and
        // companions beyond the stored count keep their current values.
        for (int i = 0; i < data.CompanionsLength; i++)
        {
            Companions[i].unlocked      = data.GetCompanions(i).Unlocked;
            Companions[i].upgradeLevel  = data.GetCompanions(i).UpgradeLevel;
        }

        // Stored slot values are used directly as indices into Companions, and inPosition is
        // restored from them because it is not part of the blob.
        _leftCompanionID     = data.LeftCompanion;
        if(_leftCompanionID != -1)
            LeftCompanion.inPosition      = CompanionPosition.Left;

        _rightCompanionID    = data.RightCompanion;
        if (_rightCompanionID != -1)
            RightCompanion.inPosition     = CompanionPosition.Right;
    }

    void SaveData()
    {
        // FlatBuffers builds back to front, so every Companion_FB table and the vector holding
        // them must be finished before the root table is started at the next steps.
        var builder = new FlatBufferBuilder(1);
        var companions = new Offset<Companion_FB>[Companions.Length];

        for (int i = 0; i < Companions.Length; i++)
        {
            Companion_FB.StartCompanion_FB(builder);

            Companion_FB.AddId(builder, Companions[i].Id);
            Companion_FB.AddUpgradeLevel(builder, Companions[i].upgradeLevel);
            Companion_FB.AddUnlocked(builder, Companions[i].unlocked);

            companions[i] = Companion_FB.EndCompanion_FB(builder);
        }

        var companionsOffset = CompanionsData_FB.CreateCompanionsVector(builder, companions);
        CompanionsData_FB.StartCompanionsData_FB(builder);

        CompanionsData_FB.AddCompanions(builder, companionsOffset);
        CompanionsData_FB.AddLeftCompanion(builder, _leftCompanionID);
        CompanionsData_FB.AddRightCompanion(builder, _rightCompanionID);
        var end = CompanionsData_FB.EndCompanionsData_FB(builder);

        CompanionsData_FB.FinishCompanionsData_FBBuffer(builder, end);

        // The finished bytes start at DataBuffer.Position and run for builder.Offset bytes, so
        // only that slice is encoded and the unused space at the front of the buffer is left out.
        using (var ms = new MemoryStream(builder.DataBuffer.Data, builder.DataBuffer.Position, builder.Offset))
        {
            PlayerPrefs.SetString(FILE_NAME, Convert.ToBase64String(ms.ToArray()));
        }
    }

    /// <summary>
    /// Keeps the highest Power found across all companions, compared against the value already in
    /// _maxPower.
    /// </summary>
    void SetMaxPower()
    {
        for (int i = 0; i < Companions.Length; i++)
        {
            if (Companions[i].Power > _maxPower)
            {
                _maxPower = Companions[i].Power;
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the companion is locked. If the companion already
    /// sits in the other slot, the two slots swap. Example: left = 2 and right = 3, then
    /// SetCurrentCompanion(Left, 3) gives right = 2 and left = 3. Otherwise the companion that held
    /// the target slot is marked None.
    /// </summary>
    public bool SetCurrentCompanion(CompanionPosition position, int id)
    {
        if (Companions[id].unlocked)
        {
            if (position == CompanionPosition.Left)
            {
                if(Companions[id].inPosition == CompanionPosition.Right)
                {
                    if(LeftCompanion != null)
                    {
                        _rightCompanionID = _leftCompanionID;
                        RightCompanion.inPosition = CompanionPosition.Right;
                    }
                    else
                    {
                        // The target slot was empty, so moving the companion out of the other slot
                        // leaves that slot empty.
                        _rightCompanionID = -1;
                    }
                }
                else if(LeftCompanion != null)
                {
                    LeftCompanion.inPosition = CompanionPosition.None;
                }

                // If id already holds this slot, the step above sets it to None and the next line
                // sets it back to Left, so nothing changes in effect.
                _leftCompanionID = id;
                LeftCompanion.inPosition = CompanionPosition.Left;
            }
            else
            {
                if (Companions[id].inPosition == CompanionPosition.Left)
                {
                    if (RightCompanion != null)
                    {
                        _leftCompanionID = _rightCompanionID;
                        LeftCompanion.inPosition = CompanionPosition.Left;
                    }
                    else
                    {
                        _leftCompanionID = -1;
                    }
                }
                else if (RightCompanion != null)
                {
                    RightCompanion.inPosition = CompanionPosition.None;
                }

                _rightCompanionID = id;
                RightCompanion.inPosition = CompanionPosition.Right;
            }

            if(OnSetCompanion != null)
                OnSetCompanion();

            SaveData();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Deducts UnlockPrice by passing its negation to SetCoins. The companion is not put in a slot
    /// here; SetCurrentCompanion does that.
    /// </summary>
    public bool UnlockCompanion(CompanionPosition position, int id)
    {
        Companions[id].unlocked = true;        

        GameController_CS.Instance.SetCoins(-Companions[id].UnlockPrice);

        SFXManagerFatine_CS.Instance.PowerUp();

        GoogleAnalytics.Instance.LogScreen("Companion_Unlocked_" + Companions[id].Name);

        Social_CS.Instance.CompanionUnlocked(id);

        SaveData();

        if(OnCompanionUnlock != null)
            OnCompanionUnlock.Invoke(id);

        return true;
    }

    public int GetUpgradePrice(int id)
    {
        // The price grows linearly with the next level, and the per-level base rises by 150 every
        // 5 levels through integer division. Example: PricePerLV 100 at level 7 gives (7 + 1) *
        // (100 + 150 * 1) = 2000, while level 0 gives 100.
        return (Companions[id].upgradeLevel + 1) * (Companions[id].PricePerLV + (150 * (Companions[id].upgradeLevel / 5)));
    }

    public bool UpgradeCompanion(CompanionPosition position, int id)
    {
        if (Companions[id].upgradeLevel + 1 >= MaxUpgrades)
            return false;

        // The price is taken before the increment, so it is the cost of moving from the current
        // level to the next one.
        GameController_CS.Instance.SetCoins(-GetUpgradePrice(id));
        Companions[id].upgradeLevel++;

        SFXManagerFatine_CS.Instance.PowerUp();

        SaveData();

        if (OnCompanionUpgrade != null)
            OnCompanionUpgrade();

        return true;
    }
}

/// <summary>
/// Fixed data for one companion, set in the inspector, plus three runtime fields that
/// CompanionsManager_CS fills in and saves.
/// </summary>
[System.Serializable]
public class Companion_CS
{
    [SerializeField] int            _id;
    [SerializeField] string         _name;
    [SerializeField] int            _pricePerLV;
    [SerializeField] int            _unlockPrice;
    [SerializeField] float          _power;
    [SerializeField] Sprite         _previewImage;
    [SerializeField] Sprite         _lockedImage;
    [SerializeField] Sprite         _inGameImage;
    [SerializeField] GameObject     _prefab;
    [SerializeField] GameObject     _previewPrefab;
    /// <summary>
    /// Unity does not serialize these three fields, so their values come from Initialize, LoadData
    /// and the manager's methods rather than from the asset.
    /// </summary>
    [NonSerialized]  public int     upgradeLevel;
    [NonSerialized]  public bool    unlocked;
    [NonSerialized]  public CompanionPosition inPosition;

    public int          Id { get { return _id; } }
    public string       Name { get { return _name; } }
    public int          PricePerLV { get { return _pricePerLV; } }
    public int          UnlockPrice { get { return _unlockPrice; } }
    public float        Power { get { return _power; } }
    public Sprite       PreviewImage { get { return _previewImage; } }
    public Sprite       LockedImage { get { return _lockedImage; } }
    public Sprite       InGameImage { get { return _inGameImage; } }
    public GameObject   Prefab { get { return _prefab; } }
}
