/// <summary>
/// Checks what anonymous visitors and newly signed-up users see: the newest song on the home page,
/// the information pages, the song list with a user's playlists, search, sign-up validation, the
/// user-name check and the forgotten-password form.
/// </summary>
[Collection("site")]
public class VisitorTests
{
    [Fact]
    public void HomeShowsTheNewestSong()
    {
        var admin = Browser.Admin();
        admin.AddSong("Ann");
        var newest = admin.AddSong("Bo");
        // Two songs are added so the home page must pick the later one; the text newest - Bo
        // checks the title and the singer together.
        Assert.Contains(newest + " - Bo", new Browser().Get("/"));
    }

    [Fact]
    public void InformationPagesAnswer()
    {
        var visitor = new Browser();
        foreach (var page in new[] { "Categories", "TopSingers", "Demo" })
            Assert.Contains("<h2>", visitor.Get("/Home/" + page));
    }

    [Fact]
    public void SongsAreListedNewestFirstWithTheUsersPlaylists()
    {
        var admin = Browser.Admin();
        var older = admin.AddSong("Ann");
        var newer = admin.AddSong("Bo");
        var user = Browser.NewUser(out _);
        var playlist = user.AddPlaylist();
        var page = user.Get("/Home/Playlist");
        // InRange requires the newer song to appear at or after index 0 and no later than the
        // older one. If either song is missing, IndexOf gives -1 and the check fails.
        Assert.InRange(page.IndexOf(newer), 0, page.IndexOf(older));
        Assert.Contains("<option>" + playlist + "</option>", page);
        // The admin has no playlists, so the page must show no option elements.
        Assert.DoesNotContain("<option>", admin.Get("/Home/Playlist"));
    }

    [Fact]
    public void SearchFindsSongsByPartOfTheirNameOrBySinger()
    {
        var singer = Site.Name("singer");
        var song = Browser.Admin().AddSong(singer);
        var visitor = new Browser();
        // song[1..] drops the first character, so only a partial name match can find the song.
        Assert.Contains(song, visitor.Get("/Home/Search?srch=" + song[1..]));
        Assert.Contains(song, visitor.Get("/Home/Search?srch=" + singer));
        // An empty search term must return no audio elements.
        Assert.DoesNotContain("<audio", visitor.Get("/Home/Search?srch="));
    }

    [Fact]
    public void SignUpStoresThePictureAndRefusesDifferingPasswordsAndTakenNames()
    {
        Browser.NewUser(out var name);
        Assert.True(Site.Stored("Images", name + ".png"));
        var visitor = new Browser();
        // The passwords a and b differ, so sign-up must fail.
        Assert.Contains("<p>Failed</p>", visitor.Post("/Home/SignUpUser", "UserName", Site.Name("u"), "email", "e", "pass", "a", "cpass", "b", "file", "x.png"));
        var notes = Site.Name("u");
        // A .txt picture is refused and must not be stored in Images.
        Assert.Contains("<p>Failed</p>", visitor.Post("/Home/SignUpUser", "UserName", notes, "email", "e", "pass", "a", "cpass", "a", "file", notes + ".txt"));
        Assert.False(Site.Stored("Images", notes + ".txt"));
        // Reusing an existing name returns Exists instead of Failed.
        Assert.Contains("<p>Exists</p>", visitor.Post("/Home/SignUpUser", "UserName", name, "email", "e", "pass", "a", "cpass", "a", "file", "x.png"));
    }

    [Fact]
    public void CheckUserNameTellsWhetherANameIsTaken()
    {
        Browser.NewUser(out var name);
        // The response body is exactly true or false.
        Assert.Equal("true", new Browser().Get("/Home/CheckUserName?UserName=" + name));
        Assert.Equal("false", new Browser().Get("/Home/CheckUserName?UserName=" + Site.Name("u")));
    }

    [Fact]
    public void ForgotPasswordRefusesAnUnknownUserAndAMailItHasNoServerFor()
    {
        Browser.NewUser(out var name);
        var visitor = new Browser();
        Assert.Contains("<p>Invalid</p>", visitor.Post("/User/ForgotPassword", "Username", Site.Name("u")));
        // An existing user is refused as well; the test's name ties this to the site having no
        // mail server.
        Assert.Contains("<p>Invalid</p>", visitor.Post("/User/ForgotPassword", "Username", name));
    }
}
