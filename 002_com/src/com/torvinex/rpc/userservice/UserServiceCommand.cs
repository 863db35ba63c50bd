/*
 * Login method, lookup key, status and request codes for user-service calls.
 */
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;


using raksha;


namespace com.torvinex.rpc.userservice
{
    public enum LoginBy
    {
        /// <summary>
        /// LoginBy starts at 1, so default(LoginBy) is 0, which names no member. A cast from an
        /// unlisted int gives an unnamed value as well.
        /// </summary>
        UNKNOWN = 1,
        CINTA = 2,
        GAME_CENTER = 3,
        GOOGLE_PLAY = 4,
        USERNAME = 5,
        FACEBOOK = 6
    }

    public enum LookupKeyType
    {
        /// <summary>
        /// This enum keeps 0 as UnknownLookupKey, so an unset value reads as Unknown.
        /// </summary>
        UnknownLookupKey = 0,
        Facebook = 1,
        GameCenter = 2,
        Username = 3,
        DeviceToken = 4,
        DeviceCintaToken = 5,
        GooglePlay = 6
    }

    public enum ReqRepStatus
    {
        UnknownReqRepStatus = 0,
        /// <summary>
        /// Statuses use sparse explicit numbers such as 200, 403 and 501. Code that compares raw
        /// ints must use these numbers, not member positions.
        /// </summary>
        OK = 200,
        FORBIDDEN = 403,
        NOT_FOUND = 404,
        TIMEOUT = 405,
        WRONG_LOGIN_VERSION = 406,
        RELOAD = 409,
        ERROR = 500,
        OUT_OF_SYNC = 501
    }

    public enum ReqRepType
    {
        /// <summary>
        /// Request types are sparse too, running from 0 through 2, 7 and 36 up to 200 and 213.
        /// </summary>
        UnknownReqRepType = 0,
        Login = 2,
        AllInOneLogin = 7,
        GetClidesByFacebook = 36,
        AttachFacebook = 200,
        AttachGameCenter = 201,
        AttachDeviceCintaToken = 204,
        AttachGooglePlay = 205,
        GetIdentity = 210,
        AddTempLoginCode = 211,
        RecoverLogin = 212,
        ValidateAuthToken = 213
    }
}
