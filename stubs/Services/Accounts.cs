// Stand-in for the online account and store services (sign-in, creature sessions, print store
// access), which can't be had here: nobody is signed in, no session starts and the store refuses.
using System;
using Newtonsoft.Json;

public class DWServices
{
    public static DWServices Instance { get; } = new DWServices();

    public string Username { get { return string.Empty; } }
    public string UnoID { get { return string.Empty; } }
    public string SessionID { get { return string.Empty; } }
    public bool IsAuthorized { get { return false; } }

    public void AuthorizeOrCreate(Action<bool> onComplete) { onComplete(false); }

    public void StartSession(CreatureRecipe recipe, string creatorName, Action<RESTStatus> onComplete)
    {
        onComplete(new RESTStatus { Error = "No account service" });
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
        onComplete(new AccessResponse { status = false }, new RESTStatus { Error = "No store service" });
    }
}
