/*
 * Playlist owned by one user through UserId; SongsName holds song names joined by commas.
 */
namespace TORVEREL.Models
{
    public class Playlist
    {
        public int Id { get; set; }
        public string Playlist1 { get; set; }
        public string SongsName { get; set; }
        public int UserId { get; set; }
        public string Image { get; set; }
        public virtual User User { get; set; }
    }
}
