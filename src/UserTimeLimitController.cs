using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.User;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

/// <summary>
/// A controller class built to manage the user time limit
///     While the user's timer is active we update the backend with 60 seconds of time usage every 60 seconds.
///     The server time is the source of truth: time left is the total time minus the used time.
///     The local timer is stopped in the parent section and while the app is in the background,
///     and it is started again when the app comes back to the foreground.
///     For each state the UI needs to show a command is sent: time left, warning reached, expired, reset and not active.
///     TimeLimitInactive: the server may mark the timer as inactive when the time usage is not updated in a timely manner,
///     so we listen for that state and show the proper UI.
/// </summary>
public class UserTimeLimitController : MonoBehaviour, ISynapseListener<LoadSceneSC>, ISynapseListener<UserDataUpdatedSC>, ISynapseListener<UserTimeLimitDisabledSC>, ISynapseListener<UserTimeLimitExtendedSC>, ISynapseListener<UserTimeLimitRefreshSC>, ISynapseListener<RequestUserTimeLeftSC>
{
    private const int SERVER_TIME_UPDATE_INTERVAL = 60;         // The time in seconds to use to update time usage on the server
    public const int TIME_LIMIT_WARNING_LENGTH = 60;            // The time in seconds until the timer runs out and we've reached the warning

    private float userTimeLimitLocalTimer;
    private bool userTimeLimitTimerEnabled;
    private bool timeLimitWarningFired;
    private bool backgroundTriggeredStop;
    private bool serverTimerExpired;
    private int serverTimeLeftForCurrentUser;
    private string lastActiveTimerUserId = string.Empty;
    private string currentActiveTimerUserId = string.Empty;

    #region EVENT HANDLERS

    public void HandleSC(UserDataUpdatedSC command)
    {
        Debug.Log("<color=green>Handling UserDataUpdatedSC event.</color>");

        lastActiveTimerUserId = currentActiveTimerUserId;
        currentActiveTimerUserId = UserDataManager.MemberId;

        if (currentActiveTimerUserId != lastActiveTimerUserId)
        {
            Debug.Log("<color=green>Different user detected.</color>");
            InitNewUser();
        }
    }

    public void HandleSC(LoadSceneSC command)
    {
        if (ELASceneChecker.IsSceneAParentSectionScene(command.m_scene))
        {
            Debug.Log("<color=green>Stopping timer for handling LoadSceneSC event, command.m_scene: " + command.m_scene + "</color>");
            StopLocalTimer();
        }
        else
        {
            TryEnableUserTimer();
        }
    }

    public void HandleSC(UserTimeLimitExtendedSC command)
    {
        StopAndRefresh();
    }

    public void HandleSC(UserTimeLimitDisabledSC command)
    {
        StopAndRefresh();
    }

    public void HandleSC(UserTimeLimitRefreshSC command)
    {
        StopAndRefresh();
    }

    #endregion

    void StopAndRefresh()
    {
        StopLocalTimer();
        ResetLocalTimer();
        TryEnableUserTimer();
    }

    void InitNewUser()
    {
        StopLocalTimer();
        TryEnableUserTimer();
    }

    void TryEnableUserTimer()
    {
        Debug.Log("<color=green>TryEnableUserTimer for user: " + currentActiveTimerUserId + "</color>");

        GetUserTimer();
    }

    #region API CALLS

    private void GetUserTimer()
    {
        User.GetUserTimerActivity(currentActiveTimerUserId, OnGetUserTimerActivitySuccess, OnGetUserTimerActivityError);
    }

    void OnGetUserTimerActivitySuccess(GetUserTimerActivity serverTimer)
    {
        Debug.Log("<color=green>OnGetUserTimerActivitySuccess serverTimer: " + serverTimer.ToString() + "</color>");

        InternalTimerLogic(serverTimer.active, serverTimer.timeUp, serverTimer.timeLimit, serverTimer.timeUsed);
    }

    void OnGetUserTimerActivityError(IEndpointError error)
    {
        Debug.LogError("<color=red>OnGetUserTimerActivityError returned an error: " + error.ToString() + "</color>");
    }

    void OnApplicationPause(bool paused)
    {
        Debug.Log("<color=green>OnApplicationPause called with [paused=" + paused + "]</color>");

        if (paused)
        {
            if (userTimeLimitTimerEnabled)
            {
                backgroundTriggeredStop = true;
                StopLocalTimer();
            }
        }
        else
        {
            if (backgroundTriggeredStop)
            {
                backgroundTriggeredStop = false;
                StartLocalTimer();
            }
        }
    }

    void Update()
    {
        TryTickUserTimeLimitTimer(Time.deltaTime);
    }

    private void TryTickUserTimeLimitTimer(float tickAmount)
    {
        if (userTimeLimitTimerEnabled)
        {
            userTimeLimitLocalTimer -= tickAmount;
            if (userTimeLimitLocalTimer <= 0.000f)
            {
                OnLocalTimerExpired();
            }
        }
    }

