/*
 * Contact message row saved by HomeController.EmailAdmin: Name, Email1, Message.
 */
namespace TORVEREL.Models
{
    public class Email
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email1 { get; set; }
        public string Message { get; set; }
    }
}
