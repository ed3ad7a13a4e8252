// Stand-in for the Facebook SDK for Unity 6.x: FB (init, login, graph API, app requests) and FBResult.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod { GET, POST }

/// <summary>Answer of an FB call: Text (JSON) or Error; Texture for a picture query.</summary>
public class FBResult
{
    public string Text { get; set; }
    public string Error { get; set; }
    public Texture2D Texture { get; set; }
}

/// <summary>
/// The local user's Facebook: dialogs answer at once as the user would.
/// The user accepts the login dialog; PublishGranted: the user grants "publish_actions" when asked.
/// </summary>
public static class FB
{
    public static bool PublishGranted = true;
    /// <summary>The user leaves the next login dialog open until AnswerDialog.</summary>
    public static bool AnswerLater;
    private static System.Action _openDialog;
    private const string LocalUserId = "100000000000001", LocalUserName = "Local Player";
    private static readonly string[] DefaultFriends = { "100000000000002", "100000000000003", "100000000000004" };
    /// <summary>The friends the user picks in the request dialog when none are named.</summary>
    public static readonly List<string> Friends = new List<string>(DefaultFriends);
    /// <summary>The session's granted permissions.</summary>
    public static readonly List<string> Permissions = new List<string>();
    /// <summary>How many graph POSTs were made, e.g. stories published to "/me/feed".</summary>
    private static int _posts;
    /// <summary>App requests sent: the friends each went to.</summary>
    public static readonly List<string[]> Requests = new List<string[]>();

    private static HideUnityDelegate _onHideUnity;

    internal static void ResetState()
    {
        PublishGranted = true;
        AnswerLater = false;
        _openDialog = null;
        Friends.Clear();
        Friends.AddRange(DefaultFriends);
        Permissions.Clear();
        _posts = 0;
        Requests.Clear();
        _onHideUnity = null;
        IsLoggedIn = false;
        UserId = "";
    }

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        _onHideUnity = onHideUnity;
        onInitComplete?.Invoke();
    }

    /// <summary>scope: comma-separated permissions. Text: {"is_logged_in","user_id","granted_permissions"}.</summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        if (AnswerLater)
        {
            AnswerLater = false;
            _openDialog = () => Login(scope, callback);
            return;
        }
        Dialog();
        IsLoggedIn = true;
        UserId = LocalUserId;
        if (!Permissions.Contains("public_profile")) Permissions.Add("public_profile");
        foreach (var p in (scope ?? "").Split(',').Select(s => s.Trim()))
            if (p.Length > 0 && !Permissions.Contains(p) && (p != "publish_actions" || PublishGranted)) Permissions.Add(p);
        var result = new FBResult();
        result.Text = JsonSerializer.Serialize(new { is_logged_in = IsLoggedIn, user_id = UserId, granted_permissions = Permissions });
        callback?.Invoke(result);
    }

    public static void AnswerDialog()
    {
        var dialog = _openDialog;
        _openDialog = null;
        dialog?.Invoke();
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = "";
        Permissions.Clear();
    }

    /// <summary>
    /// GET "…/picture…": Texture; other GETs ("/me", "/me?fields=…"): {"id","name"}.
    /// POST: counted, needs "publish_actions"; Text {"id"}.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        var result = new FBResult();
        if (!IsLoggedIn) result.Error = "No active session";
        else if (method == HttpMethod.POST)
        {
            if (!Permissions.Contains("publish_actions")) result.Error = "(#200) The user hasn't authorized the application to perform this action";
            else
            {
                result.Text = JsonSerializer.Serialize(new { id = UserId + "_" + ++_posts });
            }
        }
        else if (query.Contains("/picture")) result.Texture = new Texture2D(50, 50);
        else result.Text = JsonSerializer.Serialize(new { id = UserId, name = LocalUserName });
        callback?.Invoke(result);
    }

    /// <summary>The request dialog: goes to the friends named in "to", else to Friends (less excludeIds, at most maxRecipients). Text: {"request","to"}.</summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
                                  int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        var result = new FBResult();
        if (!IsLoggedIn) result.Error = "No active session";
        else
        {
            Dialog();
            var friends = to ?? Friends.Where(f => excludeIds == null || !excludeIds.Contains(f)).Take(maxRecipients ?? int.MaxValue).ToArray();
            Requests.Add(friends);
            result.Text = JsonSerializer.Serialize(new { request = Requests.Count.ToString(), to = friends });
        }
        callback?.Invoke(result);
    }

    /// <summary>A dialog covers the game and goes away again.</summary>
    private static void Dialog()
    {
        _onHideUnity?.Invoke(false);
        _onHideUnity?.Invoke(true);
    }
}
