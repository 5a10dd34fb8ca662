[Collection("site")]
public class UserTests
{
    [Fact]
    public void FavouritesAreAddedAndRemoved()
    {
        var admin = Browser.Admin();
        var first = admin.AddSong("Ann");
        var second = admin.AddSong("Bo");
        var user = Browser.NewUser(out var name);
        user.Get($"/Home/AddtoFav?name={first}&uname={name}");
        var page = user.Get($"/Home/AddtoFav?name={second}&uname={name}");
        Assert.Equal("/User/UserPlaylist", user.Path);
        Assert.Contains(first, page);
        page = user.Get(Browser.Link(page, second));
        Assert.Contains(first, page);
        Assert.DoesNotContain(second, page);
    }

    [Fact]
    public void APlayedSongIsTheUploadedFile()
    {
        var admin = Browser.Admin();
        var song = admin.AddSong("Ann");
        var response = new Browser().Fetch("/User/GetAudioFile/" + admin.SongId(song));
        Assert.Equal("audio/mpeg", response.Content.Headers.ContentType!.MediaType);
        Assert.Equal(Browser.Bytes(song + ".mp3"), response.Content.ReadAsByteArrayAsync().Result);
    }

    [Fact]
    public void APlaylistIsItsOwnersAndHoldsTheSongsPutInIt()
    {
        var admin = Browser.Admin();
        var first = admin.AddSong("Ann");
        var second = admin.AddSong("Bo");
        var user = Browser.NewUser(out _);
        var playlist = user.AddPlaylist();
        Assert.True(Site.Stored("Images", playlist + ".png"));
        Assert.Contains("/Images/" + playlist + ".png", user.Get("/User/Playlists"));
        Assert.DoesNotContain(playlist, Browser.NewUser(out _).Get("/User/Playlists"));

        user.Post("/User/AddtoCategory", "play", user.SongId(first), "playname", playlist);
        user.Post("/User/AddtoCategory", "play", user.SongId(second), "playname", playlist);
        var page = user.Get("/User/CategorizedPlaylist?PName=" + playlist);
        Assert.Contains(first, page);
        page = user.Get(Browser.Link(page, second));
        Assert.Equal("/User/Playlists", user.Path);
        page = user.Get("/User/CategorizedPlaylist?PName=" + playlist);
        Assert.Contains(first, page);
        Assert.DoesNotContain(second, page);

        Assert.DoesNotContain(playlist, user.Get("/User/DelCatPlaylist?PDel=" + playlist));
    }

    [Fact]
    public void AdminAndUserPagesWithoutASessionGoToSignIn()
    {
        var visitor = new Browser();
        foreach (var page in new[] { "Admin/Main", "Admin/AddSongs", "Admin/UpdateNew", "Admin/DeleteSongs", "Admin/ViewUsers", "Admin/Emails",
                                     "User/UserPlaylist", "User/Playlists", "User/AddPlaylistForm", "User/CategorizedPlaylist" })
        {
            visitor.Get("/" + page);
            Assert.Equal("/Home/SignIn", visitor.Path);
        }
    }
}
