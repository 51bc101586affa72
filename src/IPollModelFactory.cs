/*
 * Declares the async conversion of a stored poll entity into a response model for one application.
 */
using GALREVAN.Communication.Entities;
using GALREVAN.RatingService.Models.Polls;

namespace GALREVAN.Poll.Business
{
    public interface IPollModelFactory
    {
        Task<PollResponseModel> ConvertToModel(Guid applicationId, PollEntity poll);
    }
}
