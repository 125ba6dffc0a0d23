using ChestSlots;
using UnityEngine;
using UnityEngine.UI;

public class LevelsController_CS : MonoBehaviour
{
	// Prefabs
	[SerializeField]
	private ChestMap_CS _leftChestMapPrefab;
	[SerializeField]
	private ChestMap_CS _rightChestMapPrefab;
	[SerializeField]
	private TreasureVideoController_CS _treasurePanel;

    public GlowMaterialScriplatble_CS buttonsGlowAsset;

    public LevelButton_CS[] buttons; // Los botones

    private ChestMap_CS[] _chestMapList; // Los mapas de chests

    // Referencia al chest manager
    private ChestManager_CS ChestManager
    {
        get { return GameController_CS.Instance.chestManager; }
    }

    // Se inicializa el controlador de niveles
    public void Init()
    {
        // Buttons and chest maps are matched by index, and chest map i is created for level i + 1,
        // since Levels is indexed from 1.
        buttons = GetComponentsInChildren<LevelButton_CS>();

        _chestMapList = new ChestMap_CS[transform.childCount];

        for (int i = 0; i < _chestMapList.Length; i++)
        {
			// Instancia un prefab u otro
			if (i % 2 == 1)
			{
				_chestMapList[i] = Instantiate(_leftChestMapPrefab);
			}
			else
			{
				_chestMapList[i] = Instantiate(_rightChestMapPrefab);
			}

			// Establece el chestMap como hijo de su boton correspondiente y lo pone de primer hijo
			_chestMapList[i].transform.SetParent(buttons[i].transform.parent, false);
			_chestMapList[i].transform.localPosition = buttons[i].transform.localPosition;
			// Placed first among its siblings so it renders behind the button.
			_chestMapList[i].transform.SetAsFirstSibling();

			// Lo inicializa con el nivel correspondiente
			_chestMapList[i].Init(this, ChestManager.Levels[i + 1]);
        }
    }

	//Se llama al asignar un cofre
	public void AssignChest(int ix)
	{
		ChestManager.AssignLevelChest(ix);
		_chestMapList[ix - 1].Init(this, ChestManager.Levels[ix]);
	}

    public void CloseTrasurePanel()
    {
        _treasurePanel.ClosePanel();
    }

	public void OpenPopupOldSystemChest(ChestMap_CS chestMap)
	{
		_treasurePanel.ShowPanelOldSystem(chestMap);
	}
} //LevelsController_CS
