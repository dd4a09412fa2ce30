/*
 * Error codes grouped by area in blocks of thousands, from auth in the 1000s to promo in the
 * 8000s, with 9999 for a timeout. A member without an explicit value takes the value of the member
 * before it plus one.
 */
namespace SharedCodeBase.Web
{
    public enum ErrorCode
    {
        AUTH_USER_NOT_FOUND = 1001,
        /// <summary>
        /// Implicit numbering makes this 1002.
        /// </summary>
        AUTH_INVALID_TOKEN,

        VALIDATION_NICKNAME_EXISTS = 2001,
        VALIDATION_NEEDS_MAIL,
        VALIDATION_NEEDS_NAME,
        VALIDATION_NEEDS_PASSWORD,
        VALIDATION_EMAIL_EXISTS,
        VALIDATION_INVALID_RESET_TOKEN,
        VALIDATION_RESET_TOKEN_EXPIRED,
        VALIDATION_PASSWORD_TOO_SHORT,
        VALIDATION_FACEBOOK_ID_IN_USE,

        /// <summary>
        /// This block runs from 3000 to 3005 by implicit numbering.
        /// </summary>
        OAUTH_NEEDS_NICKNAME = 3000,
        OAUTH_UNKNOWN_USER,
        OAUTH_INVALID_TOKEN,
        OAUTH_INVALID_APP,
        OAUTH_STATUS_CODE_ERROR,
        OAUTH_INVALID_PASSWORD,


        GROUP_CANNOT_LEAVE_BAYERN = 4000,
        GROUP_IS_PRIVATE,
        GROUP_EXISTS,
        GROUP_NAME_EMPTY,
        GROUP_NOT_FOUND,
        GROUP_NOT_A_MEMBER,
        GROUP_NOT_ADMIN,
        GROUP_INVITE_NOT_FOUND,
        GROUP_NOT_INVITED,
        /// <summary>
        /// Set explicitly: the implicit run above ends at 4008, so 4009 is unused.
        /// </summary>
        GROUP_ALREADY_INVITED = 4010,

        CHALLENGE_NO_USER = 5000,
        CHALLENGE_EXISTS,
        CHALLENGE_NOT_CHALLENGED,
        CHALLENGE_NOT_FOUND,
        CHALLENGE_CLOSED,
        CHALLENGE_ALREADY_PLAYING,
        CHALLENGE_BLOCKED,
        /// <summary>
        /// The implicit run above ends at 5006, so 5007 is unused.
        /// </summary>
        CHALLENGE_ALREADY_WAITING_FOR_RANDOM = 5008,

        GAME_NOT_FOUND = 6000,
        GAME_NOT_YOUR_TURN,
        GAME_WRONG_ROUND_TYPE,
        GAME_WRONG_NUMBER_OF_QUESTIONS,
        GAME_WRONG_NUMBER_OF_ANSWERS,
        GAME_INVALID_CATEGORY,
        GAME_INVALID_QUESTION,
        GAME_INVALID_PHASE,
        GAME_NOT_FINISHED,
        GAME_ALREADY_OVER,

        PUSH_EMPTY_IOS_TOKEN = 7001,

        PROMO_ALREADY_PREMIUM = 8002,
        /// <summary>
        /// Implicit numbering makes this 8003.
        /// </summary>
        PROMO_INVALID_CODE,
        TIMEOUT = 9999
    }
}
