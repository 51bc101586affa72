/*
 * Reads one rating summary row through the shared context, by application and object id.
 */
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Communication.Business
{
    public class RateSummaryRepository : IRateSummaryRepository
    {
        private readonly CommunicationDbContext _dbContext;

        public RateSummaryRepository(CommunicationDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<RateSummaryEntity?> FindByObjectIdAsync(Guid applicationId, Guid objectId)
        {
            // Returns null when no row matches; with several matches, which one comes back is up
            // to the database, since nothing orders them.
            return await _dbContext.RateSummaries.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.ObjectId == objectId);
        }
    }
}
