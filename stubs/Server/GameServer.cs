// Game-server stand-in: POST cloud_data.php and clear_players.php. A plain stand-in that keeps player data and save
// states in memory and answers in the shape the game's call classes verify: the request echoed under SendData,
// Status 0, and the asked-for data under ReturnData (UserData: every requested data type for each user; HeaderInfo:
// the save ids per save type; SaveStateData: a stored save). Scores keep each level's highest; app
// requests are counted per request type. A store receipt is
// valid when it is not empty.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public sealed class GameServer
{
    private const int INVALID_DATA = 50001;

    /// <summary>Each player's saves: by save type, the data (as sent, encrypted) under its id.</summary>
    public Dictionary<string, Dictionary<string, SortedDictionary<int, string>>> Saves { get; } = new Dictionary<string, Dictionary<string, SortedDictionary<int, string>>>();
    private int m_last_save_id;

    /// <summary>Each player's data, by data type name.</summary>
    public Dictionary<string, JsonObject> Players { get; } = new Dictionary<string, JsonObject>();

    private JsonObject player(string id)
    {
        JsonObject data;
        if (!Players.TryGetValue(id, out data))
        {
            data = new JsonObject
            {
                ["TotalLevelsComplete"] = 0.0, ["LevelHighScores"] = new JsonObject(), ["LastPlayedTime"] = 0.0,
                ["TotalAppRequestsSent"] = new JsonObject(), ["RecentAppRequestsSent"] = new JsonObject(), ["TotalAppRequestsAccepted"] = new JsonObject(),
                ["RecentAppRequestsAccepted"] = new JsonObject(), ["FriendsInvited"] = new JsonArray()
            };
            Players[id] = data;
        }
        return data;
    }

    private static List<string> strings(JsonNode node)
    {
        return node is JsonArray array ? array.Select(item => item.ToString()).ToList() : new List<string>();
    }

    /// <summary>Adds to a count of app requests of one type.</summary>
    private static void add(JsonObject data, string key, string request_type, int count)
    {
        var counts = (JsonObject)data[key];
        counts[request_type] = (counts[request_type] == null ? 0.0 : counts[request_type].GetValue<double>()) + count;
    }

    /// <summary>Answers one POST to cloud_data.php.</summary>
    public JsonObject cloud_data(JsonObject request)
    {
        var send = request["SendData"] as JsonObject ?? new JsonObject();
        string player_id = request["PlayerId"]?.ToString();
        var user_data = send["UserData"] as JsonObject;
        var returned = new JsonObject();
        int status = 0;
        lock (Players)
        {
            switch (send["Action"]?.ToString())
            {
                case "GetData":
                    var users = new JsonObject();
                    var types = strings(send["RequestedUserDataTypes"]);
                    foreach (string id in new[] { player_id }.Concat(strings(send["FriendIds"])))
                    {
                        var record = player(id);
                        var answer = new JsonObject();
                        foreach (var entry in record)
                        {
                            if (types.Count == 0 || types.Contains(entry.Key)) answer[entry.Key] = entry.Value.DeepClone();
                        }
                        users[id] = answer;
                    }
                    returned["UserData"] = users;
                    break;
                case "AppRequestsSent":
                    var friends = strings(user_data["AppRequestFriends"]);
                    var sender = player(player_id);
                    string sent_type = user_data["AppRequestType"].ToString();
                    add(sender, "TotalAppRequestsSent", sent_type, friends.Count);
                    add(sender, "RecentAppRequestsSent", sent_type, friends.Count);
                    if (sent_type.IndexOf("invite", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        foreach (string friend in friends) ((JsonArray)sender["FriendsInvited"]).Add(friend);
                    }
                    break;
                case "AppRequestsAccepted":
                    var accepter = player(player_id);
                    int accepted = strings(user_data["AppRequestIds"]).Count;
                    string accepted_type = user_data["AppRequestType"].ToString();
                    add(accepter, "TotalAppRequestsAccepted", accepted_type, accepted);
                    add(accepter, "RecentAppRequestsAccepted", accepted_type, accepted);
                    break;
                case "PostPlayerScores":
                    var scorer = player(player_id);
                    var high_scores = (JsonObject)scorer["LevelHighScores"];
                    foreach (var level in (JsonObject)user_data["LevelValuePairs"])
                    {
                        double score = level.Value.GetValue<double>();
                        if (high_scores[level.Key] == null || high_scores[level.Key].GetValue<double>() < score) high_scores[level.Key] = score;
                    }
                    scorer["TotalLevelsComplete"] = (double)high_scores.Count;
                    break;
                case "SaveState":
                    string save_type = user_data["SaveStateType"].ToString();
                    if (!Saves.ContainsKey(player_id)) Saves[player_id] = new Dictionary<string, SortedDictionary<int, string>>();
                    if (!Saves[player_id].ContainsKey(save_type)) Saves[player_id][save_type] = new SortedDictionary<int, string>();
                    Saves[player_id][save_type][++m_last_save_id] = user_data["SaveStateData"].ToString();
                    returned["SaveStateId"] = m_last_save_id;
                    break;
                case "GetSaveStateHeaderData":
                    var header = new JsonObject();
                    if (Saves.ContainsKey(player_id))
                    {
                        foreach (var type in Saves[player_id]) header[type.Key] = new JsonArray(type.Value.Keys.Select(id => (JsonNode)id).ToArray());
                    }
                    returned["HeaderInfo"] = header;
                    break;
                case "LoadState":
                    string saved;
                    Dictionary<string, SortedDictionary<int, string>> player_saves;
                    SortedDictionary<int, string> typed_saves;
                    if (Saves.TryGetValue(player_id, out player_saves) && player_saves.TryGetValue(user_data["SaveStateType"].ToString(), out typed_saves)
                        && typed_saves.TryGetValue(user_data["SaveStateId"].GetValue<int>(), out saved))
                    {
                        returned["SaveStateData"] = saved;
                    }
                    else
                    {
                        status = INVALID_DATA;
                    }
                    break;
                case "ValidateReceipt":
                    status = string.IsNullOrEmpty(send["Receipt"]?.ToString()) || string.IsNullOrEmpty(send["ProductId"]?.ToString()) ? INVALID_DATA : 0;
                    break;
                default:
                    status = INVALID_DATA;
                    break;
            }
            if (status == 0 && player_id != null) player(player_id)["LastPlayedTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        return new JsonObject { ["Data"] = new JsonObject { ["Status"] = status, ["SendData"] = request.DeepClone(), ["ReturnData"] = returned } };
    }

    /// <summary>Answers one POST to clear_players.php: the players named under ClearUsers are dropped.</summary>
    public JsonObject clear_players(JsonObject request)
    {
        var ids = strings(request["ClearUsers"]);
        lock (Players)
        {
            foreach (string id in ids) Players.Remove(id);
        }
        return new JsonObject { ["Key"] = "ClearUsers", ["Data"] = new JsonObject { ["Status"] = 0, ["ClearUsers"] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray()) } };
    }
}
