/*
 * Fills a row with one numbered button per world in the game data, cloning the first button for
 * world 2 onward and putting each clone first among its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastWorldScroll_CS : MonoBehaviour
{
	[SerializeField]
	private Button _button1;

	private Button[] _buttons;

	private void Awake()
	{
		_buttons = new Button[GameController_CS.Instance.Data.worlds.Length];

		_buttons[0] = _button1;

		for (int i = 1; i < _buttons.Length; i++)
		{
			_buttons[i] = Instantiate(_button1, transform);
			_buttons[i].GetComponentInChildren<Text>().text = (i + 1).ToString();
			_buttons[i].transform.SetAsFirstSibling();
		}
	}

	public void OnButtonClick()
	{

	}
}
