/*
 * Entity Framework context bound to the MusicEntitiesA connection string, with one set per table.
 * OnModelCreating throws UnintentionalCodeFirstException, so the model must come from a
 * database-first mapping rather than code-first conventions.
 */
namespace TORVEREL.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public partial class MusicEntitiesA : DbContext
    {
        public MusicEntitiesA()
            : base("name=MusicEntitiesA")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<Admin> Admins { get; set; }
        public DbSet<Email> Emails { get; set; }
        public DbSet<Playlist> Playlists { get; set; }
        public DbSet<Singer> Singers { get; set; }
        public DbSet<Song> Songs { get; set; }
        public DbSet<User> Users { get; set; }
    }
}
