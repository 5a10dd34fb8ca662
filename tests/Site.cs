using System.Diagnostics;
using System.Net;
using System.Text;

// Runs ./serve on a port of its own for the whole run; every test class shares it, one test at a time.
public class Site : IDisposable
{
    public const string Address = "http://127.0.0.1:18080";
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    static readonly string Run = Guid.NewGuid().ToString("N")[..8];
    static int count;
    readonly Process serve = Process.Start("bash", new[] { Path.Combine(Root, "serve"), "18080" });

    public Site()
    {
        for (var i = 0; i < 180; i++, Thread.Sleep(1000))
            try { if (new HttpClient().GetAsync(Address + "/Home/About").Result.IsSuccessStatusCode) return; }
            catch (AggregateException) { }
        throw new TimeoutException("the site did not answer");
    }

    public void Dispose() => serve.Kill(true);

    // A name of this run, never a prefix of another.
    public static string Name(string kind) => kind + Run + Interlocked.Increment(ref count) + "z";

    // Whether a file in the folder holds what Browser.Post uploaded under the given name.
    public static bool Stored(string folder, string file) =>
        Directory.GetFiles(Path.Combine(Root, "src", folder)).Any(f => File.ReadAllBytes(f).SequenceEqual(Browser.Bytes(file)));
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

// A visitor with cookies, as a browser keeps them; Path is where the last request ended after redirects.
public class Browser
{
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Site.Address) };
    public string Path = "";

    public static byte[] Bytes(string file) => Encoding.UTF8.GetBytes("content of " + file);

    public HttpResponseMessage Fetch(string url, HttpContent form = null)
    {
        var response = (form == null ? http.GetAsync(url) : http.PostAsync(url, form)).Result;
        response.EnsureSuccessStatusCode();
        Path = response.RequestMessage!.RequestUri!.AbsolutePath;
        return response;
    }

    public string Get(string url) => Fetch(url).Content.ReadAsStringAsync().Result;

    // Posts name, value pairs as a multipart form; the value of "file" is the name of an uploaded file.
    public string Post(string url, params string[] fields)
    {
        var form = new MultipartFormDataContent();
        for (var i = 0; i < fields.Length; i += 2)
            if (fields[i] == "file") form.Add(new ByteArrayContent(Bytes(fields[i + 1])), "file", fields[i + 1]);
            else form.Add(new StringContent(fields[i + 1]), fields[i]);
        return Fetch(url, form).Content.ReadAsStringAsync().Result;
    }

    // The first link on the page after the given text.
    public static string Link(string page, string after)
    {
        Assert.Contains(after, page);
        return Regex.Match(page[page.IndexOf(after)..], "href=\"([^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
    }

    public string SongId(string song) => Regex.Match(Get("/Home/Search?srch=" + song), @"GetAudioFile/(\d+)").Groups[1].Value;

    public static Browser Admin()
    {
        var admin = new Browser();
        admin.Post("/Home/SignInUser", "Username", "admin", "Password", "<ADMIN_PASSWORD>");
        return admin;
    }

    public string AddSong(string singer)
    {
        var song = Site.Name("s");
        Assert.Contains("<p>Success</p>", Post("/Admin/Save", "SingerName", singer, "file", song + ".mp3"));
        return song;
    }

    public static Browser NewUser(out string name)
    {
        var user = new Browser();
        name = Site.Name("u");
        user.Post("/Home/SignUpUser", "UserName", name, "email", name + "@example.org", "pass", "pw", "cpass", "pw", "file", name + ".png");
        user.Post("/Home/SignInUser", "Username", name, "Password", "pw");
        Assert.Equal("/User/UserPlaylist", user.Path);
        return user;
    }

    public string Id() => Regex.Match(Get("/User/AddPlaylistForm"), "name=\"UserId\" type=\"hidden\" value=\"(\\d+)\"").Groups[1].Value;

    public string AddPlaylist(string image = null, string id = null)
    {
        var name = Site.Name("p");
        Post("/User/AddPlaylist", "Playlist1", name, "UserId", id ?? Id(), "file", image ?? name + ".png");
        return name;
    }
}
