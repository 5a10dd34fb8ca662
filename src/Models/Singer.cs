/*
 * A singer model that carries only an integer identifier and no name.
 */
namespace TORVEREL.Models
{
    public class Singer
    {
        public int Id { get; set; }
    }
}
