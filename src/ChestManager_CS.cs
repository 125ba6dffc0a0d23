/*
 * Keeps one chest record per level: type, amount, collected parts and restarts. The records are
 * stored in PlayerPrefs as a Base64 FlatBuffer. Initialize builds the array and loads it. On a
 * first run, defaults are filled in, values from an older per-level PlayerPrefs layout are
 * migrated, and the result is saved at once. TakeChest adds parts to a level's chest.
 * AssignLevelChest, once four parts are in, moves the level to the next chest type with a new
 * amount. Saving also happens on pause, quit and when the Loading scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChestManager_CS : MonoBehaviour
{
    private const string FILE_NAME = "TakenChest.data";

    /// <summary>
    /// Indexed by level number; entry 0 exists, but migration starts at 1 and GetAmount yields 0
    /// for it because the amount is multiplied by the level.
    /// </summary>
    private Level[] _levels;

    public Level[] Levels
    {
        get
        {
            return _levels;
        }
    }

    /// <summary>
    /// Must run before any other member is used, since _levels is null until here.
    /// </summary>
    public void Initialize()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        // Six levels per world plus entry 0; with 5 worlds that is 31 entries.
        _levels = new Level[GameController_CS.Instance.Data.worlds.Length * 6 + 1];

        for (int i = 0; i < _levels.Length; i++)
        {
            _levels[i] = new Level();
            _levels[i].level = i;
            _levels[i].openTimeOldSystem = DateTime.MinValue;
            // Amount 0 and the enum's default type until loading overwrites them.
            _levels[i].chest = new Chest { };
        }

        LoadData();
    }

    /// <summary>
    /// Migrates each level that has any of the three old treasure keys. The first tier with fewer
    /// than 5 parts becomes the current chest, with amount 750, 1125 or 1500 times the level times
    /// (1 + restarts).
    /// </summary>
    private void ReadOldData()
    {
        for (int i = 1; i <= GameController_CS.Instance.Data.worlds.Length * 6; i++)
        {
            if (PlayerPrefs.HasKey("TreasureBronzeLevel" + i)
                || PlayerPrefs.HasKey("TreasureSilverLevel" + i)
                || PlayerPrefs.HasKey("TreasureGoldLevel" + i))
            {
                int bronze = PlayerPrefs.GetInt("TreasureBronzeLevel" + i);
                int silver = PlayerPrefs.GetInt("TreasureSilverLevel" + i);
                int gold = PlayerPrefs.GetInt("TreasureGoldLevel" + i);
                int restarts = PlayerPrefs.GetInt("chestRestart" + i);

                _levels[i].level = i;
                _levels[i].oldSystem = true;
                _levels[i].restarts = restarts;

                // Levels with old keys but no bronze parts and no restarts keep the defaults from
                // InitDataFirstTime, apart from oldSystem and restarts set above.
                if (bronze > 0 || restarts >= 1)
                {
                    if (bronze < 5)
                    {
                        _levels[i].chest.type = ChestType.Bronze;
                        // Example: level 2, bronze 3, restarts 1 gives 750 × 2 × 2 = 3000 and
                        // parts 3.
                        _levels[i].chest.amount = 750 * i * (1 + restarts);
                        _levels[i].parts = bronze;

                        // Fewer than 4 parts moves the level to the new system. With 4, the old
                        // flag stays and the old open time is read back from its stored binary
                        // string.
                        if (bronze < 4)
                        {
                            _levels[i].oldSystem = false;
                        }
                        else if (bronze >= 4)
                        {
                            _levels[i].openTimeOldSystem = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("treasureBronzeTimeString" + i)));
                        }
                    }
                    else if (silver < 5)
                    {
                        _levels[i].chest.type = ChestType.Silver;
                        _levels[i].chest.amount = (int)(1125f * i * (1 + restarts));
                        _levels[i].parts = silver;

                        if (silver < 4)
                        {
                            _levels[i].oldSystem = false;
                        }
                        else if (silver >= 4)
                        {
                            _levels[i].openTimeOldSystem = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("treasureSilverTimeString" + i)));
                        }
                    }
                    else
                    {
                        _levels[i].chest.type = ChestType.Gold;
                        _levels[i].chest.amount = 1500 * i * (1 + restarts);
                        _levels[i].parts = gold;

                        if (gold < 4)
                        {
                            _levels[i].oldSystem = false;
                        }
                        else if (gold >= 4)
                        {
                            _levels[i].openTimeOldSystem = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("treasureGoldTimeString" + i)));
                        }
                    }
                }
            }
        }
    }

    public void SaveData()
    {
        // Initial capacity 1; the builder grows as needed.
        FlatBuffers.FlatBufferBuilder builder = new FlatBuffers.FlatBufferBuilder(1);

        var items = new FlatBuffers.Offset<Level_FB>[_levels.Length];
        // create items vector
        for (int i = 0; i < _levels.Length; i++)
        {
            // FlatBuffers needs each chest table finished before its level table starts, so the
            // chest offset is made first.
            Chest_FB.StartChest_FB(builder);
            Chest_FB.AddAmount(builder, _levels[i].chest.amount);
            Chest_FB.AddType(builder, _levels[i].chest.type);
            var offsetChest = Chest_FB.EndChest_FB(builder);

            Level_FB.StartLevel_FB(builder);
            // Writes the index i as the level, not the record's level field.
            Level_FB.AddLevel(builder, i);
            Level_FB.AddRestarts(builder, _levels[i].restarts);
            Level_FB.AddParts(builder, _levels[i].parts);
            Level_FB.AddOldSystem(builder, _levels[i].oldSystem);
            // Stored as ticks and rebuilt with new DateTime(ticks) in LoadData.
            Level_FB.AddOpenTimeOldSystem(builder, _levels[i].openTimeOldSystem.Ticks);
            Level_FB.AddChest(builder, offsetChest);

            items[i] = Level_FB.EndLevel_FB(builder);
        }

        var itemsVectorOffset = TakenChestData_FB.CreateLevelsVector(builder, items);

        TakenChestData_FB.StartTakenChestData_FB(builder);

        TakenChestData_FB.AddLevels(builder, itemsVectorOffset);

        var item = TakenChestData_FB.EndTakenChestData_FB(builder);

        TakenChestData_FB.FinishTakenChestData_FBBuffer(builder, item);

        // FlatBuffers fills its buffer from the end, so the finished bytes start at
        // DataBuffer.Position and are builder.Offset bytes long.
        using (var ms = new System.IO.MemoryStream(builder.DataBuffer.Data, builder.DataBuffer.Position, builder.Offset))
        {
            // FILE_NAME is used as a PlayerPrefs key, not a file path.
            PlayerPrefs.SetString(FILE_NAME, Convert.ToBase64String(ms.ToArray()));
        }
    }

    private void LoadData()
    {
        if (!PlayerPrefs.HasKey(FILE_NAME))
        {
            InitDataFirstTime();
            return;
        }

        var buf = new FlatBuffers.ByteBuffer(Convert.FromBase64String(PlayerPrefs.GetString(FILE_NAME)));
        var item = TakenChestData_FB.GetRootAsTakenChestData_FB(buf);

        // Only as many levels as were saved are read; any further entries keep the values set in
        // Initialize.
        for (int i = 0; i < item.LevelsLength; i++)
        {
            var savedLevel = item.GetLevels(i);
            _levels[i].level = savedLevel.Level;
            _levels[i].restarts = savedLevel.Restarts;
            _levels[i].parts = savedLevel.Parts;
            _levels[i].chest.amount = savedLevel.Chest.Amount;
            _levels[i].chest.type = savedLevel.Chest.Type;
            _levels[i].oldSystem = savedLevel.OldSystem;
            _levels[i].openTimeOldSystem = new DateTime(savedLevel.OpenTimeOldSystem);
        }
    }

    private void InitDataFirstTime()
    {
        for (int i = 0; i < _levels.Length; i++)
        {
            _levels[i].level = i;
            _levels[i].restarts = 0;
            _levels[i].parts = 0;
            _levels[i].oldSystem = false;
            _levels[i].openTimeOldSystem = DateTime.MinValue;
            _levels[i].chest.type = ChestType.Bronze;
            _levels[i].chest.amount = GameController_CS.Instance.Data.baseChest;
        }

        // Defaults come first, so migration overrides only levels with old data; the save lets the
        // next start load this result.
        ReadOldData();
        SaveData();
    }

    void Update()
    {
        // The X key puts level 1 into an old-system Silver chest with four parts, opening two
        // hours from local now.
        if (Input.GetKeyDown(KeyCode.X))
        {
            _levels[1].parts = 4;
            _levels[1].oldSystem = true;
            _levels[1].chest.amount = 700;
            _levels[1].chest.type = ChestType.Silver;
            _levels[1].restarts = 1;
            _levels[1].openTimeOldSystem = DateTime.Now.AddHours(2);
        }
    }

    public void TakeChest(int level)
    {
        // Level is a class, so changes through levelData edit the array entry itself.
        Level levelData = _levels[level];
        if (levelData.parts < 4)
        {
            // This adds 2^(2 - type value): 4 parts for value 0, 2 for 1 and 1 for 2, up to the 4
            // parts of a complete chest, also for a chest migrated with parts in between.
            levelData.parts = Mathf.Min(4, levelData.parts + (int)Mathf.Pow(2, 2 - (int)levelData.chest.type));
            // Recomputed from the current type and restarts.
            levelData.chest.amount = GetAmount(level);
        }
        // Saves even when parts were already 4 and nothing changed.
        SaveData();
    }

    public bool AssignLevelChest(int levelIndex)
    {
        Level levelData = _levels[levelIndex];
        // Only a complete chest outside the old system advances; anything else returns false
        // without saving.
        if (levelData.parts == 4 && !levelData.oldSystem)
        {
            if (levelData.chest.type == ChestType.Gold)
            {
                // Restarts rise after a Gold chest, before the type wraps, so the next cycle's
                // amounts are larger.
                levelData.restarts++;
            }
            // A new Chest object replaces the old one, so any reference to the previous chest
            // keeps its type and amount.
            levelData.chest = new Chest { type = levelData.chest.type };
            // Moves to the next enum value and wraps after the last, using the count of ChestType
            // names.
            levelData.chest.type = (ChestType)(((int)levelData.chest.type + 1) % Enum.GetNames(typeof(ChestType)).Length);
            levelData.parts = 0;
            levelData.chest.amount = GetAmount(levelIndex);
            SaveData();
            return true;
        }
        return false;
    }

    private int GetAmount(int level)
    {
        // Example: baseChest 100, level 3, restarts 1 and multiplier 1.5 give 100 × 3 × 2 × 1.5 =
        // 900; the int cast drops any fraction.
        return (int)(GameController_CS.Instance.Data.baseChest * (level) * (1 + _levels[level].restarts) * GameController_CS.Instance.Data.chestTypeMoltiplicator[(int)_levels[level].chest.type]);
    }

    public void Clear()
    {
        // Resets every level, reruns migration from any old keys still present, then saves.
        InitDataFirstTime();
    }

    void OnApplicationPause(bool pause)
    {
        // Saves on both pause and resume.
        SaveData();
    }

    void OnApplicationQuit()
    {
        SaveData();
    }

    void OnSceneLoaded(Scene s, LoadSceneMode mode)
    {
        if (s.name == "Loading")
        {
            // Saves on arrival in the Loading scene.
            SaveData();
        }
    }

    void OnDestroy()
    {
        // Removes the sceneLoaded handler so a destroyed manager is no longer called.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}

/// <summary>
/// Per-level record; oldSystem marks a chest carried over from the old layout together with its
/// openTimeOldSystem, and AssignLevelChest does not advance such a chest.
/// </summary>
public class Level
{
    public int level;
    public int restarts;
    public Chest chest;
    public int parts;
    public bool oldSystem;
    public DateTime openTimeOldSystem;
}

/// <summary>
/// amount comes from GetAmount, from migration, or from the baseChest default on a first run.
/// </summary>
public class Chest
{
    public ChestType type;
    public int amount;
}
