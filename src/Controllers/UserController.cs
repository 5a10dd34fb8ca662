/*
 * Handles pages for signed-in users: favourites, audio downloads, playlists, removing songs and
 * emailing a forgotten password. It relies on the session keys uname and UId set by
 * HomeController.SignInUser. CategorizedPlaylist stores the open playlist's name in
 * Session["PName"], and DeleteCategorized reads it later, so a playlist must be opened before
 * songs can be removed from it. Favourites and playlist contents are both strings of song names
 * joined by commas. Removing a song splits the string, blanks every entry equal to the name and
 * joins the rest back together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TORVEREL.Models;

namespace TORVEREL.Controllers
{
    public class UserController : Controller
    {
        /// <summary>
        /// A new context is created with each controller instance.
        /// </summary>
        MusicEntitiesA ent = new MusicEntitiesA();
        
        public ActionResult UserPlaylist( )
        {
            if (Session["uname"] == null)
                return RedirectToAction("SignIn", "Home");

            String a = (String)Session["uname"];

            try
            {
                // An empty user name also sends the visitor back to sign-in.
                if (a.Length == 0)
                {
                    return Redirect("/Home/SignIn");
                }
            }
            catch (Exception e) { }

            string uname = (String)Session["uname"];
            User u = ent.Users.First(x => x.Username.Equals(uname));
            string[] fvrt = null;
          
            // A user with no favourites gets the view without a model.
            if(u.Favourites == null)
            {
                return View();
            }else
            fvrt = u.Favourites.Split(',');

            // A Favourites value of "A,B" becomes the list ["A","B"].
            return View(fvrt.ToList());

        }
        [HttpGet]
        public ActionResult GetAudioFile(int id)
        {
           // Finds the song by id, reads its whole file from ~/Songs into memory and returns it as
           // audio/mpeg under the stored file name.
           Song s= ent.Songs.First(x =>x.Id==id);

            string path = Server.MapPath("~/Songs/"+s.FileName);
            // The bytes are copied into data before the stream closes, so disposing the stream
            // does not affect the returned result.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                BinaryReader reader = new BinaryReader(fs);
                long numBytes = new FileInfo(path).Length;
                byte[] data = reader.ReadBytes((int)numBytes);
                return File(data, "audio/mpeg", s.FileName);
            }
        }

        public ActionResult AddPlaylist(Models.Playlist p)
        {
            // int.Equals(object) is true only when the session holds a boxed int with the same
            // value, so a playlist can only be created for the signed-in user.
            if(Session["uname"] == null || !p.UserId.Equals(Session["UId"]))
                return RedirectToAction("SignIn", "Home");

            HttpPostedFileBase file = Request.Files[0];
            string type = Path.GetExtension(file.FileName).ToLower();
            // Uses the same extension rule as sign-up; a rejected image sends the user back to the
            // form.
            if (!HomeController.Pictures.Contains(type))
                return RedirectToAction("AddPlaylistForm");
            string fileName = Guid.NewGuid() + type;
            file.SaveAs(Server.MapPath("~/Images/" + fileName));
            p.Image = fileName;
            ent.Playlists.Add(p);
            ent.SaveChanges();

            // Rebuilds the user's playlists in memory so the Playlists view can show the new
            // entry.
            List<Models.Playlist> list = new List<Models.Playlist>();
            foreach (Models.Playlist pl in ent.Playlists)
            {

                if (pl.UserId == (int)Session["UId"])
                {
                    list.Add(pl);
                }
            }
            return View("Playlists", list);
        }
        public ActionResult AddPlaylistForm()
        {
            if (Session["uname"] == null)
                return RedirectToAction("SignIn", "Home");

            return View();
        }
        public ActionResult Playlists()
        {
            if (Session["uname"] == null)
                return RedirectToAction("SignIn", "Home");

            List<Models.Playlist> list = new List<Models.Playlist>();
            foreach (Models.Playlist p in ent.Playlists)
            {

                if (p.UserId == (int)Session["UId"])
                {
                    list.Add(p);
                }
            }
            return View(list);
        }
        /// <summary>
        /// play is a song id and playname is one of the current user's playlists; the song's name
        /// is appended to that playlist's comma string.
        /// </summary>
        public ActionResult AddtoCategory(int play,string playname)
        {
            if (Session["uname"] == null)
                return RedirectToAction("SignIn", "Home");

            Song s = ent.Songs.First(x => play == (x.Id));
            int id = (int)Session["UId"];
            Models.Playlist pn = ent.Playlists.First(x => x.Playlist1.Equals(playname) && x.UserId == id);


            try
            {
                                // null gives "Song", and a later addition gives "Song,Other";
                                // duplicates are not checked.
                                if (pn.SongsName == null)
                {
                    pn.SongsName = s.SongName;
                    ent.SaveChanges();
                }
                else
                {
                    pn.SongsName = pn.SongsName + "," + s.SongName;
                    ent.SaveChanges();
                }

                List<Models.Playlist> list = new List<Models.Playlist>();
                foreach (Models.Playlist pl in ent.Playlists)
                {

                    if (pl.UserId == (int)Session["UId"])
                    {
                        list.Add(pl);
                    }
                }

                return View("Playlists", list);
            }
            catch (Exception e) { }
            // Reached only when saving fails, and the view then gets no model.
            return View("Playlists");
        }
        public ActionResult CategorizedPlaylist(string PName)
        {
            if (Session["uname"] == null)
                return RedirectToAction("SignIn", "Home");

            int UId = (int)Session["UId"] ;
            // Remembered so that DeleteCategorized knows which playlist to edit.
            Session["PName"] = PName;
            // If two of the user's playlists share a name, First takes the first one.
            Models.Playlist p = ent.Playlists.First(x => x.UserId.Equals(UId)&& x.Playlist1.Equals(PName));
            string[] songs = null;
            if(p.SongsName == null)
            {
               // An empty playlist renders the view without a model.
               return View();
            }
                songs = p.SongsName.Split(',');
            return View(songs.ToList());

        }
        public ActionResult DelCatPlaylist(string PDel)
        {
            if (Session["uname"] == null)
                return RedirectToAction("SignIn", "Home");

            int UId = (int)Session["UId"];
            // Removes the whole playlist row, then lists what remains for the user.
            Models.Playlist p = ent.Playlists.First(x => x.UserId.Equals(UId) && x.Playlist1.Equals(PDel));
            ent.Playlists.Remove(p);
            ent.SaveChanges();

            List<Models.Playlist> list = new List<Models.Playlist>();
            foreach (Models.Playlist pl in ent.Playlists)
            {

                if (pl.UserId == (int)Session["UId"])
                {
                    list.Add(pl);
                }
            }

            return View("Playlists",list);

        }
        
        public ActionResult DeleteFvrt(string SongName,int UserId)
        {
            // Acts only on the signed-in user's own row.
            if (!UserId.Equals(Session["UId"]))
                return RedirectToAction("SignIn", "Home");
            try { 
            User u = ent.Users.First(x => x.Id == UserId);
            // "A,B,A" with SongName "A" becomes ["","B",""], which is rejoined as "B"; every copy
            // of the name is removed.
            String[] arr = u.Favourites.Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i].Equals(SongName))
                    arr[i] = "";
            }
            // Starting from null means that removing the last song leaves Favourites null, which
            // UserPlaylist shows as an empty list.
            u.Favourites = null;
            for (int i = 0; i < arr.Length; i++)
            {
                if (!arr[i].Equals(""))
                {
                    if (u.Favourites == null)
                        u.Favourites = arr[i];
                    else
                        u.Favourites = u.Favourites + "," + arr[i];
                }
            }

            ent.SaveChanges();
             }
            catch (Exception e) { }
            return RedirectToAction("UserPlaylist");
        }
        public ActionResult Forgot()
        {
            return View();
        }
        /// <summary>
        /// Looks up the user by name, picks an SMTP client by a substring of their email address
        /// and sends them their stored password. All three clients use port 587 with SSL and the
        /// MailPassword app setting. Any failure, including an unknown user, shows Invalid.
        /// </summary>
        public ActionResult ForgotPassword(User u)
        {
            String emailpass = System.Web.Configuration.WebConfigurationManager.AppSettings["MailPassword"];
            
            try
            {
                User use = ent.Users.First(x => x.Username.Equals(u.Username));
               System.Net.Mail.SmtpClient gm = new System.Net.Mail.SmtpClient("smtp.gmail.com", 587);
                gm.Credentials = new System.Net.NetworkCredential("mailer@sender.example", emailpass);
                gm.EnableSsl = true;

               System.Net.Mail.SmtpClient ym = new System.Net.Mail.SmtpClient("smtp.mail.yahoo.com", 587);
                ym.Credentials = new System.Net.NetworkCredential("mailer@sender.example", emailpass);
                ym.EnableSsl = true;

               System.Net.Mail.SmtpClient hm = new System.Net.Mail.SmtpClient("smtp.live.com", 587);
                hm.Credentials = new System.Net.NetworkCredential("mailer@sender.example", emailpass);
                hm.EnableSsl = true;

                // These checks run in order, so an address that contains both "gmail" and "live"
                // goes through the first client; an address matching none of them gets Invalid.
                if (use.Email.Contains("gmail"))
                {
                    gm.Send("noreply@sender.example", use.Email, "MusicMania Password", "Your Password is: " + use.Password);
                }
                else if (use.Email.Contains("yahoo"))
                {
                    ym.Send("noreply@sender.example", use.Email, "MusicMania Password", "Your Password is: " + use.Password);
                }
                else if (use.Email.Contains("hotmail") || use.Email.Contains("live"))
                {
                    hm.Send("noreply@sender.example", use.Email, "MusicMania Password", "Your Password is: " + use.Password);
                }
                else
                {
                    ViewBag.Forgot = "Invalid";
                    return View("Forgot");
                }
                ViewBag.Forgot = "Send";
            }
            catch (Exception e) { ViewBag.Forgot = "Invalid"; }
            return View("Forgot");
        }
        public ActionResult DeleteCategorized(string SongName,int UserId)
        {
            if (!UserId.Equals(Session["UId"]))
                return RedirectToAction("SignIn", "Home");
            // Set by CategorizedPlaylist; without it no playlist matches, First throws, and the
            // catch block skips the change.
            String PName =(string) Session["PName"];
            try
            {
                Models.Playlist p = ent.Playlists.First(x => x.UserId == UserId && x.Playlist1.Equals(PName));
                String[] arr = p.SongsName.Split(',');
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].Equals(SongName))
                        arr[i] = "";
                }
                p.SongsName = null;
                // Uses the same split, blank and rejoin steps as DeleteFvrt, so removing the last
                // song sets SongsName to null.
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!arr[i].Equals(""))
                    {
                        if (p.SongsName == null)
                            p.SongsName = arr[i];
                        else
                            p.SongsName = p.SongsName + "," + arr[i];
                    }
                }
                ent.SaveChanges();
            }
            catch (Exception e) { }
            return RedirectToAction("Playlists");
        }
    }
}
