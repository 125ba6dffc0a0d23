/*
 * Debug overlay that shifts the game's server date forward by days, hours or minutes for testing.
 * Each offset is stored on GetServerDate_CS and in PlayerPrefs, and DeprecateDate is then called
 * on it. The panel is hidden in Awake, opens by ShowDebug or the Menu key, and shows TodayUTC on
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTimePanel : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    [SerializeField]
    Text todayText;

    /// <summary>
    /// Looked up through the GameController_CS singleton on every access, not cached.
    /// </summary>
    GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
    }

    void Start()
    {

    }

    public void ShowDebug()
    {
        _canvasGroup.ActivateCanvas();
    }

    public void HideDebug()
    {
        _canvasGroup.DeactivateCanvas();
    }

    public void AddDay()
    {
        ServerDate.debugDays++;
        PlayerPrefs.SetInt("DebugDay", ServerDate.debugDays);
        ServerDate.DeprecateDate();
    }

    public void AddHours()
    {
        ServerDate.debugHours++;
        PlayerPrefs.SetInt("DebugHours", ServerDate.debugHours);
        ServerDate.DeprecateDate();
    }

    public void AddMinutes()
    {
        ServerDate.debugMinutes++;
        PlayerPrefs.SetInt("DebugMinutes", ServerDate.debugMinutes);
        ServerDate.DeprecateDate();
    }
    public void Add18Minutes()
    {
        // Same as AddMinutes but moves the minute offset by 18 in one press.
        ServerDate.debugMinutes += 18;
        PlayerPrefs.SetInt("DebugMinutes", ServerDate.debugMinutes);
        ServerDate.DeprecateDate();
    }


    /// <summary>
    /// Resets both the in-memory offsets and their PlayerPrefs keys, so the offsets do not return
    /// when the saved values are read again.
    /// </summary>
    public void Clear()
    {
        ServerDate.debugDays = 0;
        ServerDate.debugHours = 0;
        ServerDate.debugMinutes = 0;
        PlayerPrefs.DeleteKey("DebugDay");
        PlayerPrefs.DeleteKey("DebugHours");
        PlayerPrefs.DeleteKey("DebugMinutes");
        ServerDate.DeprecateDate();
    }

    // Update is called once per frame
    void Update()
    {
        // The Menu key can only open the panel; HideDebug is the only way to close it.
        if (Input.GetKeyDown(KeyCode.Menu))
            _canvasGroup.ActivateCanvas();

        UpdateDate();
    }

    void UpdateDate()
    {
        todayText.text = ServerDate.TodayUTC.ToString();
    }

    void OnDestroy()
    {

    }
}
