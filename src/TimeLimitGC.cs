using CYDAVIK.Core.Synapse.V1;

/// <summary>
/// Request the remaining time left on the user timer
/// </summary>
public class RequestUserTimeLeftSC : SynapseCommand { }

/// <summary>
/// Response for a RequestUserTimeLeftSC
/// </summary>
public class ResponseUserTimeLeftSC : SynapseCommand
{
    public readonly int userTimeLimitTimeLeft;

    public ResponseUserTimeLeftSC(int timeLeft)
    {
        userTimeLimitTimeLeft = timeLeft;
    }
}

/// <summary>
///     Signals user time limit is disabled.
/// </summary>
public class UserTimeLimitDisabledSC : SynapseCommand { }

/// <summary>
///     Signals user time limit has expired.
/// </summary>
public class UserTimeLimitExpiredSC : SynapseCommand { }

/// <summary>
///     Signals user time limit has been extended.
/// </summary>
public class UserTimeLimitExtendedSC : SynapseCommand { }

/// <summary>
///     Signals user time limit is not enabled.
/// </summary>
public class UserTimeLimitNotActiveSC : SynapseCommand { }

/// <summary>
///     Signals the time limit for users should be reset.
/// </summary>
public class UserTimeLimitRefreshSC : SynapseCommand { }

/// <summary>
///     Signals user time limit has been reset by the server.
/// </summary>
public class UserTimeLimitResetSC : SynapseCommand { }

/// <summary>
///     Sends user time limit has time left.
/// </summary>
public class UserTimeLimitTimeLeftSC : SynapseCommand
{
    public readonly int userTimeLimitTimeLeft;
    public readonly bool userTimeLimitWarningActive;

    public UserTimeLimitTimeLeftSC(int timeLeft, bool warningActive)
    {
        userTimeLimitTimeLeft = timeLeft;
        userTimeLimitWarningActive = warningActive;
    }
}


/// <summary>
///     Signals user time warning has been reached.
/// </summary>
public class UserTimeLimitWarningReachedSC : SynapseCommand 
{
    public readonly int timeLeft;
    public UserTimeLimitWarningReachedSC(int serverTimeLeft)
    {
        timeLeft = serverTimeLeft;
    }
}
