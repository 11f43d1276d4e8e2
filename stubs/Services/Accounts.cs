// Stand-in for the online account and store services (sign-in, creature sessions, print store
// access), which can't be had here: a local player is signed in with made-up ids, each session
// gets a new id, and the print store grants access at the order page that the setting
// PrintStoreOrderPage of Resources/Config/Services names.
using System;
using Newtonsoft.Json;

public class DWServices
{
    public static DWServices Instance { get; } = new DWServices();

    public string Username { get; private set; } = string.Empty;
    public string UnoID { get; private set; } = string.Empty;
    public string SessionID { get; private set; } = string.Empty;
    public bool IsAuthorized { get; private set; }

    public void AuthorizeOrCreate(Action<bool> onComplete)
    {
        Username = Environment.UserName;
        UnoID = Guid.NewGuid().ToString("N");
        IsAuthorized = true;
        onComplete(true);
    }

    public void StartSession(CreatureRecipe recipe, string creatorName, Action<RESTStatus> onComplete)
    {
        SessionID = Guid.NewGuid().ToString("N");
        onComplete(new RESTStatus { StatusCode = 200 });
    }

    // The recipe as JSON, part slots by name.
    public string SerializeCreatureForDW(CreatureRecipe recipe)
    {
        return JsonConvert.SerializeObject(recipe);
    }
}

public class VMServices
{
    public static VMServices Instance { get; } = new VMServices();

    public class AccessResponse
    {
        public bool status;
        public string url;
    }

    public void Authorize(Action<AccessResponse, RESTStatus> onComplete, CreatureRecipe recipe)
    {
        onComplete(new AccessResponse { status = true, url = ConfigInfoFramework.LoadString("Config/Services", "PrintStoreOrderPage") }, new RESTStatus { StatusCode = 200 });
    }
}
