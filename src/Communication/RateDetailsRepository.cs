/*
 * Reads rating rows through the shared context, filtered by application and by a set of object
 * ids.
 */
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Communication.Business
{
    public class RateDetailsRepository : IRateDetailsRepository
    {
        private readonly CommunicationDbContext _dbContext;

        public RateDetailsRepository(CommunicationDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<List<RateDetailEntity>> ListAsync(Guid applicationId, List<Guid> objectIds)
        {
            // EF translates Contains into an SQL IN over objectIds; an empty list returns no rows.
            return await _dbContext.RateDetails.Where(x => x.ApplicationId == applicationId && objectIds.Contains(x.ObjectId)).ToListAsync();
        }
    }
}
