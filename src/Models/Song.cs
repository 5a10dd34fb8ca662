/*
 * A song record: its id, title, singer name and stored file name.
 */
namespace TORVEREL.Models
{
    public class Song
    {
        public int Id { get; set; }
        public string SongName { get; set; }
        public string SingerName { get; set; }
        public string FileName { get; set; }
    }
}
