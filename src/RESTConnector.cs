/*
 * Posts a JSON body to a REST endpoint and hands the parsed JSON reply, with the request's status,
 * to the caller. The call waits for the reply, so the callback runs before PostJSON returns.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

public class RESTConnector
{
    private static RESTConnector s_Instance;
    private readonly HttpClient m_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    public static RESTConnector Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new RESTConnector();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// A reply that is not a success, or that does not parse, gives default(T).
    /// </summary>
    public void PostJSON<T>(string endpoint, Dictionary<string, object> body, Action<T, RESTStatus> onComplete, Dictionary<string, string> headers = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, endpoint);
        request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        if (headers != null)
        {
            foreach (var header in headers)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
        }

        RESTStatus status = new RESTStatus();
        T result = default(T);
        try
        {
            HttpResponseMessage response = m_Client.Send(request);
            status.StatusCode = (int)response.StatusCode;
            string text = response.Content.ReadAsStringAsync().Result;
            if (status.IsSuccess)
            {
                result = JsonConvert.DeserializeObject<T>(text);
            }
        }
        catch (Exception e)
        {
            status.Error = e.Message;
        }
        onComplete(result, status);
    }
}
