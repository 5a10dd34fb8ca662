/*
 * Empty class with no members.
 */
namespace TORVEREL.Models
{
    public class IAdmin
    {

    }
}
