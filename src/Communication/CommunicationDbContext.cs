/*
 * EF Core context over four tables: polls, rate summaries, rate details and object relations; each
 * repository here is built on one instance of it.
 */
using GALREVAN.Communication.Entities;
using GALREVAN.FileManagementService.Models;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Communication.DB
{
    public class CommunicationDbContext : DbContext
    {
        public CommunicationDbContext(DbContextOptions<CommunicationDbContext> options) : base(options)
        {
        }

        /// <summary>
        /// null! only silences nullable warnings; DbContext assigns these sets when it is
        /// constructed.
        /// </summary>
        public DbSet<PollEntity> Polls { get; set; } = null!;
        public DbSet<RateSummaryEntity> RateSummaries { get; set; } = null!;
        public DbSet<RateDetailEntity> RateDetails { get; set; } = null!;
        public DbSet<ObjectRelationEntity> ObjectRelations { get; set; } = null!;
    }
}
