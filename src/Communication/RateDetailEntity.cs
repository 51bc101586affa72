/*
 * One rating of an object in an application; CreatedByUserId may be null.
 */
namespace GALREVAN.Communication.Entities
{
    public class RateDetailEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid ObjectId { get; set; }
        public Guid? CreatedByUserId { get; set; }
    }
}
