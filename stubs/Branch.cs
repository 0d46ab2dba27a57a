// Plain stand-in for Branch's deep-link SDK, a service this machine cannot reach. The link that
// opened the game is read from the environment variable BRANCH_LINK, as key=value pairs joined by &.
using System;
using System.Collections.Generic;
using System.Text.Json;

public static class Branch
{
    /// <summary>Calls back at once with the link's pairs as its control parameters.</summary>
    public static void initSession(Action<BranchUniversalObject, BranchLinkProperties, string> callback)
    {
        BranchLinkProperties link = new BranchLinkProperties();
        foreach (string pair in (Environment.GetEnvironmentVariable("BRANCH_LINK") ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] keyValue = pair.Split('=', 2);
            link.controlParams[keyValue[0]] = keyValue.Length > 1 ? keyValue[1] : "";
        }
        Console.WriteLine("Branch.initSession " + link.ToJsonString());
        callback(new BranchUniversalObject(), link, null);
    }
}

public class BranchUniversalObject
{
    public string ToJsonString() => JsonSerializer.Serialize(this);
}

public class BranchLinkProperties
{
    public Dictionary<string, string> controlParams { get; } = new Dictionary<string, string>();

    public string ToJsonString() => JsonSerializer.Serialize(this);
}