    private void OnLocalTimerExpired()
    {
        StopLocalTimer();

        Debug.Log("<color=green>OnLocalTimerExpired. Calling API UpdateUserTimerActivity with " + SERVER_TIME_UPDATE_INTERVAL + " seconds for user: " + currentActiveTimerUserId + "</color>");

        if (!serverTimerExpired)
        {
            User.UpdateUserTimerActivity(currentActiveTimerUserId, SERVER_TIME_UPDATE_INTERVAL, OnUpdateUserTimerActivitySuccess, OnUpdateUserTimerActivityError);
        }
        else
        {
            TryEnableUserTimer();
        }
    }

    private void OnUpdateUserTimerActivitySuccess(UpdateUserTimerActivity serverTimer)
    {
        Debug.Log("<color=green>OnUpdateUserTimerActivityComplete serverTimer:</color> " + serverTimer.ToString());

        InternalTimerLogic(serverTimer.active, serverTimer.timeUp, serverTimer.timeLimit, serverTimer.timeUsed);
    }

    /// <summary>
    /// Handles the logic for local and server timers when the server timer has successfully been updated OR retrieved
    /// </summary>
    /// <param name="timerActive"></param>
    /// <param name="timeUp"></param>
    /// <param name="timeLimit"></param>
    /// <param name="timeUsed"></param>
    private void InternalTimerLogic(bool timerActive, bool timeUp, int timeLimit, int timeUsed)
    {
        if (timerActive)
        {
            serverTimeLeftForCurrentUser = Mathf.Clamp(timeLimit - timeUsed, 0, timeLimit);
            if (!timeUp)
            {
                if (serverTimerExpired)
                {
                    OnUserTimeLimitReset(new UserTimeLimitResetSC());
                }

                serverTimerExpired = false;
                UserTimeLimitWarningCheck(serverTimeLeftForCurrentUser);
            }
            else
            {
                serverTimerExpired = true;
                OnUserTimeLimitExpired(new UserTimeLimitExpiredSC());
            }

            OnUserTimeLimitTimeLeft(new UserTimeLimitTimeLeftSC(serverTimeLeftForCurrentUser, timeLimitWarningFired));

            ResetAndStartLocalTimer();
        }
        else
        {
            StopLocalTimer();
            OnUserTimeLimitNotActive(new UserTimeLimitNotActiveSC());
        }
    }


    void OnUpdateUserTimerActivityError(IEndpointError error)
    {
        Debug.LogError("<color=red>UpdateUserTimerActivity returned an error:</color> " + error.ToString());

        ResetAndStartLocalTimer();
    }

    #endregion

    #region TIMER LOGIC
    void StartLocalTimer()
    {
        userTimeLimitTimerEnabled = true;
    }

    void StopLocalTimer()
    {
        userTimeLimitTimerEnabled = false;
    }

    void ResetLocalTimer()
    {
        if (userTimeLimitLocalTimer <= 0 || Mathf.Approximately(userTimeLimitLocalTimer, 0f))
        {
            userTimeLimitLocalTimer = SERVER_TIME_UPDATE_INTERVAL;
            timeLimitWarningFired = false;
        }
    }

    void ResetAndStartLocalTimer()
    {
        Debug.Log("<color=green>ResetAndStartLocalTimer for user: " + currentActiveTimerUserId + "</color>");

        ResetLocalTimer();
        StartLocalTimer();
    }

    void UserTimeLimitWarningCheck(int serverTimeleft)
    {
        if (serverTimeleft <= TIME_LIMIT_WARNING_LENGTH && serverTimeleft >= 1 && !timeLimitWarningFired)
        {
            timeLimitWarningFired = true;
            OnUserTimeLimitWarningReached(new UserTimeLimitWarningReachedSC(serverTimeleft));
        }
    }

    #endregion

    #region RESPONSES

    /// <summary>
    /// Eventhandler for RequestUserTimeLeftSC
    /// </summary>
    /// <param name="command"></param>
    public void HandleSC(RequestUserTimeLeftSC command)
    {
        OnResponseUserTimeLeftSC(new ResponseUserTimeLeftSC(serverTimeLeftForCurrentUser));
    }

    /// <summary>
    /// Send whats in the ResponseUserTimeLeftSC command
    /// </summary>
    /// <param name="command"></param>
    protected virtual void OnResponseUserTimeLeftSC(ResponseUserTimeLeftSC command)
    {
        Debug.Log("<color=green>OnResponseUserTimeLeftSC with userTimeLimitTimeLeft: " + command.userTimeLimitTimeLeft + "</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitTimeLeft(UserTimeLimitTimeLeftSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitTimeLeft with userTimeLimitTimeLeft: " + command.userTimeLimitTimeLeft + " and userTimeLimitWarningActive: " + command.userTimeLimitWarningActive + "</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitWarningReached(UserTimeLimitWarningReachedSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitWarningReached!</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitExpired(UserTimeLimitExpiredSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitExpired!</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitReset(UserTimeLimitResetSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitNotExpired!</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitNotActive(UserTimeLimitNotActiveSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitNotActive!</color>");

        Transmitter.instance.Send(command);
    }

    #endregion
}
