/// <summary>
/// Exercises features for signed-in users over HTTP: favourites, playback of uploaded songs,
/// playlists with cover images and the songs in them, and the redirect to sign-in when there is no
/// session. Each test creates its own songs, users and playlists under unique names, then checks
/// that a second user cannot see or change them.
/// </summary>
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
        var other = Browser.NewUser(out _);
        // The second user passes the first user's name as uname, which must not put the song into
        // the first user's favourites.
        user.Get($"/Home/AddtoFav?name={first}&uname={name}");
        other.Get($"/Home/AddtoFav?name={second}&uname={name}");
        Assert.DoesNotContain(second, user.Get("/User/UserPlaylist"));
        // Adding a favourite redirects to the user's playlist page, which already shows the first
        // song.
        var page = user.Get($"/Home/AddtoFav?name={second}&uname={name}");
        Assert.Equal("/User/UserPlaylist", user.Path);
        Assert.Contains(first, page);
        // The first href after the second song is used as its remove link. When the other user
        // follows it, the song must stay.
        var remove = Browser.Link(page, second);
        other.Get(remove);
        Assert.Contains(second, user.Get("/User/UserPlaylist"));
        page = user.Get(remove);
        Assert.Contains(first, page);
        Assert.DoesNotContain(second, page);
    }

    [Fact]
    public void APlayedSongIsTheUploadedFile()
    {
        var admin = Browser.Admin();
        var song = admin.AddSong("Ann");
        // An anonymous visitor plays the song by the id found through search; it must be served as
        // audio/mpeg with exactly the bytes AddSong uploaded.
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
        var other = Browser.NewUser(out _);
        // Both users upload a file named cover.png. The image path from the first user's page must
        // serve those bytes and must not appear on the other user's page, so the two uploads end
        // up at different paths.
        var playlist = user.AddPlaylist("cover.png");
        other.AddPlaylist("cover.png");
        var image = Regex.Match(user.Get("/User/Playlists"), "/Images/[^\"]+").Value;
        Assert.Equal(Browser.Bytes("cover.png"), user.Fetch(image).Content.ReadAsByteArrayAsync().Result);
        Assert.DoesNotContain(image, other.Get("/User/Playlists"));
        Assert.DoesNotContain(playlist, other.Get("/User/Playlists"));
        // Posting with the first user's hidden UserId from another session must not add a playlist
        // to the first user.
        Assert.DoesNotContain(other.AddPlaylist(id: user.Id()), user.Get("/User/Playlists"));

        // AddtoCategory takes a song id found through search and the name of the playlist to put
        // it in.
        user.Post("/User/AddtoCategory", "play", user.SongId(first), "playname", playlist);
        user.Post("/User/AddtoCategory", "play", user.SongId(second), "playname", playlist);
        var page = user.Get("/User/CategorizedPlaylist?PName=" + playlist);
        Assert.Contains(first, page);
        // Another user viewing the playlist gets an error status, which EnsureSuccessStatusCode in
        // Fetch turns into HttpRequestException.
        Assert.ThrowsAny<HttpRequestException>(() => other.Get("/User/CategorizedPlaylist?PName=" + playlist));
        // The other user following the remove link leaves the song in place. The owner following
        // it is redirected to /User/Playlists, and the song is gone.
        other.Get(Browser.Link(page, second));
        Assert.Contains(second, user.Get("/User/CategorizedPlaylist?PName=" + playlist));
        page = user.Get(Browser.Link(page, second));
        Assert.Equal("/User/Playlists", user.Path);
        page = user.Get("/User/CategorizedPlaylist?PName=" + playlist);
        Assert.Contains(first, page);
        Assert.DoesNotContain(second, page);

        // Deleting the playlist by name returns a page that no longer lists it.
        Assert.DoesNotContain(playlist, user.Get("/User/DelCatPlaylist?PDel=" + playlist));
    }

    [Fact]
    public void AdminAndUserPagesWithoutASessionGoToSignIn()
    {
        var visitor = new Browser();
        // One visitor that never signs in requests each page, and each one must redirect to
        // /Home/SignIn.
        foreach (var page in new[] { "Admin/Main", "Admin/AddSongs", "Admin/UpdateNew", "Admin/DeleteSongs", "Admin/ViewUsers", "Admin/Emails",
                                     "User/UserPlaylist", "User/Playlists", "User/AddPlaylistForm", "User/CategorizedPlaylist" })
        {
            visitor.Get("/" + page);
            Assert.Equal("/Home/SignIn", visitor.Path);
        }
    }
}
