// Stand-in for the outside content filter server, which can't be had here: a small HTTP server on
// this machine that answers POST .../content/item/filter. It checks the posted "content" against
// the word list it is given (case-insensitive, anywhere in the text) and answers with the matches
// and the content with each match starred out, the reply shape that CSServices.FilterResult reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ContentFilterServer : IDisposable
{
    readonly HttpListener m_Listener = new HttpListener();
    readonly Regex m_Words;

    /// <summary>Listens on prefix (such as "http://localhost:8765/") until disposed.</summary>
    public ContentFilterServer(string prefix, IEnumerable<string> words)
    {
        var list = words.Select(w => w.Trim()).Where(w => w.Length > 0).Select(Regex.Escape).ToArray();
        m_Words = new Regex(list.Length == 0 ? "(?!)" : string.Join("|", list), RegexOptions.IgnoreCase);
        m_Listener.Prefixes.Add(prefix);
        m_Listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    /// <summary>Starts the server at the endpoint that Config/Services names, with the words of a file.</summary>
    public static ContentFilterServer StartFromSettings(string wordFile)
    {
        string endpoint = ConfigInfoFramework.LoadString("Config/Services", "ContentFilterEndpoint");
        return new ContentFilterServer(endpoint, File.ReadAllLines(wordFile));
    }

    void Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try { context = m_Listener.GetContext(); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string reply = "{}";
            try
            {
                context.Response.StatusCode = 404;
                if (context.Request.Url.AbsolutePath.EndsWith("/content/item/filter"))
                {
                    reply = JsonConvert.SerializeObject(Filter((string)JObject.Parse(body)["content"]));
                    context.Response.StatusCode = 200;
                }
            }
            catch (Exception e)
            {
                reply = JsonConvert.SerializeObject(new { error = e.Message });
                context.Response.StatusCode = 400;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    object Filter(string content)
    {
        var matches = m_Words.Matches(content ?? "").Cast<Match>().ToList();
        return new
        {
            matches = matches.Select(m => new { start = m.Index, length = m.Length, matched = m.Value, root = m.Value.ToLowerInvariant(), severity = "high", type = "Vulgarity", locale = "en", quality = 1.0 }),
            replacement = m_Words.Replace(content ?? "", m => new string('*', m.Length)),
        };
    }

    public void Dispose()
    {
        m_Listener.Stop();
        m_Listener.Close();
    }
}
