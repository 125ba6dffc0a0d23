// The upgrade panels the GUI manager opens over every scene: bullets, heroes and companions, each
// with its description card, selection buttons and upgrade and select buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Upgrades
{
    private static GameObject Panel(string name, Transform parent, GUI_Manager_CS gui)
    {
        // Every upgrade panel starts here: an object given a CanvasGroup that carries
        // UpgradesPanel_CS, an AdaptableContent child with a VerticalLayoutGroup, and a close
        // button. The caller then adds its own upgrades component to the returned object.
        var go = B.Ui(name, parent, typeof(CanvasGroup));
        var panel = go.AddComponent<UpgradesPanel_CS>();
        B.Set(panel, "_adaptableContent", B.Ui("AdaptableContent", go.transform, typeof(VerticalLayoutGroup)).transform);
        // This reads back the transform just stored on the panel, so UpgradesPanel_CS and
        // Upgrade_Resize_18_9_CS share one AdaptableContent. It must stay after the line above.
        B.Set(go.AddComponent<Upgrade_Resize_18_9_CS>(), "_adaptableContent", B.Get(panel, "_adaptableContent"));
        // Each panel starts 700 units below its parent's origin.
        go.transform.localPosition = new Vector3(0, -700, 0);
        // The lambda captures gui, so closing calls CloseUpgradePanels(false) on whichever manager
        // was passed to Bullets, Heroes or Companions.
        B.Button("CloseButton", go.transform, () => gui.CloseUpgradePanels(false), "CLOSE");
        return go;
    }

    /// <summary>A stat bar: background, upgrade preview and value images with its label.</summary>
    private static SkillBar_CS Bar(string name, Transform parent, string skill)
    {
        // The skill name is the bar's label, such as POWER or LEVEL.
        var bar = B.Ui<SkillBar_CS>(name, parent);
        B.Set(bar, "_skillName", skill);
        return bar;
    }

    public static BulletsUpgrades_CS Bullets(Transform parent, GUI_Manager_CS gui)
    {
        var go = Panel("BulletsPanel", parent, gui);
        var bullets = go.AddComponent<BulletsUpgrades_CS>();
        // The button is wired to this panel's OnUpgradeButtonClick before it is stored as
        // _upgradeButton.
        var button = B.Button("UpgradeButton", go.transform, bullets.OnUpgradeButtonClick, "UPGRADE");
        B.Set(bullets, "_upgradeButton", button);
        B.Set(bullets, "_price", B.Text("Price", go.transform));
        // Both bars are made under the description before the description is handed to the bullets
        // panel.
        var description = B.Ui<BulletsDescription_CS>("BulletsDescription", go.transform);
        B.Set(description, "_powerBar", Bar("PowerBar", description.transform, "POWER"));
        B.Set(description, "_levelBar", Bar("LevelBar", description.transform, "LEVEL"));
        B.Set(bullets, "_bulletsDescription", description);
        var preview = B.Go("BulletsPreview", go.transform);
        // The preview camera is a child of the preview object and is given to that object's
        // ShootBullets_CS.
        B.Set(preview.AddComponent<ShootBullets_CS>(), "_camera", B.Go<Camera>("PreviewCamera", preview.transform));
        // GetComponent finds the ShootBullets_CS added just above, the only one on that object.
        B.Set(bullets, "_shootBullets", preview.GetComponent<ShootBullets_CS>());
        return bullets;
    }

    public static HeroUpgrades_CS Heroes(Transform parent, GUI_Manager_CS gui)
    {
        var go = Panel("HeroesPanel", parent, gui);
        var heroes = go.AddComponent<HeroUpgrades_CS>();
        B.Set(heroes, "_upgradeButton", B.Button("UpgradeButton", go.transform, heroes.OnUpgradeButtonClick, "UPGRADE"));
        B.Set(heroes, "_selectButton", B.Button("SelectButton", go.transform, heroes.OnSelectButtonClick, "SELECT"));
        B.Set(heroes, "_price", B.Text("Price", go.transform));
        // The hero card sits one level down, inside a Description child, and has its own
        // CanvasGroup.
        var card = B.Ui("HeroDescription", B.Ui("Description", go.transform).transform, typeof(CanvasGroup)).AddComponent<HeroDescription_CS>();
        B.Set(card, "_powerBar", Bar("PowerBar", card.transform, "POWER"));
        B.Set(card, "_coinBar", Bar("CoinsBar", card.transform, "COINS"));
        B.Set(card, "_dragonsBar", Bar("DragonsBar", card.transform, "DRAGONS"));
        // The field named _griffiBar holds the bar labelled GRIFFIN.
        B.Set(card, "_griffiBar", Bar("GriffinBar", card.transform, "GRIFFIN"));
        B.Set(heroes, "_heroDescriptionPlaceHolder", card);
        var list = B.Ui("Heroes", go.transform).transform;
        // One selection button is made per entry in heroesResources. For example, three entries
        // give Hero0, Hero1 and Hero2 in that order, and an empty array gives none. ToArray runs
        // the lambda for every index here, once.
        B.Set(heroes, "_selectionButtons", Enumerable.Range(0, Assets.HeroResources.heroesResources.Length).Select(i =>
        {
            // There is no handler yet: HeroSelectionButton_CS must be added to the button's object
            // before its OnButtonClick can become the listener.
            var b = B.Button("Hero" + i, list, null);
            var s = b.gameObject.AddComponent<HeroSelectionButton_CS>();
            b.onClick.AddListener(s.OnButtonClick);
            return s;
        }).ToArray());
        return heroes;
    }

    public static CompanionsUpgrades_CS Companions(Transform parent, GUI_Manager_CS gui)
    {
        var go = Panel("CompanionsPanel", parent, gui);
        var companions = go.AddComponent<CompanionsUpgrades_CS>();
        B.Set(companions, "_upgradeButton", B.Button("UpgradeButton", go.transform, companions.OnUpgradeButtonClick, "UPGRADE"));
        B.Set(companions, "_selectButton", B.Button("SelectButton", go.transform, companions.OnSelectButtonClick, "SELECT"));
        B.Set(companions, "_price", B.Text("Price", go.transform));
        // The companion card has the same nesting as the hero card, but only power and level bars.
        var card = B.Ui("CompanionDescription", B.Ui("Description", go.transform).transform, typeof(CanvasGroup)).AddComponent<CompanionDescription_CS>();
        B.Set(card, "_powerBar", Bar("PowerBar", card.transform, "POWER"));
        B.Set(card, "_levelBar", Bar("LevelBar", card.transform, "LEVEL"));
        B.Set(companions, "_companionDescriptionPlaceHolder", card);
        var list = B.Ui("Companions", go.transform).transform;
        B.Set(companions, "_selectionButtons", Enumerable.Range(0, Assets.Companions.companions.Length).Select(i =>
        {
            var b = B.Button("Companion" + i, list, null);
            var s = b.gameObject.AddComponent<CompanionSelectionButton_CS>();
            b.onClick.AddListener(s.OnButtonClick);
            // Unlike the hero buttons, each companion button gets a Check image child, stored in
            // its _check.
            B.Set(s, "_check", B.Ui("Check", b.transform, typeof(Image)));
            return s;
        }).ToArray());
        return companions;
    }
}
