/*
 * One poll option, serialized whole into PollEntity.ChoiceJson, so TotalVote and UserIds are
 * stored with it.
 */
namespace GALREVAN.RatingService.Models.Polls
{
    public class Choice
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public int TotalVote { get; set; }
        public List<Guid?> UserIds { get; set; } = new List<Guid?>();
    }
}
