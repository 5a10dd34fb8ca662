/*
 * Builds the song list that HomeController.Playlist shows, by reading Songs and copying it in
 * reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORVEREL.Models
{
    public class Home:Models.IHome
    {
        MusicEntitiesA entity = new MusicEntitiesA();
        public List<Song> Playlist()
        {
            int x = entity.Songs.ToList().Count();
            
            List<Song> l = new List<Song>();
            // With three songs, i takes the values 2, 1 and 0.
            for(int i = x-1; i > -1; i-- )
            {
                l.Add(entity.Songs.ToList().ElementAt(i));
            }
            return l;
        }


    }
}
