/*
 * Lists the rating rows of one application whose object is in a given id set.
 */
using GALREVAN.Communication.Entities;

namespace GALREVAN.Communication.Business
{
    public interface IRateDetailsRepository
    {
        Task<List<RateDetailEntity>> ListAsync(Guid applicationId, List<Guid> objectIds);
    }
}
