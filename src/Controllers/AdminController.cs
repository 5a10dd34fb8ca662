/*
 * Admin pages for a song catalogue: listing, adding, replacing and deleting songs, and listing and
 * deleting users and emails, all through the one MusicEntitiesA context the controller holds. Each
 * action first sends the visitor to Home/SignIn when Session["uname"] is null, and most also do so
 * when it is an empty string. Uploaded files are written under ~/Songs, and the stored song name
 * is the file name less its last four characters. List pages reverse the table order so the last
 * row comes first.
 */
using TORVEREL.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace TORVEREL.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// Shared by all actions of one controller instance; changes reach the database only when
        /// SaveChanges is called.
        /// </summary>
        MusicEntitiesA ent = new MusicEntitiesA();
        public ActionResult Main()
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            // Loads every song and takes the last one in query order; the view gets null when
            // there are no songs.
            Song song1 = ent.Songs.ToList().LastOrDefault();
            return View(song1);
        }
        [HttpPost]
        public ActionResult Save(Song song)
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            // Takes the first uploaded file; Path.GetFileName drops any client-side folders, so
            // the file is saved directly under ~/Songs.
            HttpPostedFileBase file = Request.Files[0];
            string fileName = Path.GetFileName(file.FileName);
            file.SaveAs(Server.MapPath("~/Songs/" + fileName));
            song.FileName = fileName;
            // Cuts the last four characters, so "track.mp3" gives "track"; a name shorter than
            // four characters makes Remove throw, and nothing here catches it.
            song.SongName = fileName.Remove(fileName.Length - 4);
            ent.Songs.Add(song);
            ent.SaveChanges();
            ViewBag.Add = "Success";
            return View("AddSongs");
        }
        public ActionResult Update(string OldName, string NewName, string SingerName)
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            HttpPostedFileBase file = Request.Files[0];
            try
            {
                // First throws when no song has a SongName equal to OldName, and the catch then
                // reports "Fail"; because the lookup comes before SaveAs, no file is written in
                // that case.
                Song song = ent.Songs.First(x => x.SongName.Equals(OldName));
                string fileName = Path.GetFileName(file.FileName);
                file.SaveAs(Server.MapPath("~/Songs/" + fileName));
                // The song takes its new name from the uploaded file, trimmed by four characters
                // the same way as in Save.
                song.SongName = fileName.Remove(fileName.Length - 4);
                song.SingerName = SingerName;
                song.FileName = fileName;
                ent.SaveChanges();
                ViewBag.Update = "Success";
                return View("UpdateSongs");
            }
            catch (Exception)
            {
                ViewBag.Update = "Fail";
                return View("UpdateSongs");
            }
        }
        public ActionResult Delete(string SongName)
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            try
            {
                // A failure in the lookup or the save lands in the catch, which renders
                // DeleteSongs with no model.
                Song song = ent.Songs.First(x => x.SongName.Equals(SongName));
                ent.Songs.Remove(song);
                ent.SaveChanges();
                ViewBag.Delete = "Success";
                int num = ent.Songs.ToList().Count();
                List<Song> song2 = new List<Song>();
                // Walks the indexes from num - 1 down to 0, so with three songs the list holds the
                // third row, then the second, then the first.
                for (int i = num - 1; i > -1; i--)
                {
                    song2.Add(ent.Songs.ToList().ElementAt(i));
                }
                return View("DeleteSongs", song2);
            }
            catch (Exception)
            {
                ViewBag.Delete = "Fail";
                return View("DeleteSongs");
            }
        }
        public ActionResult DeleteEmail(int id)
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            try
            {
                // An unknown id makes First throw; in both outcomes the visitor is redirected to
                // Emails.
                Email em = ent.Emails.First(x => x.Id == id);
                ent.Emails.Remove(em);
                ent.SaveChanges();
                ViewBag.Email = "Success";
                return RedirectToAction("Emails");
            }
            catch (Exception)
            {
                ViewBag.Email = "Fail";
                return RedirectToAction("Emails");
            }
        }
        public ActionResult DeleteUser(int id)
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            try
            {
                User us = ent.Users.First(x => x.Id == id);
                // The user's playlists are marked for removal along with the user, and a single
                // SaveChanges commits all of them together.
                List<Playlist> pla = ent.Playlists.Where(y => y.UserId == id).ToList();
                foreach(Playlist p in pla)
                {
                    ent.Playlists.Remove(p);
                }
                ent.Users.Remove(us);
                ent.SaveChanges();
                ViewBag.User = "Success";
                return RedirectToAction("ViewUsers");
            }
            catch (Exception)
            {
                ViewBag.User = "Fail";
                return RedirectToAction("ViewUsers");
            }
        }
        public ActionResult AddSongs()
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            return View();
        }
        public ActionResult UpdateSongs(string SongName)
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            // Stores the chosen song name in the session so that a later request can read it back.
            Session["SName"] = SongName;
            return View();
        }
        public ActionResult DeleteSongs()
        {
            // Only a null session name redirects here; an empty string passes through.
            if (Session["uname"] == null)
                return RedirectToAction("SignIn", "Home");
            int num = ent.Songs.ToList().Count();
            List<Song> song = new List<Song>();
            for (int i = num - 1; i > -1; i--)
            {
                song.Add(ent.Songs.ToList().ElementAt(i));
            }
            return View(song);
        }
        public ActionResult ViewUsers()
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            int num = ent.Users.ToList().Count();
            List<User> us = new List<User>();
            // Same reversal as in Delete: the last rows come first.
            for (int i = num - 1; i > -1; i--)
            {
                us.Add(ent.Users.ToList().ElementAt(i));
            }
            return View(us);
        }
        public ActionResult Emails()
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            int num = ent.Emails.ToList().Count();
            List<Email> em = new List<Email>();
            for (int i = num - 1; i > -1; i--)
            {
                em.Add(ent.Emails.ToList().ElementAt(i));
            }
            return View(em);
        }
        public ActionResult UpdateNew()
        {
            if (Session["uname"] == null || Session["uname"].Equals(""))
                return RedirectToAction("SignIn", "Home");
            int num = ent.Songs.ToList().Count();
            List<Song> song = new List<Song>();
            for (int i = num - 1; i > -1; i--)
            {
                song.Add(ent.Songs.ToList().ElementAt(i));
            }
            return View(song);
        }
    }
}
