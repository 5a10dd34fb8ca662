/*
 * Serves the public pages and the account flows: sign-in, sign-up, contact messages, favourites
 * and song search. SignInUser checks the admin login against an app setting first, then looks for
 * a matching Users row. On success it fills the session keys uname, email, img and UId, which the
 * other actions here and in UserController read to decide who is signed in. Favourites are kept on
 * the user row as one string of song names joined by commas. The Playlist action combines the
 * signed-in user's playlist names with the song list from the injected IHome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using TORVEREL.Models;

namespace TORVEREL.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Supplied through the constructor and used only by Playlist.
        /// </summary>
        Models.IHome Ihm;
        MusicEntitiesA entity = new MusicEntitiesA();
        /// <summary>
        /// Allowed image extensions, compared after lower-casing, so "me.PNG" gives ".png" and is
        /// accepted; UserController.AddPlaylist reuses this array.
        /// </summary>
        public static string[] Pictures = { ".jpg", ".jpeg", ".png", ".gif" };
        public HomeController(Models.IHome IH)
        {
            Ihm = IH;
        }
        public ActionResult Index()
        {
            // Loads every song and takes the last one in that list; when there are no songs the
            // view gets a null model.
            return View(entity.Songs.ToList().LastOrDefault());
        }

        public ActionResult About()
        {
            return View();
        }
        public ActionResult Categories()
        {
            return View();
        }
        public ActionResult TopSingers()
        {
            return View();
        }
        public ActionResult Playlist()
        {
            List<string> list = new List<string>();
            foreach (var p in entity.Playlists)
            {
                // When no one is signed in the list stays empty, but the song list is still shown.
                if (Session["UId"] != null)
                {
                    if(p.UserId == (int)Session["UId"])
                    {
                        list.Add(p.Playlist1);
                    
                    }
                }
            }
            ViewBag.list = list;
            return View(Ihm.Playlist());
        }
        public ActionResult SignIn()
        {
            return View();
        }
        [ValidateInput(false)]
        public ActionResult SignInUser(User z)
        {
            // Admin sign-in sets uname to "Admin" and does not set UId.
            if (z.Username.Equals("admin") && z.Password.Equals(WebConfigurationManager.AppSettings["AdminPassword"]))
            {
                Session["uname"] = "Admin";
                return RedirectToAction("AddSongs", "Admin");
            }
            else
            {
                try
                {
                    // First throws when no row matches, and the catch block turns that into the
                    // Failed message.
                    User u = entity.Users.First(x => x.Username.Equals(z.Username) &&
                       x.Password.Equals(z.Password));

                    Session["uname"] = z.Username;
                    Session["email"] = u.Email;
                    Session["img"] = u.Image;
                    Session["UId"] = u.Id;

                    return RedirectToAction("UserPlaylist", "User");

                }
                catch (Exception e)
                {
                    ViewBag.Invalid = "Failed";
                    return View("SignIn");
                }
            }
        }
        public ActionResult SignUp()
        {
            return View();
        }
        [HttpPost]
        public ActionResult SignUpUser(string UserName, string email, string pass, string cpass)
        {
            if (!pass.Equals(cpass))
            {
                ViewBag.Cpass = "Failed";
                return View("SignUp");
            }
            User u = new User();
            HttpPostedFileBase file = Request.Files[0];
            // GetExtension keeps the dot, for example ".jpg".
            string type = Path.GetExtension(file.FileName).ToLower();
            if (!Pictures.Contains(type))
            {
                ViewBag.Cpass = "Failed";
                return View("SignUp");
            }
            // A GUID name keeps two uploads with the same original name from overwriting each
            // other.
            string fileName = Guid.NewGuid() + type;
            // The image is saved before the duplicate check, so a sign-up rejected as Exists still
            // leaves the file on disk.
            file.SaveAs(Server.MapPath("~/Images/" + fileName));
            u.Image = fileName;

            try
            {
                // Any match on username or email means Exists; when nothing matches, First throws
                // and the catch block creates the account.
                User users = entity.Users.First(x => x.Username.Equals(UserName) || x.Email.Equals(email));
                ViewBag.Cpass = "Exists";
                return View("SignUp");
            }
            catch (Exception e)
            {
                u.Username = UserName;
                u.Email = email;
                u.Password = pass;
                entity.Users.Add(u);
                entity.SaveChanges();
                // Renders the SignIn view directly instead of redirecting.
                return View("SignIn");
            }
        }
        public ActionResult Contact()
        {
            return View();
        }
        public ActionResult EmailAdmin(Email e)
        {
            try
            {
                entity.Emails.Add(e);
                entity.SaveChanges();
                ViewBag.Success = "Success";
                return View("Contact");
            }
            catch (Exception d)
            {
                return View("Contact");
            }

        }
        public ActionResult AddtoFav(string name,string uname)
        {
            // Acts only when the signed-in session name equals uname.
            if (Session["uname"] == null || !Session["uname"].Equals(uname))
                return RedirectToAction("SignIn", "Home");
            try
            {
                User us = entity.Users.First(x => x.Username.Equals(uname));


                // First favourite "A" gives "A", and adding "B" then gives "A,B"; a repeated name
                // is appended again.
                if (us.Favourites == null)
                {
                    us.Favourites = name;
                    entity.SaveChanges();
                }
                else
                {
                    us.Favourites = us.Favourites + "," + name;
                    entity.SaveChanges();
                }
            }
            catch (Exception e)
            {

            }
            return Redirect("/User/UserPlaylist");
        }
        public ActionResult Search(string srch)
        {
            return View(entity.Songs.Where(x => x.SongName.Contains(srch) || x.SingerName.Contains(srch)).ToList());
        }

        public ActionResult Demo()
        {
            return View();
        }
        /// <summary>
        /// Fills the same list as Playlist but casts UId without checking it, so a signed-in
        /// session is required.
        /// </summary>
        public void PlaylistDropDown()
        {
            List<string> list = new List<string>();
            foreach (var p in entity.Playlists)
            {
                if (p.UserId == (int)Session["UId"])
                {
                    list.Add(p.Playlist1);
                }
            }
            ViewBag.list = list;
        }
        /// <summary>
        /// Returns true when the username is free and false when it is taken.
        /// </summary>
        public bool checkuser(User us)
        {
            try
            {
                User u = entity.Users.First(x => x.Username.Equals(us.Username));
                return false;
            }
            catch (Exception e)
            {
                return true;
            }
        }
        /// <summary>
        /// Because the result of checkuser is inverted, the JSON value true means the name already
        /// exists; AllowGet allows the check to be made with a GET request.
        /// </summary>
        public JsonResult CheckUserName()
        {
            var UserName = Request["UserName"].ToString();
            User u = new User();
            u.Username = UserName;
            bool user = checkuser(u);
            if (!user)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            return Json(false, JsonRequestBehavior.AllowGet);
        }
    }

}
