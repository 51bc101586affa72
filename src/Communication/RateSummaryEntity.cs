/*
 * Stored rating count for one object in one application.
 */
namespace GALREVAN.Communication.Entities
{
    public class RateSummaryEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid ObjectId { get; set; }
        public int NumberOfRate { get; set; }
    }
}
