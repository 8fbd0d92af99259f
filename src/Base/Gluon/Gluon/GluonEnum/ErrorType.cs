namespace zenmetor.Gluon
{
	/** ErrorType
	 *
	 * Possible errors, errors represent when a request fails.
	 */
	public enum ErrorType
	{
		/// <summary>
		/// Every member has an explicit number, so code that stores or sends the integer keeps its
		/// meaning. New codes take the next free number (83) instead of shifting existing ones.
		/// Zero means the request did not fail.
		/// </summary>
		NO_ERROR = 0,

		DUPLICATE_TRANSACTION = 1,				// A transaction for this message already exists
		DUPLICATE_TRANSACTION_FAILURE = 2,		// Duplicate transaction, but we already failed
		DUPLICATE_TRANSACTION_SUCCESS = 3,		// Duplicate transaction, but we already succeeded
		DUPLICATE_TRANSACTION_WAITING = 4,		// Duplicate transaction, and we're still waiting
		UNKNOWN_ERROR = 5,						// An unknown error occured
		CANNOT_PROCESS_REQUEST = 6,				// The edge does not know how to process the specified requeset
		INVALID_REQUEST_MESSAGE = 7,			// The request message is invalid
		INVALID_GAMEID = 8,						// The specified game id is invalid
		INVALID_PLAYERID = 9,					// The specified player id is invalid
		/// <summary>
		/// The value stays reserved. Removing it would shift nothing, since all numbers are
		/// explicit, but reusing 10 would change what older values mean.
		/// </summary>
		INVALID_REQUEST_DEPRECATED = 10, 			// Invalid request
		INVALID_REQUEST_PARAMETERS = 11,		// The request parameters are invalid
		INVALID_SESSION = 12,					// The specified session is invalid
		SESSION_EXPIRED = 13,					// The specified session has expired
		USER_NOT_FOUND = 14,					// user/pass errors: the user could not be found
		PLAYER_ALREADY_EXISTS = 15,				// the player already exists...
		PLAYER_NOT_FOUND = 16,					// the player does not exist...
		ACCOUNT_NAME_TAKEN = 17,				// The account name may already exist.
		AUTHENTICATION_FAILURE = 18,			// The account key did not match the expected key.
		REGISTRATION_FAILURE = 19,				// Registration failed
		CREDENTIAL_NOT_FOUND = 20,				// Credential cannot be unlinked because it does not exist
		UNSUPPORTED_ACCOUNT_TYPE = 21, 
		CREATE_PLAYER_ERROR = 22, 
		RETIRE_PLAYER_ERROR = 23, 
		INVALID_MATCH_MAKER_NAME = 24, 
		CREDENTIAL_ALREADY_ATTACHED_TO_SAME_PLAYER = 25,
		CREDENTIAL_ATTACHED_TO_DIFFERENT_PLAYER = 26,
		RESOLVE_CONFLICT_ERROR = 27,
		FACEBOOK_CREDENTIAL_VALIDATION_ERROR = 28,
		CURRENT_NICKNAME_INVALID = 29,
		PLAYER_ATTACHED_TO_DIFFERENT_CREDENTIAL = 30,
		INVALID_EMAIL = 31,
		INVALID_PASSWORD = 32,
		LOCK_EXISTS = 33,

		// GROUP service 
		GROUP_ALREADY_EXISTS = 34,
		GROUP_DOES_NOT_EXIST = 35,

		// MAIL service
		UNKNOWN_MAIL_RECEIPENT = 36,
		INVALID_MAIL_ID = 37,

		// CHAT service
		UNKNOWN_CHAT_RECEIPENT = 38,
		PLAYER_MUTED = 39,
		PLAYER_NOT_JOINED_ROOM = 40,

		// LEADERBOARD
		LEADERBOARD_SERVER_DOWN = 41,
		LEADERBOARD_NO_DATA = 42,

		// REQUEST validation failures
		ALREADY_CONSUMED = 43,
		RECEIPT_NOT_FOUND = 44,
		BAD_PLAYER_ID = 45,
		UNKNOWN_PRODUCT = 46,
		/// <summary>
		/// These share names with ValidateIapReceiptResult but not numbers: NOT_VALID is 47 here
		/// and 1 there. Convert between the two by name, never by casting the integer.
		/// </summary>
		NOT_VALID = 47,
		DECODE_FAILED = 48,
		BAD_BID = 49,
		RETRIEVED_BID_MISMATCH = 50,
		VERIFY_EXCEPTION = 51,
		RETRIEVED_PLAYER_MISMATCH = 52,
		INVALID_IAP_RECEIPT_VERIFICATION_URL = 53,
		IAP_INVALID = 54,
		IAP_GAME_MISMATCH = 55,
		IAP_PLAYER_MISMATCH = 56,
		IAP_DOES_NOT_EXIST = 57,
		IAP_ALREADY_CONSUMED = 58,
		IAP_CONSUME_FAILED = 59,
		IAP_PARSE_FAILED = 60,

		// FILE service
		FILE_EXISTS = 61,
		NON_UNIQUE = 62,
		FILE_TRANSFER_ERROR = 63,
		FILE_NOT_FOUND = 64,
		QUEUE_FULL = 65,

		// INVENTORY service
		ITEMS_NOT_AVAILABLE = 66,

		// URBANAIRSHIP service
		URBAN_AIRSHIP_KEY_OR_SECRET_NOT_AVAILABLE = 67,
		
		// Storage Factory disabled
		GLUID_DISABLED = 68,
		/// <summary>
		/// The edge load-balancer and service-state codes continue the same sequence, 69 through
		/// 74, under the storage heading.
		/// </summary>
		EMPTY_EDGELB_RESPONSE 	= 69,
		SERVER_MAINTENANCE	    = 70,
		OUT_OF_SERVICE 			= 71,
		UPDATE_REQUIRED			= 72,
		INVALID_REGION			= 73,
		UNKNOWN_EDGELB_RESPONSE = 74,
		
		// Validation
		INVALID_PARAMETERS = 75,

		// Client service
		TIMEOUT = 76,
		CANCELLED = 77,
		NOT_CONNECTED = 78,
		ALREADY_LOGGED_IN = 79,
		NOT_LOGGED_IN = 80,
		EXCEPTION = 81,
		/// <summary>
		/// SEND_ERROR holds the highest code, 82.
		/// </summary>
		SEND_ERROR = 82
	}
}
