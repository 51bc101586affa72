/*
 * Builds a poll response model by copying the stored poll's fields and adding participation
 * figures. The attendee total is the count of object relations for the poll's object, limited to
 * the poll's start and end dates. Each choice decoded from the poll's choice JSON then gets its
 * vote count and voter ids from the rating repositories. Voter ids from all choices go into one
 * set, so a user who voted on several choices is counted once. The enriched choice list is written
 * back to the entity's ChoiceJson and returned in the result.
 */
using System.Text.Json;
using GALREVAN.Communication.Business;
using GALREVAN.Communication.Entities;
using GALREVAN.FileManagementService.Business.ObjectRelations;
using GALREVAN.FileManagementService.Models;
using GALREVAN.RatingService.Models.Polls;

namespace GALREVAN.Poll.Business
{
    public class PollModelFactory : IPollModelFactory
    {
        private readonly IRateSummaryRepository _rateSummaryRepository;
        private readonly IRateDetailsRepository _rateDetailsRepository;
        private readonly IObjectRelationRepository _objectRelationRepository;

        public PollModelFactory(IRateSummaryRepository rateSummaryRepository, IRateDetailsRepository rateDetailsRepository, IObjectRelationRepository objectRelationRepository)
        {
            _rateDetailsRepository = rateDetailsRepository;
            _rateSummaryRepository = rateSummaryRepository;
            _objectRelationRepository = objectRelationRepository;
        }

        public async Task<PollResponseModel> ConvertToModel(Guid applicationId, PollEntity poll)
        {
            if (poll == null)
            {
                throw new ArgumentNullException(nameof(poll));
            }
            // load total of user attendees
            var objRelationQueryModel = new ObjectRelationQueryModel
            {
                ApplicationId = applicationId,
                PublishOnDateFrom = poll.StartDate,
                PublishOnDateTo = poll.EndDate,
                PrimaryIds = new List<string> { poll.ObjectId.ToString() }
            };
            // Only TotalRecords of the returned page is used, as the attendee count.
            var relations = await _objectRelationRepository.GetAllAsync(applicationId, objRelationQueryModel);

            var res = new PollResponseModel
            {
                Id = poll.Id,
                ApplicationId = applicationId,
                Code = poll.Code,
                Name = poll.Name,
                Title = poll.Title,
                StartDate = poll.StartDate,
                EndDate = poll.EndDate,
                Type = poll.Type,
                ObjectId = poll.ObjectId,
                IsActive = poll.IsActive,
                PollType = poll.PollType,
                MaxNumberOfChoice = poll.MaxNumberOfChoice,
                ChoiceObjs = poll.ChoiceObjs,
                MetadataObj = poll.MetadataObj,
                TotalUsersAttendees = relations.TotalRecords
            };
            // A null deserialization result becomes an empty list, which leaves TotalUsersVoted at
            // zero.
            var choices = JsonSerializer.Deserialize<List<Choice>>(poll.ChoiceJson, JsonSerializerOptionConstants.DefaultOption) ?? new List<Choice>();
            // Shared across all choices so repeat voters collapse: if A and B vote on choice 1 and
            // A also votes on choice 2, the count is 2; every null CreatedByUserId also collapses
            // into a single entry.
            var uniqueUserIds = new HashSet<Guid?>();
            foreach (var choice in choices)
            {
                // Choices are handled one after another, and each one issues two repository
                // queries.
                await GetChoiceWithRateSummary(applicationId, choice, uniqueUserIds);
            }
            // Mutates the caller's entity, whose ChoiceJson now holds the vote data; it is written
            // with a different options set than the one used to read it.
            poll.ChoiceJson = JsonSerializer.Serialize(choices, JsonSerializerOptionConstants.JavaScriptEncoderOption);
            res.ChoiceJson = poll.ChoiceJson;
            // Replaces the ChoiceObjs copied from the entity above with the enriched list.
            res.ChoiceObjs = choices;
            res.TotalUsersVoted = uniqueUserIds.Count;
            return res;
        }

        /// <summary>
        /// Fills the vote total and voter ids on the given choice in place and adds those ids to
        /// the shared set; a choice without a rate summary is left unchanged even when rate details
        /// exist.
        /// </summary>
        private async Task GetChoiceWithRateSummary(Guid applicationId, Choice choice, HashSet<Guid?> uniqueUserIds)
        {
            var rateSummary = await _rateSummaryRepository.FindByObjectIdAsync(applicationId, choice.Id);
            var rateDetails = await _rateDetailsRepository.ListAsync(applicationId, new List<Guid> { choice.Id });
            if (rateSummary != null)
            {
                choice.TotalVote = rateSummary.NumberOfRate;
                choice.UserIds = rateDetails.Select(rd => rd.CreatedByUserId).ToList();
                foreach (var u in choice.UserIds)
                {
                    uniqueUserIds.Add(u);
                }
            }
        }

    }
}
