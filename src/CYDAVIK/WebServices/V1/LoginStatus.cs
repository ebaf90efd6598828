namespace CYDAVIK.WebServices.V1
{
    // The first three states happen sequentially.
    public enum LoginStatus
    {
        // The user hasn't been authenticated yet.
        NOT_LOGGED,

        // A request has just been sent to authenticate the user. Waiting for the response
        REQUEST_WAS_SENDED,

        // A valid session with the server has been initiated
        CLIENT_INIT_OK,

        // An error occurred when trying to initiate the session with the server
        CLIENT_INIT_FAIL,

        // A successful login has been performed
        LOGIN_OK,

        // The user was unable to login with the entered credentials
        LOGIN_FAIL,

        // The login operation timed out
        TIMEOUT
    }
}
