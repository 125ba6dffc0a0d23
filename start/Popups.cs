// The menu's popups: each a PopupPanel_CS over a dimmed backdrop, its content scaling in, with the
// buttons wired as in the Inspector.
using UnityEngine;
using UnityEngine.UI;

public static class Popups
{
    /// <summary>A popup with its content child, an optional message and a close button.</summary>
    public static T Popup<T>(string name, Transform parent, string message = null) where T : PopupPanel_CS
    {
        // The content child is made before the message and the close button, since both are placed
        // under it. Content(popup) gets this same child again for the builders below.
        var go = B.Ui(name, parent);
        var popup = go.AddComponent<T>();
        var content = B.Ui("Content", go.transform).transform;
        B.Set(popup, "_content", content);
        B.Set(popup, "_hasBlackPanel", true);
        if (message != null) B.Text("Message", content, message);
        // The close button calls ClosePanel on this popup instance. Every popup built here gets
        // one, made after the message when a message is given.
        B.Button("CloseButton", content, popup.ClosePanel, "CLOSE");
        return popup;
    }

    /// <summary>
    /// The cast needs the value held under _content to be a Transform, as Popup stores it; any
    /// other type throws InvalidCastException.
    /// </summary>
    public static Transform Content(PopupPanel_CS popup) { return (Transform)B.Get(popup, "_content"); }

    public static TreasureVideoController_CS Treasure(Transform parent)
    {
        var popup = Popup<TreasureVideoController_CS>("TreasurePopup", parent);
        // videoButton is a public field and is assigned directly, while the private
        // _facebookButton goes through B.Set. Both buttons are made under the content after the
        // close button.
        popup.videoButton = B.Button("VideoButton", Content(popup), popup.OnButtonClick, "WATCH VIDEO");
        B.Set(popup, "_facebookButton", B.Button("FacebookButton", Content(popup), popup.OnFacebookButtonClick, "ASK A FRIEND"));
        return popup;
    }

    public static ExtraChestSlotPopup_CS ExtraChestSlot(Transform parent)
    {
        var popup = Popup<ExtraChestSlotPopup_CS>("ExtraChestSlotPopup", parent);
        var buy = B.Ui("BuySlotContent", Content(popup));
        // The buy button sits inside BuySlotContent, not directly under the content, so the
        // popup's _buySlotContent holds the button too.
        B.Button("BuyButton", buy.transform, popup.OnClick, "BUY");
        B.Set(popup, "_buySlotContent", buy);
        return popup;
    }

    public static FacebookLoginPanel_CS FacebookLogin(Transform parent)
    {
        var popup = Popup<FacebookLoginPanel_CS>("FacebookLoginPanel", parent, "LOG IN WITH FACEBOOK");
        B.Button("LoginButton", Content(popup), popup.OnButtonClick, "LOG IN");
        // ClosePanelIfOut_CS goes on the popup's own object and gets the content as its
        // _panelArea.
        B.Set(popup.gameObject.AddComponent<ClosePanelIfOut_CS>(), "_panelArea", Content(popup));
        return popup;
    }

    /// <summary>The popups of the store: extra mana slots and the bundles with their manager.</summary>
    public static void Store(Transform parent)
    {
        var mana = Popup<ExtraManaPopup_CS>("ExtraManaPopup", parent, "ONE MORE MANA SLOT");
        // The button is made with no handler because ExtraManaButton_CS must first be added to the
        // button's own object; that component's OnButtonClick then becomes the listener.
        var buy = B.Button("BuyButton", Content(mana), null, "BUY");
        buy.onClick.AddListener(buy.gameObject.AddComponent<ExtraManaButton_CS>().OnButtonClick);
        // The bundles manager is a plain child of parent, not a popup. It receives both bundle
        // popups only once they exist.
        var bundles = B.Ui("Bundles", parent).AddComponent<BundlesManager_CS>();
        var bundle3 = Popup<Bundle03Popup_CS>("Bundle03Popup", parent, "BUNDLE");
        // Both bundle popups get the same showFrequency of 5.
        bundle3.showFrequency = 5;
        B.Button("BuyButton", Content(bundle3), bundle3.OnButtonClick, "BUY");
        var bundle4 = Popup<Bundle04Popup_CS>("Bundle04Popup", parent, "BUNDLE");
        bundle4.showFrequency = 5;
        B.Button("BuyButton", Content(bundle4), bundle4.OnButtonClick, "BUY");
        B.Set(bundles, "_bundle3", bundle3);
        B.Set(bundles, "_bundle4", bundle4);
    }
}
