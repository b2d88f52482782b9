// Stand-in for the PlayFab SDK. PlayFab is a game server and sign-in service and is not rebuilt: this
// keeps one title in memory and answers through the callbacks, as the SDK does. The game's cloud-script
// functions are not rebuilt either: each call is printed and kept, and answers success with an empty
// JSON object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab.ClientModels {

	public class StatisticModel { public string Name; public int Value; }
	public class PlayerProfileModel { public string DisplayName; public DateTime? LastLogin; public List<StatisticModel> Statistics = new List<StatisticModel> (); }
	public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int Position; public PlayerProfileModel Profile; }
	public class UserDataRecord { public string Value; }
	public class GetPlayerCombinedInfoRequestParams { public bool GetPlayerProfile; public bool GetUserReadOnlyData; }
	public class GetPlayerCombinedInfoResultPayload { public PlayerProfileModel PlayerProfile; public Dictionary<string, UserDataRecord> UserReadOnlyData; }
	public class LoginWithCustomIDRequest { public string CustomId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class LoginResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
	public class GetTimeRequest { }
	public class GetTimeResult { public DateTime Time; }
	public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
	public class UpdateUserTitleDisplayNameResult { }
	public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; }
	public class ExecuteCloudScriptResult { public object FunctionResult; }
}

namespace PlayFab {

	public enum PlayFabErrorCode { NotLoggedIn, InvalidParams, NameNotAvailable }

	public class PlayFabError {
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public string GenerateErrorReport () => Error + ": " + ErrorMessage;
	}

	public static class PlayFabClientAPI {
		internal class Player {
			public string id = Guid.NewGuid ().ToString ("N").Substring (0, 16).ToUpperInvariant ();
			public string displayName;
			public Dictionary<string, UserDataRecord> readOnlyData = new Dictionary<string, UserDataRecord> ();
		}

		static Dictionary<string, Player> players = new Dictionary<string, Player> ();
		internal static Player current;
		internal static List<ExecuteCloudScriptRequest> executed = new List<ExecuteCloudScriptRequest> ();
		// What the game's server function answers: not rebuilt, so an empty JSON object unless a test answers.
		internal static Func<ExecuteCloudScriptRequest, object> server = request => new JsonObject ();

		// The account is made at its first login.
		public static void LoginWithCustomID (LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Debug.Log ("PlayFab: LoginWithCustomID " + request.CustomId);
			// An unknown id always gets a new account here, even when CreateAccount is false,
			// where PlayFab answers with an account-not-found error.
			if (!players.TryGetValue (request.CustomId, out current))
				players[request.CustomId] = current = new Player ();
			GetPlayerCombinedInfoRequestParams info = request.InfoRequestParameters;
			// The callback runs here before LoginWithCustomID returns, whereas the SDK calls back
			// on a later frame, once the HTTP answer arrives.
			resultCallback (new LoginResult {
				PlayFabId = current.id,
				InfoResultPayload = new GetPlayerCombinedInfoResultPayload {
					PlayerProfile = info?.GetPlayerProfile == true ? new PlayerProfileModel { DisplayName = current.displayName } : null,
					UserReadOnlyData = info?.GetUserReadOnlyData == true ? new Dictionary<string, UserDataRecord> (current.readOnlyData) : null
				}
			});
		}

		public static void GetTime (GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Debug.Log ("PlayFab: GetTime");
			// The time comes from this machine's UTC clock rather than PlayFab's server, and
			// errorCallback is never called in this stub.
			resultCallback (new GetTimeResult { Time = DateTime.UtcNow });
		}

		// PlayFab's rule: 3 to 25 characters, unique in the title.
		public static void UpdateUserTitleDisplayName (UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Debug.Log ("PlayFab: UpdateUserTitleDisplayName " + request.DisplayName);
			string name = request.DisplayName ?? "";
			if (!LoggedIn (errorCallback))
				return;
			if (name.Length < 3 || name.Length > 25)
				errorCallback (new PlayFabError { Error = PlayFabErrorCode.InvalidParams, ErrorMessage = "Invalid input parameters" });
			else if (players.Values.Any (p => p != current && p.displayName == name))
				errorCallback (new PlayFabError { Error = PlayFabErrorCode.NameNotAvailable, ErrorMessage = "Name not available" });
			else {
				current.displayName = name;
				resultCallback (new UpdateUserTitleDisplayNameResult ());
			}
		}

		public static void ExecuteCloudScript (ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Debug.Log ("PlayFab: ExecuteCloudScript " + request.FunctionName + " " + JsonWrapper.SerializeObject (request.FunctionParameter));
			executed.Add (request);
			if (LoggedIn (errorCallback))
				resultCallback (new ExecuteCloudScriptResult { FunctionResult = server (request) });
		}

		static bool LoggedIn (Action<PlayFabError> errorCallback) {
			if (current == null)
				errorCallback (new PlayFabError { Error = PlayFabErrorCode.NotLoggedIn, ErrorMessage = "Must be logged in to call this method" });
			return current != null;
		}
	}
}

namespace PlayFab.Json {

	public class JsonObject : Dictionary<string, object> { }

	public class JsonArray : List<object> { }

	/// <summary>
	/// JSON on System.Text.Json; whole numbers come back as long.
	/// </summary>
	public static class JsonWrapper {
		public static string SerializeObject (object obj) => JsonSerializer.Serialize (obj);

		public static object DeserializeObject (string json) => Convert (JsonDocument.Parse (json).RootElement);

		static object Convert (JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					var obj = new JsonObject ();
					foreach (JsonProperty p in e.EnumerateObject ())
						obj[p.Name] = Convert (p.Value);
					return obj;
				case JsonValueKind.Array:
					var array = new JsonArray ();
					array.AddRange (e.EnumerateArray ().Select (Convert));
					return array;
				case JsonValueKind.String: return e.GetString ();
				case JsonValueKind.Number: return e.TryGetInt64 (out long l) ? l : (object)e.GetDouble ();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
