using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Server date. Asks the time server for the UTC time; Connected tells whether the last check got
/// an answer. TodayUTC moves on with real time since that answer, plus the debug offsets that
/// DebugTimePanel sets. OnCheckConnection fires after every check.
/// </summary>
public class GetServerDate_CS : MonoBehaviour
{
    /// <summary>
    /// Address of the time server; it answers a GET with the current UTC time as text.
    /// </summary>
    [SerializeField]
    private string _timeServerUrl = "";

    public Action<bool> OnCheckConnection;

    public int debugDays;
    public int debugHours;
    public int debugMinutes;

    private bool _connected;
    private bool _checking;
    private DateTime _serverUTC = DateTime.MinValue;
    private float _answerRealtime;
    /// <summary>
    /// Server time plus the debug offsets; cleared by DeprecateDate so the next read takes the
    /// offsets again.
    /// </summary>
    private DateTime? _baseUTC;

    public bool Connected { get { return _connected; } }

    public DateTime TodayUTC
    {
        get
        {
            if (_baseUTC == null)
            {
                // Before any answer the device clock stands in for the server.
                DateTime server = _serverUTC == DateTime.MinValue ? DateTime.UtcNow : _serverUTC;
                _baseUTC = server.AddDays(debugDays).AddHours(debugHours).AddMinutes(debugMinutes);
            }
            return _baseUTC.Value.AddSeconds(Time.realtimeSinceStartup - _answerRealtime);
        }
    }

    public int WeekOfYear { get { return TodayUTC.GetWeekOfYear(); } }

    public int GetWeekDay()
    {
        return TodayUTC.MyDayofWeek();
    }

    public void Init()
    {
        debugDays = PlayerPrefs.GetInt("DebugDay");
        debugHours = PlayerPrefs.GetInt("DebugHours");
        debugMinutes = PlayerPrefs.GetInt("DebugMinutes");
        _answerRealtime = Time.realtimeSinceStartup;
        _baseUTC = null;
    }

    /// <summary>
    /// The date is outdated, after a change of the debug offsets or a stay in the background.
    /// </summary>
    public void DeprecateDate()
    {
        _baseUTC = null;
    }

    public void GetConnectionSilently()
    {
        StartCheck(false, null, null);
    }

    public void CheckConnection()
    {
        StartCheck(true, null, null);
    }

    public void CheckConnection(Action onConnected, Action onNoConnection)
    {
        StartCheck(true, onConnected, onNoConnection);
    }

    private void StartCheck(bool showScreen, Action onConnected, Action onNoConnection)
    {
        StartCoroutine(Check(showScreen, onConnected, onNoConnection));
    }

    private IEnumerator Check(bool showScreen, Action onConnected, Action onNoConnection)
    {
        if (showScreen && GUI_Manager_CS.Instance != null)
            GUI_Manager_CS.Instance.ShowConnectingScreen(false);

        // A check already on its way answers for this one too.
        if (_checking)
            yield return new WaitWhile(() => _checking);
        else
        {
            _checking = true;
            WWW request = new WWW(_timeServerUrl);
            yield return request;
            DateTime answer = DateTime.MinValue;
            _connected = string.IsNullOrEmpty(request.error)
                && DateTime.TryParse(request.text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out answer);
            if (_connected)
            {
                _serverUTC = answer;
                _answerRealtime = Time.realtimeSinceStartup;
                _baseUTC = null;
            }
            _checking = false;
        }

        if (showScreen && GUI_Manager_CS.Instance != null)
        {
            GUI_Manager_CS.Instance.HideConnectinScreen();
            if (!_connected)
                GUI_Manager_CS.Instance.ShowConnectingScreen(true);
        }

        if (OnCheckConnection != null)
            OnCheckConnection(_connected);

        if (_connected && onConnected != null)
            onConnected();
        else if (!_connected && onNoConnection != null)
            onNoConnection();
    }
}
