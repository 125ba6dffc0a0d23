/*
 * Shows the regular mana potions as a row of icons filled from the left, with _fillManas counting
 * how many are filled. SetPotions snaps the row to the game's mana, capped at START_MANA.
 * FillAMana and EmptyAMana animate the icon at the right end of the filled run, and they ignore
 * fills past START_MANA and empties at zero.
 */
using UnityEngine;
using DG.Tweening;

public class RegularManaBox_CS : MonoBehaviour {

    private const float DURATION = 1f;

    [SerializeField] private ManaIcon_CS[] _potions;

    private int _fillManas;

    public void Initialize()
    {
        for (int i = 0; i < _potions.Length; i++)
        {
            _potions[i].Initialize();
        }
    }

    public void SetPotions()
    {
        _fillManas = 0;

        int i = 0;
        for (; i < GameController_CS.Instance.Mana && i < GameController_CS.START_MANA; i++)
        {
            _potions[i].SetFillFast();
        }

        _fillManas = i;

        // Every remaining icon is snapped empty, including any array entries beyond START_MANA.
        for (; i < _potions.Length; i++)
        {
            _potions[i].SetEmptyFast();
        }
    }

    public void FillAMana()
    {
        if (_fillManas + 1 > GameController_CS.START_MANA)
            return;

        _fillManas++;

        // Going from 2 filled to 3 fills index 2, the icon just after the filled run.
        _potions[_fillManas - 1].SetFill(null);
    }

    public void EmptyAMana(ManaIcon_CS.OnManaSet func)
    {
        if (_fillManas <= 0)
            return;

        _fillManas--;

        // Going from 3 filled to 2 empties index 2, the same icon that was filled last.
        _potions[_fillManas].SetEmpty(func);
    }

}
