/*
 * Outcome of one REST request: the HTTP status code, or the error text when none came back.
 */
public class RESTStatus
{
    public int StatusCode;
    public string Error;

    public bool IsSuccess
    {
        get { return Error == null && StatusCode >= 200 && StatusCode < 300; }
    }

    public override string ToString()
    {
        return Error == null ? "HTTP " + StatusCode : "HTTP " + StatusCode + ": " + Error;
    }
}
