/*
 * Declares one operation that returns a list of songs as a playlist.
 */
using System.Collections.Generic;

namespace TORVEREL.Models
{
    public interface IHome
    {
        List<Song> Playlist();
    }
}
