/// <summary>
/// Drives the running site over HTTP as the admin, as new users and as anonymous visitors. It
/// covers the layout's stylesheet, sign-in, adding, updating and deleting songs, contact messages
/// and user deletion, and checks that admin actions without a session change nothing. Test data
/// gets unique names from Site.Name, so assertions on shared listings only match rows this test
/// created.
/// </summary>
[Collection("site")]
public class AdminTests
{
    [Fact]
    public void AboutIsServedWithTheLayoutAndItsStylesheet()
    {
        var visitor = new Browser();
        var page = visitor.Get("/Home/About");
        Assert.Contains("<h2>About</h2>", page);
        // The ~/Content/css bundle must render as a link to the resolved Site.css path, and that
        // stylesheet must contain a body rule.
        Assert.Contains("<link href=\"/Content/Site.css\"", page);
        Assert.Contains("body", visitor.Get("/Content/Site.css"));
    }

    [Fact]
    public void AdminAndUsersSignInToTheirPagesAndAWrongPasswordIsRefused()
    {
        // Landing on /Admin/AddSongs after redirects shows that the admin account reached its own
        // page, while NewUser asserts that ordinary users land on /User/UserPlaylist.
        Assert.Equal("/Admin/AddSongs", Browser.Admin().Path);
        Browser.NewUser(out var name);
        // The name exists, so the Failed page can only come from the wrong password.
        Assert.Contains("<p>Failed</p>", new Browser().Post("/Home/SignInUser", "Username", name, "Password", "wrong"));
    }

    [Fact]
    public void AdminAddsUpdatesAndDeletesASong()
    {
        var admin = Browser.Admin();
        var song = admin.AddSong("Ann");
        // Stored compares file contents with Browser.Bytes rather than file names, so it finds the
        // upload whatever name the server stored it under.
        Assert.True(Site.Stored("Songs", song + ".mp3"));
        Assert.Contains(song + " - Ann", admin.Get("/Admin/Main"));
        Assert.Contains(song, admin.Get("/Admin/UpdateNew"));

        var renamed = Site.Name("s");
        // Update takes the old name, a new name, a singer and a new file. Afterwards the new file
        // must be stored, Main must list the new name with singer Bo, and UpdateNew must no longer
        // list the old name.
        Assert.Contains("<p>Success</p>", admin.Post("/Admin/Update", "OldName", song, "NewName", renamed, "SingerName", "Bo", "file", renamed + ".mp3"));
        Assert.True(Site.Stored("Songs", renamed + ".mp3"));
        Assert.Contains(renamed + " - Bo", admin.Get("/Admin/Main"));
        Assert.DoesNotContain(song, admin.Get("/Admin/UpdateNew"));

        // Delete by name is a plain GET request, and the song must then vanish from both admin
        // listings.
        Assert.Contains("<p>Success</p>", admin.Get("/Admin/Delete?SongName=" + renamed));
        Assert.DoesNotContain(renamed, admin.Get("/Admin/DeleteSongs"));
        Assert.DoesNotContain(renamed, admin.Get("/Admin/UpdateNew"));
    }

    [Fact]
    public void UpdateAndDeleteOfAMissingSongFail()
    {
        var admin = Browser.Admin();
        var missing = Site.Name("s");
        // A name from Site.Name was never added, so both update and delete must answer with a Fail
        // page and not an error status, which Fetch would throw on.
        Assert.Contains("<p>Fail</p>", admin.Post("/Admin/Update", "OldName", missing, "NewName", "x", "SingerName", "x", "file", "x.mp3"));
        Assert.Contains("<p>Fail</p>", admin.Get("/Admin/Delete?SongName=" + missing));
    }

    [Fact]
    public void AMessageFromContactIsListedForTheAdminUntilDeleted()
    {
        var text = Site.Name("m");
        // The contact form is posted by an anonymous visitor; the admin's Emails page then shows
        // the name, address and message together.
        Assert.Contains("<p>Success</p>", new Browser().Post("/Home/EmailAdmin", "Name", "Ann", "Email1", "ann@example.org", "Message", text));
        var admin = Browser.Admin();
        var page = admin.Get("/Admin/Emails");
        Assert.Contains("Ann ann@example.org: " + text, page);
        // Link returns the first href after the message text, which this test follows as the
        // message's delete link.
        Assert.DoesNotContain(text, admin.Get(Browser.Link(page, text)));
    }

    [Fact]
    public void ADeletedUserIsNoLongerListedAndCannotSignIn()
    {
        Browser.NewUser(out var name);
        var admin = Browser.Admin();
        // The first link after the user's name on ViewUsers is followed as the delete link, and
        // the page it returns must no longer list the name.
        Assert.DoesNotContain(name, admin.Get(Browser.Link(admin.Get("/Admin/ViewUsers"), name)));
        // pw is the password NewUser set, so the refusal comes from the deletion.
        Assert.Contains("<p>Failed</p>", new Browser().Post("/Home/SignInUser", "Username", name, "Password", "pw"));
    }

    [Fact]
    public void WithoutASessionNothingIsDeletedOrUploaded()
    {
        var admin = Browser.Admin();
        var song = admin.AddSong("Ann");
        Browser.NewUser(out var name);
        var visitor = new Browser();
        // A visitor with no session replays the admin's delete-user link, deletes a song and
        // uploads a file. The last request must end at sign-in, and the user, the song and the
        // file must all be left as they were.
        visitor.Get(Browser.Link(admin.Get("/Admin/ViewUsers"), name));
        visitor.Get("/Admin/Delete?SongName=" + song);
        var upload = Site.Name("s");
        visitor.Post("/Admin/Save", "SingerName", "Eve", "file", upload + ".mp3");
        Assert.Equal("/Home/SignIn", visitor.Path);
        Assert.Contains(name, admin.Get("/Admin/ViewUsers"));
        Assert.Contains(song, admin.Get("/Admin/DeleteSongs"));
        Assert.False(Site.Stored("Songs", upload + ".mp3"));
    }
}
