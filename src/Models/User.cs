/*
 * A user account record: id, credentials, email, picture, and favourites kept in a single string.
 */
namespace TORVEREL.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Image { get; set; }
        public string Favourites { get; set; }
    }
}
