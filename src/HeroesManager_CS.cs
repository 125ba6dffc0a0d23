/*
 * Loads the hero roster from a JSON asset, attaches sprites and prefabs from a scriptable object,
 * and restores each hero's upgrade level and unlock flag, plus the selected hero, from a base64
 * FlatBuffers string in PlayerPrefs. Initialize must run first, because it builds the id
 * dictionary and the id-sorted array that saving, upgrades and price lookups read. Selecting,
 * unlocking or upgrading a hero changes that shared state, charges coins through the game
 * controller where needed, and rewrites the save. Setting a hero recomputes the four skill
 * multipliers from its upgrade level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FlatBuffers;

public class HeroesManager_CS : MonoBehaviour
{
    /// <summary>
    /// Raised by SetCurrentHero after the multipliers are updated and before the save is written.
    /// </summary>
    public Action<Hero_CS> OnSetHero;
    /// <summary>
    /// Raised by UnlockHero with the hero's id, after the save is written.
    /// </summary>
    public Action<int> OnUnlockHero;

    /// <summary>
    /// PlayerPrefs key that holds the saved hero states.
    /// </summary>
    const string FILE_NAME = "Heros.data";

    [SerializeField]
    TextAsset _herosJson;
    [SerializeField]
    Heroes_ScriptableObject _heroResourcesAsset;

    [NonSerialized]
    public Hero_CS[] heroesSortByID;
    [NonSerialized]
    public int selectedHeroID;
    /// <summary>
    /// Holds the highest maximum of each skill across the roster, computed once in Initialize.
    /// </summary>
    public HeroesMaxSkills heroesMaxSkills;
    public Dictionary<int, Hero_CS> heroesDictionary = new Dictionary<int, Hero_CS>();

    private float _powerMultiplier;
    private float _coinMultiplier;
    private float _dragonsMultiplier;
    private float _griffinMultiplier;

    /// <summary>
    /// Eroe correntemente scelto
    /// </summary>
    public Hero_CS CurrentHero
    {
        get
        {
            // The dictionary indexer throws KeyNotFoundException when selectedHeroID is not a
            // loaded id.
            return heroesDictionary[selectedHeroID];
        }
    }

    public float PowerMultiplier
    {
        get { return _powerMultiplier; }
    }

    public float CoinsMultiplier
    {
        get { return _coinMultiplier; }
    }
    public float DragonsMultiplier
    {
        get { return _dragonsMultiplier; }
    }
    public float GriffinMultiplier
    {
        get { return _griffinMultiplier; }
    }
    public int UpgradeLevels
    {
        get
        {
            // Maximum upgrade level, read from the game controller's data. It is the divisor for
            // the multipliers and the level cap in UpgradeHero.
            return GameController_CS.Instance.Data.upgradeLevels;
        }
    }

    public void Initialize()
    {
        HerosData herosJsonData = JsonUtility.FromJson<HerosData>(_herosJson.text);

        heroesMaxSkills = new HeroesMaxSkills();
        // When two heroes share an id, the first is kept and the later one only logs a warning, so
        // its stats do not count toward the maxima.
        foreach (Hero_CS hero in herosJsonData.heroes)
        {
            if (!heroesDictionary.ContainsKey(hero.id))
            {
                heroesDictionary.Add(hero.id, hero);
                if (hero.maxPower > heroesMaxSkills.maxPower)
                    heroesMaxSkills.maxPower = hero.maxPower;
                if (hero.maxCoins > heroesMaxSkills.maxCoin)
                    heroesMaxSkills.maxCoin = hero.maxCoins;
                if (hero.maxDragons > heroesMaxSkills.maxDragons)
                    heroesMaxSkills.maxDragons = hero.maxDragons;
                if (hero.maxGriffin > heroesMaxSkills.maxGriffin)
                    heroesMaxSkills.maxGriffin = hero.maxGriffin;
            }
            else
                Debug.LogWarning("L'eroe con id " + hero.id + " e nome " + hero.name + " già aggiunto al dictionary");
        }
        // Runs after the dictionary is built, because resources are matched to heroes by id.
        LoadResources();

        // With no save yet, hero 0 starts unlocked and its level may come from older keys. With
        // only fairy_level set to 3, the level becomes 3*10+1 = 31; if NewFairyLevel exists, its
        // value is used as is.
        if (!PlayerPrefs.HasKey(FILE_NAME))
        {
            heroesDictionary[0].unlocked = true;

            if (PlayerPrefs.HasKey("fairy_level") && !PlayerPrefs.HasKey("NewFairyLevel"))
                heroesDictionary[0].upgradeLevel = PlayerPrefs.GetInt("fairy_level")*10 + 1;
            else if (PlayerPrefs.HasKey("NewFairyLevel"))
                heroesDictionary[0].upgradeLevel = PlayerPrefs.GetInt("NewFairyLevel");
        }
        else
        {
            LoadHeroesStates();
        }
        // The array must be sorted before SaveHeroes runs, since that method iterates it.
        heroesSortByID = heroesDictionary.Values.ToArray();
        Array.Sort(heroesSortByID, SortHandler);

        // selectedHeroID is 0 unless a save restored it, so that id must be present in the
        // dictionary.
        SetSkillsMultipliers();

        // Saving immediately creates the key, so later starts take the LoadHeroesStates branch.
        SaveHeroes();
    }

    private int SortHandler(Hero_CS a, Hero_CS b)
    {
        if (a.id < b.id)
            return -1;
        else if (a.id > b.id)
            return 1;
        return 0;
    }

    void LoadResources()
    {
        // Resource entries whose id is not in the roster are skipped.
        HeroResources[] heroesResources = _heroResourcesAsset.heroesResources;
        for (int i = 0; i < heroesResources.Length; i++)
        {
            if (heroesDictionary.ContainsKey(heroesResources[i].id))
            {
                heroesDictionary[heroesResources[i].id].previewImage = heroesResources[i].prewieImage;
                heroesDictionary[heroesResources[i].id].lockedImage = heroesResources[i].lockedImage;
                heroesDictionary[heroesResources[i].id].playerPrefab = heroesResources[i].playerPrefab;
                heroesDictionary[heroesResources[i].id].female = heroesResources[i].female;
            }
        }
    }

    void LoadHeroesStates()
    {
        // Decodes the base64 PlayerPrefs string back into the FlatBuffers bytes that SaveHeroes
        // wrote.
        ByteBuffer data = new ByteBuffer(System.Convert.FromBase64String(PlayerPrefs.GetString(FILE_NAME)));
        HeroesData_FB heroesData = HeroesData_FB.GetRootAsHeroesData_FB(data);
        
        selectedHeroID = heroesData.SelectedHero;

        // Only the upgrade level and unlock flag come from the save. Saved ids that are not in the
        // roster are ignored, and roster heroes absent from the save keep their defaults.
        for (int i = 0; i < heroesData.HeroesLength; i++)
        {
            if (heroesDictionary.ContainsKey(heroesData.GetHeroes(i).Id))
            {
                Hero_CS hero = heroesDictionary[heroesData.GetHeroes(i).Id];
                hero.upgradeLevel = heroesData.GetHeroes(i).UpgradeLevel;
                hero.unlocked = heroesData.GetHeroes(i).Unlocked;
            }    
        }
     }

    public void SaveHeroes()
    {
        // FlatBuffers builds back to front: each hero table is finished first, then the vector of
        // their offsets, then the root table that points to it.
        FlatBufferBuilder builder = new FlatBufferBuilder(1);

        Offset<Hero_FB>[] herosFB = new Offset<Hero_FB>[heroesSortByID.Length];
        for (int i = 0; i < heroesSortByID.Length; i++)
        {
            Hero_FB.StartHero_FB(builder);

            Hero_FB.AddId(builder, heroesSortByID[i].id);
            Hero_FB.AddUpgradeLevel(builder, heroesSortByID[i].upgradeLevel);
            Hero_FB.AddUnlocked(builder, heroesSortByID[i].unlocked);

            herosFB[i] = Hero_FB.EndHero_FB(builder);
        }

        var heroes = HeroesData_FB.CreateHeroesVector(builder, herosFB);

        HeroesData_FB.StartHeroesData_FB(builder);

        HeroesData_FB.AddSelectedHero(builder, selectedHeroID);
        HeroesData_FB.AddHeroes(builder, heroes);

        var herosData = HeroesData_FB.EndHeroesData_FB(builder);

        HeroesData_FB.FinishHeroesData_FBBuffer(builder, herosData);

        // The finished bytes start at DataBuffer.Position and run for builder.Offset bytes. Only
        // that slice is copied and base64-encoded.
        using (var ms = new MemoryStream(builder.DataBuffer.Data, builder.DataBuffer.Position, builder.Offset))
        {
            PlayerPrefs.SetString(FILE_NAME, System.Convert.ToBase64String(ms.ToArray()));
        }
    }

    public bool SetCurrentHero(int id)
    {
        // An unknown id returns false and leaves the selection unchanged.
        if (heroesDictionary.ContainsKey(id))
        {
            selectedHeroID = id;
            SetSkillsMultipliers();

            if (OnSetHero != null)
                OnSetHero(heroesDictionary[id]);

            SaveHeroes();
            return true;
        }
        return false;
    }

    void SetSkillsMultipliers()
    {
        // Each multiplier interpolates linearly from min to max by upgradeLevel / UpgradeLevels.
        // For example, with minPower 1, maxPower 3 and level 5 of 10, power is 1 + 5*2/10 = 2. The
        // float difference makes the division floating point.
        _powerMultiplier = CurrentHero.minPower + ((CurrentHero.upgradeLevel * (CurrentHero.maxPower - CurrentHero.minPower))/UpgradeLevels);
        _coinMultiplier = CurrentHero.minCoins + ((CurrentHero.upgradeLevel * (CurrentHero.maxCoins - CurrentHero.minCoins))/UpgradeLevels);
        _dragonsMultiplier = CurrentHero.minDragons + ((CurrentHero.upgradeLevel * (CurrentHero.maxDragons - CurrentHero.minDragons))/UpgradeLevels);
        _griffinMultiplier = CurrentHero.minGriffin + ((CurrentHero.upgradeLevel * (CurrentHero.maxGriffin - CurrentHero.minGriffin))/UpgradeLevels);
    }

    public bool UnlockHero(int id)
    {
        // The id must exist and the coin balance must cover unlockPrice.
        if (heroesDictionary.ContainsKey(id) && GameController_CS.Instance.GetCoins() >= heroesDictionary[id].unlockPrice)
        {
            heroesDictionary[id].unlocked = true;
            GameController_CS.Instance.SetCoins(-heroesDictionary[id].unlockPrice);
            SFXManagerFatine_CS.Instance.PowerUp();

            GoogleAnalytics.Instance.LogScreen("Hero_Unlocked_" + heroesDictionary[id].name);
            Social_CS.Instance.HeroUnlocked(id);

            SaveHeroes();

            if (OnUnlockHero != null)
                OnUnlockHero(id);

            return true;
        }
        return false;
    }

    public int GetHeroUpgradePrice(int id)
    {
        // The price scales with the next level: pricePerLv 50 at level 2 costs 50*3 = 150. The id
        // is used as an index into the id-sorted array.
        return heroesSortByID[id].pricePerLv * (heroesSortByID[id].upgradeLevel + 1);
    }

    public bool UpgradeHero(int id)
    {
        // Requires enough coins and a current level below UpgradeLevels, so the level stops at
        // UpgradeLevels.
        if (GameController_CS.Instance.GetCoins() >= GetHeroUpgradePrice(id) && heroesSortByID[id].upgradeLevel < UpgradeLevels)
        {
            GameController_CS.Instance.SetCoins(-GetHeroUpgradePrice(id));
            heroesSortByID[id].upgradeLevel++;
            SFXManagerFatine_CS.Instance.PowerUp();

            Social_CS.Instance.HeroUpgrade(id, heroesSortByID[id].upgradeLevel);

            SaveHeroes();
            
            return true;
        }
        return false;
    }
}

[Serializable]
public class HerosData
{
    /// <summary>
    /// Wraps the heroes array to match the JSON root, since JsonUtility cannot deserialize a bare
    /// array.
    /// </summary>
    public Hero_CS[] heroes;
}

[Serializable]
public class Hero_CS
{
    public int id;
    public string name;

    public float minPower;
    public float maxPower;

    public float minCoins;
    public float maxCoins;

    public float minDragons;
    public float maxDragons;

    public float minGriffin;
    public float maxGriffin;

    public int pricePerLv;
    public int unlockPrice;

    /// <summary>
    /// JsonUtility skips the fields below. Sprites, prefab and gender come from LoadResources, and
    /// level and unlock state come from the save.
    /// </summary>
    [NonSerialized]
    public   bool female;
    [NonSerialized]
    public Sprite previewImage;
    [NonSerialized]
    public Sprite lockedImage;
    [NonSerialized]
    public GameObject playerPrefab;
    [NonSerialized]
    public int upgradeLevel;
    [NonSerialized]
    public bool unlocked;
}
