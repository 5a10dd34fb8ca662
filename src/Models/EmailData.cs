/*
 * Carries a contact-style name, message and optional email, with data-annotation rules that a
 * validator such as model binding checks before use.
 */
namespace TORVEREL.Models
{
    using System.ComponentModel.DataAnnotations;

    public class EmailData
    {
        public int Id { get; set; }

        [StringLength(30, MinimumLength = 3, ErrorMessage = "Name must be between 3 and 30 characters!")]
        [Required]
        public string Name { get; set; }

        [StringLength(20, MinimumLength = 10, ErrorMessage = "Message must be between 3 and 50 characters!")]
        [Required]
        public string Message { get; set; }

        /// <summary>
        /// Email has no Required, so a null value passes validation.
        /// </summary>
        [EmailAddress(ErrorMessage="Invalid Email")]
        public string Email { get; set; }

    }
}
