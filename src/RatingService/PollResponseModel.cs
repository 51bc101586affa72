/*
 * A poll as returned by the model factory, with TotalVote and UserIds filled in for each choice.
 * The tests expect TotalUsersVoted to count distinct voters, so a user who votes on two choices
 * counts once. For TotalUsersAttendees, a relation published now and one published after the poll
 * ends give 1.
 */
namespace GALREVAN.RatingService.Models.Polls
{
    public class PollResponseModel
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? Title { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string? Type { get; set; }
        public Guid ObjectId { get; set; }
        public bool IsActive { get; set; }
        public string? PollType { get; set; }
        public int MaxNumberOfChoice { get; set; }
        public List<Choice>? ChoiceObjs { get; set; }
        public Dictionary<string, object>? MetadataObj { get; set; }
        public string? ChoiceJson { get; set; }
        public int TotalUsersVoted { get; set; }
        public int TotalUsersAttendees { get; set; }
    }
}
